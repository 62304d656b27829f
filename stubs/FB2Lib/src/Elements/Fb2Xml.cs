// Stands in for the FB2 (FictionBook 2) library: XML helpers shared by the other types.

using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace FB2Lib.Elements
{
	internal static class Fb2Xml
	{
		public static readonly XNamespace Ns = "http://www.gribuser.ru/xml/fictionbook/2.0";
		public static readonly XNamespace XLink = "http://www.w3.org/1999/xlink";

		// Whitespace-only text directly inside these elements is layout, not book text.
		private static readonly HashSet<string> blocks = new HashSet<string>
		{
			"FictionBook", "description", "title-info", "src-title-info", "document-info", "publish-info",
			"body", "section", "title", "epigraph", "annotation", "history", "cite", "poem", "stanza",
			"table", "tr", "coverpage", "author", "translator", "publisher", "sequence"
		};

		/// <summary>
		/// A copy of e whose elements from the source namespace (or none) are put into the FB2
		/// namespace, without namespace declarations, comments and processing instructions; with
		/// dropLayout the whitespace-only text that is only layout is left out too.
		/// </summary>
		public static XElement Normalize(XElement e, XNamespace from, bool dropLayout)
		{
			XName name = e.Name.Namespace == from || e.Name.Namespace == XNamespace.None ? Ns + e.Name.LocalName : e.Name;
			var copy = new XElement(name, e.Attributes().Where(a => !a.IsNamespaceDeclaration).Select(a => new XAttribute(a)));
			foreach (XNode node in e.Nodes())
			{
				if (node is XElement child)
					copy.Add(Normalize(child, from, dropLayout));
				else if (node is XText text && !(dropLayout && IsLayout(text, e)))
					copy.Add(text.Value); // a string joins the text before it
			}
			return copy;
		}

		// Whitespace-only text between blocks, or at the start or end of an element.
		private static bool IsLayout(XText text, XElement parent) => string.IsNullOrWhiteSpace(text.Value) &&
			(blocks.Contains(parent.Name.LocalName) || text.PreviousNode == null || text.NextNode == null);

		public static XElement Field(string name, string text) => text == null ? null : new XElement(Ns + name, text);

		public static string Text(XElement e) => e?.Value.Trim();

		public static string Href(XElement e) => (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == "href");

		public static string Collapse(string s) => Regex.Replace(s, @"\s+", " ");

		public static int? ParseInt(string s)
		{
			Match m = Regex.Match(s ?? "", @"-?\d+");
			return m.Success && int.TryParse(m.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : (int?)null;
		}

		/// <summary>
		/// Canonical text of the bodies: element names, sorted attributes and text with whitespace
		/// collapsed and trimmed, so that layout and the way the book was stored do not matter.
		/// Returns the SHA-256 of it and counts the text characters in size.
		/// </summary>
		public static byte[] Measure(IEnumerable<XElement> bodies, out int size)
		{
			var sb = new StringBuilder();
			size = 0;
			foreach (XElement body in bodies)
				Canon(body, sb, ref size);
			using (SHA256 sha = SHA256.Create())
				return sha.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
		}

		private static void Canon(XElement e, StringBuilder sb, ref int size)
		{
			sb.Append('<').Append(e.Name.LocalName);
			foreach (XAttribute a in e.Attributes().Where(a => !a.IsNamespaceDeclaration).OrderBy(a => a.Name.LocalName, StringComparer.Ordinal))
				sb.Append(' ').Append(a.Name.LocalName).Append("=\"").Append(Escape(a.Value)).Append('"');
			sb.Append('>');
			foreach (XNode node in e.Nodes())
			{
				if (node is XElement child)
				{
					Canon(child, sb, ref size);
				}
				else if (node is XText text)
				{
					string s = Collapse(text.Value).Trim();
					sb.Append(Escape(s));
					size += s.Length;
				}
			}
			sb.Append("</").Append(e.Name.LocalName).Append('>');
		}

		private static string Escape(string s) => s.Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;");
	}
}
