// Stands in for the FB2 (FictionBook 2) library: checking a file before it is imported.

using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using FB2Lib.Elements;

namespace FB2Lib
{
	/// <summary>
	/// Checks what the FB2 format requires: well-formed XML, a FictionBook root in the FB2
	/// namespace, a title-info with genre, author, book-title and lang, a document-info with
	/// author, date, id and version, a body, and binaries that decode.
	/// </summary>
	public static class FB2Validator
	{
		private static XmlReaderSettings settings;

		public static void ValidatorInit()
		{
			settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, CloseInput = false };
		}

		/// <summary>
		/// "" for a good book, else one line per problem. Reads the stream from its position and
		/// leaves it open; never throws on bad content.
		/// </summary>
		public static string Validate(Stream stream)
		{
			if (settings == null)
				ValidatorInit();
			XDocument doc;
			try
			{
				using (XmlReader reader = XmlReader.Create(stream, settings))
					doc = XDocument.Load(reader);
			}
			catch (Exception e)
			{
				return "The file is not well-formed XML: " + e.Message;
			}

			XNamespace ns = Fb2Xml.Ns;
			XElement root = doc.Root;
			if (root.Name != ns + "FictionBook")
				return $"The root element is {root.Name}, not FictionBook in the namespace {ns.NamespaceName}.";

			var problems = new List<string>();
			XElement titleInfo = root.Element(ns + "description")?.Element(ns + "title-info");
			if (titleInfo == null)
			{
				problems.Add("description/title-info is missing.");
			}
			else
			{
				if (!titleInfo.Elements(ns + "genre").Any(g => Fb2Xml.Text(g).Length > 0))
					problems.Add("title-info has no genre.");
				if (!titleInfo.Elements(ns + "author").Any(HasName))
					problems.Add("title-info has no author with a name or a nickname.");
				if (string.IsNullOrEmpty(Fb2Xml.Text(titleInfo.Element(ns + "book-title"))))
					problems.Add("title-info has no book-title.");
				if (string.IsNullOrEmpty(Fb2Xml.Text(titleInfo.Element(ns + "lang"))))
					problems.Add("title-info has no lang.");
			}
			XElement documentInfo = root.Element(ns + "description")?.Element(ns + "document-info");
			if (documentInfo == null)
			{
				problems.Add("description/document-info is missing.");
			}
			else
			{
				if (!documentInfo.Elements(ns + "author").Any(HasName))
					problems.Add("document-info has no author with a name or a nickname.");
				if (documentInfo.Element(ns + "date") == null)
					problems.Add("document-info has no date.");
				if (string.IsNullOrEmpty(Fb2Xml.Text(documentInfo.Element(ns + "id"))))
					problems.Add("document-info has no id.");
				if (!float.TryParse(Fb2Xml.Text(documentInfo.Element(ns + "version")), NumberStyles.Float, CultureInfo.InvariantCulture, out _))
					problems.Add("document-info has no version number.");
			}
			if (!root.Elements(ns + "body").Any())
				problems.Add("The book has no body.");
			foreach (XElement binary in root.Elements(ns + "binary"))
			{
				string id = (string)binary.Attribute("id");
				if (string.IsNullOrWhiteSpace(id))
					problems.Add("A binary has no id.");
				if (string.IsNullOrWhiteSpace((string)binary.Attribute("content-type")))
					problems.Add($"The binary '{id}' has no content-type.");
				try
				{
					Convert.FromBase64String(binary.Value);
				}
				catch (FormatException)
				{
					problems.Add($"The binary '{id}' is not valid base64.");
				}
			}
			return string.Join(Environment.NewLine, problems);
		}

		private static bool HasName(XElement author)
		{
			XNamespace ns = Fb2Xml.Ns;
			return new[] { "first-name", "last-name", "nickname" }.Any(n => !string.IsNullOrEmpty(Fb2Xml.Text(author.Element(ns + n))));
		}
	}
}
