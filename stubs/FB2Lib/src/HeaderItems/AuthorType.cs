// Stands in for the FB2 (FictionBook 2) library: authors, translators and publishers.

using System.Xml.Linq;
using FB2Lib.Elements;

namespace FB2Lib.HeaderItems
{
	/// <summary>
	/// A person of the description. Id, Info, Bibliographia and Photo live only in the database.
	/// </summary>
	public class AuthorType
	{
		public AuthorType() { }

		/// <summary>
		/// The element the person is written as: author, translator or publisher.
		/// </summary>
		public string ElementName { get; set; } = "author";

		public int Id { get; set; }

		public TextFieldType FirstName { get; set; }
		public TextFieldType MiddleName { get; set; }
		public TextFieldType LastName { get; set; }
		public TextFieldType NickName { get; set; }
		public TextFieldType EMail { get; set; }
		public TextFieldType HomePage { get; set; }
		public TextFieldType UID { get; set; }
		public TextFieldType Info { get; set; }
		public TextFieldType Bibliographia { get; set; }
		public BinaryItem Photo { get; set; }

		/// <summary>
		/// "First Middle Last (Nick)"; the nickname alone when there are no names.
		/// </summary>
		public string FullName
		{
			get
			{
				string names = string.Join(" ", new[] { FirstName, MiddleName, LastName }.Where(f => !Empty(f)).Select(f => f.Text.Trim()));
				if (Empty(NickName))
					return names;
				return names.Length == 0 ? NickName.Text.Trim() : names + " (" + NickName.Text.Trim() + ")";
			}
		}

		/// <summary>
		/// "Last F. M."; the nickname, else the first name, when there is no last name; never null.
		/// </summary>
		public string LastNameWithInitials
		{
			get
			{
				if (Empty(LastName))
					return !Empty(NickName) ? NickName.Text.Trim() : !Empty(FirstName) ? FirstName.Text.Trim() : "";
				string result = LastName.Text.Trim();
				foreach (TextFieldType f in new[] { FirstName, MiddleName })
					if (!Empty(f))
						result += " " + f.Text.Trim()[0] + ".";
				return result;
			}
		}

		private static bool Empty(TextFieldType f) => string.IsNullOrWhiteSpace(f?.Text);

		internal static AuthorType Load(XElement e)
		{
			var author = new AuthorType { ElementName = e.Name.LocalName };
			foreach (XElement c in e.Elements())
			{
				var field = new TextFieldType(Fb2Xml.Text(c));
				switch (c.Name.LocalName)
				{
					case "first-name": author.FirstName = field; break;
					case "middle-name": author.MiddleName = field; break;
					case "last-name": author.LastName = field; break;
					case "nickname": author.NickName = field; break;
					case "home-page": author.HomePage ??= field; break;
					case "email": author.EMail ??= field; break;
					case "id": author.UID = field; break;
				}
			}
			return author;
		}

		internal XElement ToXML(string name)
		{
			var e = new XElement(Fb2Xml.Ns + name);
			if (!Empty(FirstName) || !Empty(MiddleName) || !Empty(LastName) || Empty(NickName))
			{
				e.Add(new XElement(Fb2Xml.Ns + "first-name", FirstName?.Text ?? ""));
				if (!Empty(MiddleName))
					e.Add(Fb2Xml.Field("middle-name", MiddleName.Text));
				e.Add(new XElement(Fb2Xml.Ns + "last-name", LastName?.Text ?? ""));
			}
			if (!Empty(NickName))
				e.Add(Fb2Xml.Field("nickname", NickName.Text));
			if (!Empty(HomePage))
				e.Add(Fb2Xml.Field("home-page", HomePage.Text));
			if (!Empty(EMail))
				e.Add(Fb2Xml.Field("email", EMail.Text));
			if (!Empty(UID))
				e.Add(Fb2Xml.Field("id", UID.Text));
			return e;
		}
	}
}
