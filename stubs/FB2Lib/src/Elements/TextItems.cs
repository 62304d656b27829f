// Stands in for the FB2 (FictionBook 2) library: text fields and dates of the description.

using System.Globalization;
using System.Xml.Linq;
using FB2Lib.HeaderItems;

namespace FB2Lib.Elements
{
	/// <summary>
	/// A plain text element such as first-name or publisher. ToString gives the text, "" for
	/// none, so the object itself can be bound as a parameter value.
	/// </summary>
	public class TextFieldType
	{
		private string text;

		public TextFieldType(string text)
		{
			this.text = text;
		}

		public string Text
		{
			get => text;
			set { text = value; OnChanged(); }
		}

		internal virtual void OnChanged() { }

		public override string ToString() => Text ?? "";
	}

	/// <summary>
	/// A text of the title-info (book-title, keywords); setting its text marks the owner changed.
	/// </summary>
	public class TextInfoType : TextFieldType
	{
		private readonly ItemTitleInfo owner;

		public TextInfoType(ItemTitleInfo titleInfo, string text) : base(text)
		{
			owner = titleInfo;
		}

		internal override void OnChanged() => owner?.Touch();
	}

	/// <summary>
	/// A date element: its text and its value attribute (DateTime.MinValue when absent).
	/// </summary>
	public class DateItem
	{
		private static readonly string[] formats = { "yyyy-MM-dd", "yyyy-MM", "yyyy" };

		public DateItem(string text)
		{
			Text = text;
		}

		public string Text { get; set; }

		public DateTime DateValue { get; set; } = DateTime.MinValue;

		internal static DateItem Load(XElement e)
		{
			var date = new DateItem(Fb2Xml.Text(e));
			string value = ((string)e.Attribute("value"))?.Trim();
			if (!string.IsNullOrEmpty(value))
			{
				if (DateTime.TryParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ||
					DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
					date.DateValue = d.Date;
			}
			return date;
		}

		internal XElement ToXML()
		{
			var e = new XElement(Fb2Xml.Ns + "date", Text ?? "");
			if (DateValue != DateTime.MinValue)
				e.SetAttributeValue("value", DateValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			return e;
		}
	}
}
