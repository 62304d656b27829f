// Stands in for the FB2 (FictionBook 2) library: a book, its description, bodies and binaries.

using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;

namespace FB2Lib
{
	/// <summary>
	/// An FB2 book. The description is parsed into its blocks, the bodies and stylesheets are
	/// kept as XML, the binaries go into Images keyed by id (without '#').
	/// </summary>
	public class FB2File
	{
		private readonly List<XElement> stylesheets = new List<XElement>();
		private readonly List<XElement> bodies = new List<XElement>();
		private byte[] hash;
		private int size;

		public FB2File() { }

		/// <summary>The database id of the book.</summary>
		public int ID { get; set; }

		public ItemTitleInfo TitleInfo { get; set; } = new ItemTitleInfo();
		public ItemTitleInfo SourceTitleInfo { get; set; } = new ItemTitleInfo();
		public ItemDocumentInfo DocumentInfo { get; set; } = new ItemDocumentInfo();
		public ItemPublishInfo PublishInfo { get; set; }
		public List<ItemCustomInfo> CustomInfo { get; set; } = new List<ItemCustomInfo>();
		public Dictionary<string, BinaryItem> Images { get; set; } = new Dictionary<string, BinaryItem>();

		/// <summary>
		/// SHA-256 of the bodies in a canonical form (layout whitespace does not count), so a book
		/// read from a file and the same book read back from GetZippedBody have the same hash.
		/// </summary>
		public byte[] Hash
		{
			get
			{
				Measure();
				return (byte[])hash.Clone();
			}
		}

		/// <summary>
		/// The number of text characters in the bodies, whitespace runs counted as one.
		/// </summary>
		public int Size
		{
			get
			{
				Measure();
				return size;
			}
		}

		private void Measure()
		{
			if (hash == null)
				hash = Fb2Xml.Measure(bodies, out size);
		}

		/// <summary>
		/// Reads a whole FB2 document, or the document of GetZippedBody. With needBinary the
		/// binaries are decoded into Images; otherwise Images is left empty.
		/// </summary>
		public void Load(XDocument doc, bool needBinary)
		{
			if (doc?.Root == null)
				throw new ArgumentException("The document has no root element.", nameof(doc));
			XNamespace ns = Fb2Xml.Ns;
			XElement root = Fb2Xml.Normalize(doc.Root, doc.Root.Name.Namespace, false);

			TitleInfo = new ItemTitleInfo();
			SourceTitleInfo = new ItemTitleInfo();
			DocumentInfo = new ItemDocumentInfo();
			PublishInfo = null;
			CustomInfo = new List<ItemCustomInfo>();
			Images = new Dictionary<string, BinaryItem>();
			stylesheets.Clear();
			bodies.Clear();
			hash = null;

			XElement description = root.Element(ns + "description");
			if (description != null)
			{
				TitleInfo.Load(description.Element(ns + "title-info"));
				SourceTitleInfo.Load(description.Element(ns + "src-title-info"));
				DocumentInfo.Load(description.Element(ns + "document-info"));
				XElement publishInfo = description.Element(ns + "publish-info");
				if (publishInfo != null)
				{
					PublishInfo = new ItemPublishInfo(this);
					PublishInfo.Load(publishInfo);
				}
				foreach (XElement info in description.Elements(ns + "custom-info"))
					CustomInfo.Add(new ItemCustomInfo(info.Value, (string)info.Attribute("info-type")));
			}
			stylesheets.AddRange(root.Elements(ns + "stylesheet"));
			bodies.AddRange(root.Elements(ns + "body"));

			if (!needBinary)
				return;
			foreach (XElement binary in root.Elements(ns + "binary"))
			{
				string id = ((string)binary.Attribute("id") ?? "").Trim().TrimStart('#');
				if (id.Length == 0)
					continue;
				try
				{
					byte[] data = Convert.FromBase64String(binary.Value);
					Images[id] = new BinaryItem(data, id, BinaryItem.ParseContentType((string)binary.Attribute("content-type")));
				}
				catch (FormatException)
				{
					// A binary that does not decode is left out; FB2Validator reports it.
				}
			}
		}

		/// <summary>
		/// The book as an FB2 document: stylesheets, description, bodies, then the binaries of
		/// Images ordered by id. The same book gives the same text every time.
		/// </summary>
		public XDocument ToXML(bool withDescription, bool withBinaries)
		{
			XElement root = NewRoot();
			root.Add(stylesheets);
			if (withDescription)
			{
				var description = new XElement(Fb2Xml.Ns + "description", TitleInfo.ToXML("title-info"));
				if (SourceTitleInfo != null && !SourceTitleInfo.IsEmpty)
					description.Add(SourceTitleInfo.ToXML("src-title-info"));
				description.Add(DocumentInfo.ToXML());
				description.Add(PublishInfo?.ToXML());
				description.Add(CustomInfo.Select(i => i.ToXML()));
				root.Add(description);
			}
			root.Add(bodies);
			if (withBinaries)
				root.Add(Images.Where(i => i.Value != null).OrderBy(i => i.Key, StringComparer.Ordinal).Select(i => i.Value.ToXML(i.Key)));
			return new XDocument(new XDeclaration("1.0", "utf-8", null), root);
		}

		/// <summary>
		/// Gzip of one UTF-8 FB2 document holding the stylesheets and the bodies, unformatted so
		/// that their text comes back as it is; no description and no binaries, which the
		/// database keeps in its tables. Load reads that document back.
		/// </summary>
		public byte[] GetZippedBody()
		{
			XElement root = NewRoot();
			root.Add(stylesheets);
			root.Add(bodies);
			var doc = new XDocument(new XDeclaration("1.0", "utf-8", null), root);
			var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = false, NewLineHandling = NewLineHandling.Entitize };
			using (var ms = new MemoryStream())
			{
				using (var zip = new GZipStream(ms, CompressionMode.Compress, true))
				using (XmlWriter writer = XmlWriter.Create(zip, settings))
					doc.Save(writer);
				return ms.ToArray();
			}
		}

		private static XElement NewRoot() => new XElement(Fb2Xml.Ns + "FictionBook",
			new XAttribute("xmlns", Fb2Xml.Ns.NamespaceName), new XAttribute(XNamespace.Xmlns + "l", Fb2Xml.XLink.NamespaceName));
	}
}
