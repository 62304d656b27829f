// Stands in for the FB2 (FictionBook 2) library: the blocks of the description.

using System.Globalization;
using System.Xml.Linq;
using FB2Lib.Elements;

namespace FB2Lib.HeaderItems
{
	/// <summary>
	/// A title-info or src-title-info. Changed turns true when a value is set after loading; the
	/// Added/Removed lists stay null until an edit fills them.
	/// </summary>
	public class ItemTitleInfo
	{
		private bool loading;
		private TextInfoType bookTitle, keywords;
		private AnnotationItem annotation;
		private DateItem bookDate;
		private string language, srcLanguage;
		private CoverPage cover;

		public bool Changed { get; set; }

		public TextInfoType BookTitle { get => bookTitle; set => bookTitle = Set(value); }
		public TextInfoType Keywords { get => keywords; set => keywords = Set(value); }
		public AnnotationItem Annotation { get => annotation; set => annotation = Set(value); }
		public DateItem BookDate { get => bookDate; set => bookDate = Set(value); }
		public string Language { get => language; set => language = Set(value); }
		public string SrcLanguage { get => srcLanguage; set => srcLanguage = Set(value); }
		public CoverPage Cover { get => cover; set => cover = Set(value); }

		public List<AuthorType> BookAuthors { get; set; } = new List<AuthorType>();
		public List<AuthorType> Translators { get; set; } = new List<AuthorType>();
		public List<TitleGenreType> Genres { get; set; } = new List<TitleGenreType>();
		public List<SequenceType> Sequences { get; set; } = new List<SequenceType>();

		/// <summary>Author ids added to or removed from the book.</summary>
		public List<int> BookAuthorsAdded { get; set; }
		public List<int> BookAuthorsRemoved { get; set; }
		public List<TitleGenreType> GenresAdded { get; set; }
		public List<TitleGenreType> GenresRemoved { get; set; }
		/// <summary>Sequences by database Id, with the book's Number.</summary>
		public List<SequenceType> SequencesAdded { get; set; }
		public List<SequenceType> SequencesRemoved { get; set; }

		private T Set<T>(T value)
		{
			Touch();
			return value;
		}

		internal void Touch()
		{
			if (!loading)
				Changed = true;
		}

		internal bool IsEmpty => BookTitle == null && Keywords == null && Annotation == null && BookDate == null && Cover == null &&
			string.IsNullOrEmpty(Language) && string.IsNullOrEmpty(SrcLanguage) &&
			BookAuthors.Count == 0 && Translators.Count == 0 && Genres.Count == 0 && Sequences.Count == 0;

		internal void Load(XElement e)
		{
			if (e == null)
				return;
			loading = true;
			foreach (XElement c in e.Elements())
			{
				switch (c.Name.LocalName)
				{
					case "genre": Genres.Add(TitleGenreType.Load(c)); break;
					case "author": BookAuthors.Add(AuthorType.Load(c)); break;
					case "translator": Translators.Add(AuthorType.Load(c)); break;
					case "book-title": BookTitle = new TextInfoType(this, Fb2Xml.Text(c)); break;
					case "keywords": Keywords = new TextInfoType(this, Fb2Xml.Text(c)); break;
					case "date": BookDate = DateItem.Load(c); break;
					case "coverpage": Cover = CoverPage.Load(c); break;
					case "lang": Language = Fb2Xml.Text(c); break;
					case "src-lang": SrcLanguage = Fb2Xml.Text(c); break;
					case "sequence": Sequences.Add(SequenceType.Load(c)); break;
					case "annotation":
						var a = new AnnotationItem();
						a.Load(c);
						Annotation = a;
						break;
				}
			}
			loading = false;
			Changed = false;
		}

		internal XElement ToXML(string name)
		{
			var e = new XElement(Fb2Xml.Ns + name);
			e.Add(Genres.Select(g => g.ToXML()));
			e.Add(BookAuthors.Select(a => a.ToXML("author")));
			e.Add(new XElement(Fb2Xml.Ns + "book-title", BookTitle?.Text ?? ""));
			e.Add(Annotation?.Element());
			e.Add(Fb2Xml.Field("keywords", Keywords?.Text));
			e.Add(BookDate?.ToXML());
			if (Cover != null && Cover.coverimages.Count > 0)
				e.Add(Cover.ToXML());
			e.Add(Fb2Xml.Field("lang", Language));
			e.Add(string.IsNullOrEmpty(SrcLanguage) ? null : Fb2Xml.Field("src-lang", SrcLanguage));
			e.Add(Translators.Select(a => a.ToXML("translator")));
			e.Add(Sequences.Select(s => s.ToXML()));
			return e;
		}
	}

	/// <summary>
	/// The document-info block.
	/// </summary>
	public class ItemDocumentInfo
	{
		private bool loading;
		private DateItem documentDate;
		private float? documentVersion;
		private AnnotationType history;
		private string id;
		private TextFieldType programUsed, sourceOCR;

		public static string GetHistoryElementName() => "history";

		public bool Changed { get; set; }

		public List<AuthorType> DocumentAuthors { get; set; } = new List<AuthorType>();
		public List<AuthorType> DocumentPublishers { get; set; } = new List<AuthorType>();
		public List<string> SourceUrLs { get; set; } = new List<string>();

