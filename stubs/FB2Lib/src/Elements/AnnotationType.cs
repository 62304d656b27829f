// Stands in for the FB2 (FictionBook 2) library: annotation and history blocks, and their RTF.

using System.Text;
using System.Xml.Linq;

namespace FB2Lib.Elements
{
	/// <summary>
	/// A block of paragraphs (annotation, or history when ElementName says so), kept as FB2 XML.
	/// </summary>
	public class AnnotationType
	{
		private XElement content = new XElement(Fb2Xml.Ns + "annotation");

		public string ElementName { get; set; } = "annotation";

		/// <summary>
		/// Takes the content and attributes of e; whitespace between paragraphs is dropped.
		/// </summary>
		public void Load(XElement e)
		{
			content = Fb2Xml.Normalize(e, e.Name.Namespace, true);
			content.Attributes(XNamespace.Xml + "space").Remove();
		}

		/// <summary>
		/// The block as one element. When it holds whitespace-only text between inline elements,
		/// xml:space="preserve" keeps that text through ToString and XElement.Parse.
		/// </summary>
		public XElement ToXML()
		{
			XElement e = Element();
			if (e.DescendantNodes().OfType<XText>().Any(t => string.IsNullOrWhiteSpace(t.Value)))
				e.SetAttributeValue(XNamespace.Xml + "space", "preserve");
			return e;
		}

		internal XElement Element() => new XElement(Fb2Xml.Ns + (ElementName ?? "annotation"), content.Attributes(), content.Nodes());

		public override string ToString() => ToXML().ToString();

		/// <summary>
		/// RTF of the paragraphs: emphasis italic, strong bold, subtitles bold and centred, poems
		/// and cites indented; non-ASCII characters are written as \uN? so that Cyrillic shows.
		/// </summary>
		public string ToRTF()
		{
			var sb = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fswiss Arial;}{\f1\fmodern Courier New;}}\uc1\f0" + "\r\n");
			Blocks(Element(), sb, 0, "");
			sb.Append('}');
			return sb.ToString();
		}

		private static void Blocks(XElement e, StringBuilder sb, int indent, string style)
		{
			foreach (XElement c in e.Elements())
			{
				switch (c.Name.LocalName)
				{
					case "p":
					case "v":
						Paragraph(c, sb, indent, "", style);
						break;
					case "subtitle":
						Paragraph(c, sb, indent, @"\qc", style + @"\b");
						break;
					case "text-author":
						Paragraph(c, sb, indent, @"\qr", style + @"\i");
						break;
					case "date":
						Paragraph(c, sb, indent, @"\qr", style);
						break;
					case "empty-line":
						sb.Append(@"\pard\par").Append("\r\n");
						break;
					case "title":
						Blocks(c, sb, indent, style + @"\b");
						break;
					case "poem":
					case "stanza":
						Blocks(c, sb, indent + 360, style);
						break;
					case "cite":
					case "epigraph":
						Blocks(c, sb, indent + 720, style);
						break;
					case "table":
						foreach (XElement row in c.Elements())
						{
							sb.Append(@"\pard");
							if (indent > 0)
								sb.Append(@"\li").Append(indent);
							Open(sb, style);
							bool first = true;
							foreach (XElement cell in row.Elements())
							{
								if (!first)
									sb.Append(@"\tab ");
								Inline(cell, sb);
								first = false;
							}
							sb.Append(@"}\par").Append("\r\n");
						}
						break;
					default:
						Blocks(c, sb, indent, style);
						break;
				}
			}
		}

		private static void Paragraph(XElement p, StringBuilder sb, int indent, string align, string style)
		{
			sb.Append(@"\pard").Append(align);
			if (indent > 0)
				sb.Append(@"\li").Append(indent);
			Open(sb, style);
			int start = sb.Length;
			Inline(p, sb);
			if (sb.Length > start && sb[start] == ' ')
				sb.Remove(start, 1);
			sb.Append(@"}\par").Append("\r\n");
		}

		private static void Inline(XElement e, StringBuilder sb)
		{
			foreach (XNode node in e.Nodes())
			{
				if (node is XText text)
				{
					Escape(Fb2Xml.Collapse(text.Value), sb);
				}
				else if (node is XElement c)
				{
					string control = c.Name.LocalName switch
					{
						"emphasis" => @"\i",
						"strong" => @"\b",
						"strikethrough" => @"\strike",
						"sub" => @"\sub",
						"sup" => @"\super",
						"code" => @"\f1",
						"image" => null,
						_ => ""
					};
					if (control == null)
						continue;
					Open(sb, control);
					Inline(c, sb);
					sb.Append('}');
				}
			}
		}

		// A group with its control words; the space ends the last control word.
		private static void Open(StringBuilder sb, string control)
		{
			sb.Append('{');
			if (control.Length > 0)
				sb.Append(control).Append(' ');
		}

		private static void Escape(string s, StringBuilder sb)
		{
			foreach (char ch in s)
			{
				if (ch == '\\' || ch == '{' || ch == '}')
					sb.Append('\\').Append(ch);
				else if (ch < 0x80)
					sb.Append(ch);
				else
					sb.Append(@"\u").Append((int)(short)ch).Append('?');
			}
		}
	}

	/// <summary>
	/// The annotation of a title-info.
	/// </summary>
	public class AnnotationItem : AnnotationType
	{
		public AnnotationItem()
		{
			ElementName = "annotation";
		}
	}
}
