// Stands in for the FB2 (FictionBook 2) library: binaries and image references.

using System.Xml.Linq;

namespace FB2Lib.Elements
{
	/// <summary>
	/// Content type of a binary. The numbers are stored in the database and must not change.
	/// </summary>
	public enum ContentTypeEnum
	{
		invalid = 0,
		image_jpeg = 1,
		image_png = 2,
		image_gif = 3
	}

	/// <summary>
	/// A binary of the book: its id (without '#'), content type and decoded data.
	/// </summary>
	public class BinaryItem
	{
		public BinaryItem() { }

		public BinaryItem(byte[] data, string id, ContentTypeEnum type)
		{
			BinaryData = data;
			Id = id;
			ContentType = type;
		}

		public byte[] BinaryData { get; set; }

		public ContentTypeEnum ContentType { get; set; }

		public string Id { get; set; }

		internal static ContentTypeEnum ParseContentType(string contentType)
		{
			switch ((contentType ?? "").Trim().ToLowerInvariant())
			{
				case "image/jpeg":
				case "image/jpg":
					return ContentTypeEnum.image_jpeg;
				case "image/png":
					return ContentTypeEnum.image_png;
				case "image/gif":
					return ContentTypeEnum.image_gif;
				default:
					return ContentTypeEnum.invalid;
			}
		}

		internal XElement ToXML(string id)
		{
			string type = ContentType switch
			{
				ContentTypeEnum.image_jpeg => "image/jpeg",
				ContentTypeEnum.image_png => "image/png",
				ContentTypeEnum.image_gif => "image/gif",
				_ => "application/octet-stream"
			};
			return new XElement(Fb2Xml.Ns + "binary", new XAttribute("id", id), new XAttribute("content-type", type),
				Convert.ToBase64String(BinaryData ?? new byte[0]));
		}
	}

	/// <summary>
	/// An image reference, such as a cover: HRef is "#id" for a binary of the book.
	/// </summary>
	public class InlineImageItem
	{
		public InlineImageItem() { }

		public string HRef { get; set; }

		internal XElement ToXML()
		{
			string href = HRef ?? "";
			if (!href.StartsWith("#") && !href.Contains(":"))
				href = "#" + href;
			return new XElement(Fb2Xml.Ns + "image", new XAttribute(Fb2Xml.XLink + "href", href));
		}
	}
}