		public DateItem DocumentDate { get => documentDate; set => documentDate = Set(value); }
		public float? DocumentVersion { get => documentVersion; set => documentVersion = Set(value); }
		public AnnotationType History { get => history; set => history = Set(value); }
		public string ID { get => id; set => id = Set(value); }
		public TextFieldType ProgramUsed2Create { get => programUsed; set => programUsed = Set(value); }
		public TextFieldType SourceOCR { get => sourceOCR; set => sourceOCR = Set(value); }

		private T Set<T>(T value)
		{
			if (!loading)
				Changed = true;
			return value;
		}

		internal void Load(XElement e)
		{
			if (e == null)
				return;
			loading = true;
			foreach (XElement c in e.Elements())
			{
				switch (c.Name.LocalName)
				{
					case "author": DocumentAuthors.Add(AuthorType.Load(c)); break;
					case "publisher": DocumentPublishers.Add(AuthorType.Load(c)); break;
					case "program-used": ProgramUsed2Create = new TextFieldType(Fb2Xml.Text(c)); break;
					case "date": DocumentDate = DateItem.Load(c); break;
					case "src-url": SourceUrLs.Add(Fb2Xml.Text(c)); break;
					case "src-ocr": SourceOCR = new TextFieldType(Fb2Xml.Text(c)); break;
					case "id": ID = Fb2Xml.Text(c); break;
					case "version":
						if (float.TryParse(Fb2Xml.Text(c), NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
							DocumentVersion = v;
						break;
					case "history":
						History = new AnnotationType { ElementName = GetHistoryElementName() };
						History.Load(c);
						break;
				}
			}
			loading = false;
			Changed = false;
		}

		internal XElement ToXML()
		{
			var e = new XElement(Fb2Xml.Ns + "document-info");
			e.Add(DocumentAuthors.Select(a => a.ToXML("author")));
			e.Add(string.IsNullOrEmpty(ProgramUsed2Create?.Text) ? null : Fb2Xml.Field("program-used", ProgramUsed2Create.Text));
			e.Add(DocumentDate?.ToXML() ?? new XElement(Fb2Xml.Ns + "date"));
			e.Add(SourceUrLs.Select(u => Fb2Xml.Field("src-url", u)));
			e.Add(string.IsNullOrEmpty(SourceOCR?.Text) ? null : Fb2Xml.Field("src-ocr", SourceOCR.Text));
			e.Add(Fb2Xml.Field("id", ID));
			e.Add(DocumentVersion.HasValue ? Fb2Xml.Field("version", DocumentVersion.Value.ToString("0.0##", CultureInfo.InvariantCulture)) : null);
			e.Add(History?.Element());
			e.Add(DocumentPublishers.Select(a => a.ToXML("publisher")));
			return e;
		}
	}

	/// <summary>
	/// The publish-info block; BookTitle is its book-name.
	/// </summary>
	public class ItemPublishInfo
	{
		private readonly FB2File owner;
		private bool loading;
		private TextInfoType bookTitle;
		private TextFieldType publisher, city, isbn;
		private int? year;

		public ItemPublishInfo(FB2File owner)
		{
			this.owner = owner;
		}

		public bool Changed { get; set; }

		public TextInfoType BookTitle { get => bookTitle; set => bookTitle = Set(value); }
		public TextFieldType Publisher { get => publisher; set => publisher = Set(value); }
		public TextFieldType City { get => city; set => city = Set(value); }
		public TextFieldType ISBN { get => isbn; set => isbn = Set(value); }
		public int? Year { get => year; set => year = Set(value); }

		public List<SequenceType> Sequences { get; set; } = new List<SequenceType>();

		private T Set<T>(T value)
		{
			if (!loading)
				Changed = true;
			return value;
		}

		internal void Load(XElement e)
		{
			loading = true;
			foreach (XElement c in e.Elements())
			{
				switch (c.Name.LocalName)
				{
					case "book-name": BookTitle = new TextInfoType(owner?.TitleInfo, Fb2Xml.Text(c)); break;
					case "publisher": Publisher = new TextFieldType(Fb2Xml.Text(c)); break;
					case "city": City = new TextFieldType(Fb2Xml.Text(c)); break;
					case "year": Year = Fb2Xml.ParseInt(Fb2Xml.Text(c)); break;
					case "isbn": ISBN = new TextFieldType(Fb2Xml.Text(c)); break;
					case "sequence": Sequences.Add(SequenceType.Load(c)); break;
				}
			}
			loading = false;
			Changed = false;
		}

		internal XElement ToXML()
		{
			var e = new XElement(Fb2Xml.Ns + "publish-info");
			e.Add(Fb2Xml.Field("book-name", BookTitle?.Text));
			e.Add(Fb2Xml.Field("publisher", Publisher?.Text));
			e.Add(Fb2Xml.Field("city", City?.Text));
			e.Add(Year.HasValue ? Fb2Xml.Field("year", Year.Value.ToString(CultureInfo.InvariantCulture)) : null);
			e.Add(Fb2Xml.Field("isbn", ISBN?.Text));
			e.Add(Sequences.Select(s => s.ToXML()));
			return e;
		}
	}

	/// <summary>
	/// A custom-info element: its text and info-type.
	/// </summary>
	public class ItemCustomInfo
	{
		public ItemCustomInfo(string text, string infoType)
		{
			Text = text;
			InfoType = infoType;
		}

		public string Text { get; set; }

		public string InfoType { get; set; }

		internal XElement ToXML() => new XElement(Fb2Xml.Ns + "custom-info", new XAttribute("info-type", InfoType ?? ""), Text ?? "");
	}
}
