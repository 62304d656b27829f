// Stands in for the FB2 (FictionBook 2) library: reading a book from a stream.

using System.Xml;
using System.Xml.Linq;

namespace FB2Lib
{
	/// <summary>
	/// How FB2Reader parses: the XmlReader settings and the XDocument load options.
	/// </summary>
	public class XmlLoadSettings
	{
		public XmlLoadSettings(XmlReaderSettings readerSettings, LoadOptions loadOptions)
		{
			ReaderSettings = readerSettings;
			LoadOptions = loadOptions;
		}

		public XmlReaderSettings ReaderSettings { get; }

		public LoadOptions LoadOptions { get; }
	}

	public class FB2Reader
	{
		public FB2Reader() { }

		/// <summary>
		/// Parses the stream (its declared encoding is honoured) and loads the book with its
		/// binaries. The stream is left open. Bad XML throws XmlException.
		/// </summary>
		public FB2File Read(Stream stream, XmlLoadSettings settings)
		{
			XmlReaderSettings readerSettings = settings?.ReaderSettings?.Clone() ?? new XmlReaderSettings();
			readerSettings.CloseInput = false;
			XDocument doc;
			using (XmlReader reader = XmlReader.Create(stream, readerSettings))
				doc = XDocument.Load(reader, settings?.LoadOptions ?? LoadOptions.None);
			var book = new FB2File();
			book.Load(doc, true);
			return book;
		}
	}
}
