// Stands in for the FB2 (FictionBook 2) library: genres, sequences and cover pages.

using System.Data;
using System.Xml.Linq;
using FB2Lib.Elements;

namespace FB2Lib.HeaderItems
{
	/// <summary>
	/// A genre code with its name in the user's language.
	/// </summary>
	public class GenreType
	{
		public GenreType() { }

		public GenreType(string genre, string localizedName)
		{
			Genre = genre;
			GenreLocalized = localizedName;
		}

		public string Genre { get; set; }

		public string GenreLocalized { get; set; }
	}

	/// <summary>
	/// A genre of a title-info with its match attribute (100 when absent).
	/// </summary>
	public class TitleGenreType : GenreType
	{
		public TitleGenreType(string genre, string localizedName, int match) : base(genre, localizedName)
		{
			Match = match;
		}

		public int Match { get; set; }

		internal static TitleGenreType Load(XElement e) => new TitleGenreType(Fb2Xml.Text(e), "", Fb2Xml.ParseInt((string)e.Attribute("match")) ?? 100);

		internal XElement ToXML()
		{
			var e = new XElement(Fb2Xml.Ns + "genre", Genre ?? "");
			if (Match != 100)
				e.SetAttributeValue("match", Match);
			return e;
		}
	}

	/// <summary>
	/// A sequence (series) with the book's number in it and its nested sequences. Id is the
	/// database id.
	/// </summary>
	public class SequenceType
	{
		public SequenceType() { }

		public int Id { get; set; }

		public string Name { get; set; }

		public int? Number { get; set; }

		public string Language { get; set; }

		public List<SequenceType> SubSections { get; set; } = new List<SequenceType>();

		/// <summary>
		/// Adds the rows whose parent_id is parentId as SubSections, each with its own children.
		/// For parentId 0 those are the rows without a parent among the rows of t. Columns: id,
		/// name, sequence_number, lang, parent_id.
		/// </summary>
		public void LoadFromTable(int parentId, DataTable t)
		{
			var ids = new HashSet<int>(t.Rows.Cast<DataRow>().Select(r => Int(r, "id") ?? 0));
			foreach (DataRow row in t.Rows)
			{
				int? parent = Int(row, "parent_id");
				bool child = parentId == 0 ? parent == null || parent == 0 || !ids.Contains(parent.Value) : parent == parentId;
				int id = Int(row, "id") ?? 0;
				if (!child || (parentId != 0 && id == parentId))
					continue;
				var sequence = new SequenceType { Id = id, Name = Str(row, "name"), Number = Int(row, "sequence_number"), Language = Str(row, "lang") };
				if (id != 0)
					sequence.LoadFromTable(id, t);
				SubSections.Add(sequence);
			}
		}

		private static int? Int(DataRow row, string column) =>
			row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? Convert.ToInt32(row[column]) : (int?)null;

		private static string Str(DataRow row, string column) =>
			row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? Convert.ToString(row[column]) : null;

		internal static SequenceType Load(XElement e)
		{
			var sequence = new SequenceType
			{
				Name = ((string)e.Attribute("name"))?.Trim(),
				Number = Fb2Xml.ParseInt((string)e.Attribute("number")),
				Language = (string)e.Attribute(XNamespace.Xml + "lang")
			};
			foreach (XElement c in e.Elements(Fb2Xml.Ns + "sequence"))
				sequence.SubSections.Add(Load(c));
			return sequence;
		}

		internal XElement ToXML()
		{
			var e = new XElement(Fb2Xml.Ns + "sequence", new XAttribute("name", Name ?? ""));
			if (Number.HasValue)
				e.SetAttributeValue("number", Number.Value);
			if (!string.IsNullOrEmpty(Language))
				e.SetAttributeValue(XNamespace.Xml + "lang", Language);
			foreach (SequenceType s in SubSections)
				e.Add(s.ToXML());
			return e;
		}
	}

	/// <summary>
	/// The coverpage of a title-info: its images.
	/// </summary>
	public class CoverPage
	{
		public CoverPage() { }

		public List<InlineImageItem> coverimages { get; set; } = new List<InlineImageItem>();

		internal static CoverPage Load(XElement e)
		{
			var cover = new CoverPage();
			foreach (XElement image in e.Elements(Fb2Xml.Ns + "image"))
				if (!string.IsNullOrEmpty(Fb2Xml.Href(image)))
					cover.coverimages.Add(new InlineImageItem { HRef = Fb2Xml.Href(image).Trim() });
			return cover;
		}

		internal XElement ToXML() => new XElement(Fb2Xml.Ns + "coverpage", coverimages.Where(i => !string.IsNullOrEmpty(i?.HRef)).Select(i => i.ToXML()));
	}
}
