using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FB2Lib;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;

namespace NowhereLib;

/// <summary>
/// Edits a book's title-info as the database keeps it: title, keywords, date, languages and
/// annotation, and the lists of authors, genres and sequences, which are chosen from the
/// database's tables. OK stores the changes with DB.UpdateBook; Cancel stores nothing.
/// </summary>
public partial class BookEditForm : Form
{
    private static readonly XNamespace Fb2Ns = "http://www.gribuser.ru/xml/fictionbook/2.0";
    private static readonly string[] DateFormats = { "yyyy-MM-dd", "yyyy-MM", "yyyy" };

    private readonly Guid? _token;
    private readonly FB2LibDB.FB2LibDB _DB;
    private FB2File _book;

    // What the database holds, as last set up or saved; Save stores only the differences.
    private string _title, _keywords, _date, _dateValue, _lang, _srcLang, _annotation;
    private List<int> _origAuthors = new List<int>();
    private List<TitleGenreType> _origGenres = new List<TitleGenreType>();
    private List<SequenceEntry> _origSequences = new List<SequenceEntry>();

    /// <summary>
    /// An author of the book; Id 0 marks a new author that Save adds to the database first.
    /// </summary>
    private sealed class AuthorEntry
    {
        public int Id;
        public AuthorType NewAuthor;
        public string Name;
        public override string ToString() => Id == 0 ? Name + " (новый)" : Name;
    }

    private sealed class GenreEntry
    {
        public TitleGenreType Genre;
        public override string ToString() =>
            string.IsNullOrEmpty(Genre.GenreLocalized) ? Genre.Genre : $"{Genre.GenreLocalized} ({Genre.Genre})";
    }

    private sealed class SequenceEntry
    {
        public int Id;
        public string Name;
        public int? Number;
        public override string ToString() => Number.HasValue ? $"{Name} #{Number}" : Name;
        public SequenceType ToSequence() => new SequenceType { Id = Id, Name = Name, Number = Number };
    }

    public BookEditForm(Guid? token, FB2File book, FB2LibDB.FB2LibDB DB)
    {
        _token = token;
        _DB = DB;
        _book = book;
        InitializeComponent();
        Bind(authorsComboBox, DB.tbAuthors, "author", "id");
        Bind(genresComboBox, DB.tbGenres, "name", "genre");
        Bind(sequencesComboBox, DB.tbSequences, "Sequence", "SequenceId");
        object[] languages = DB.tbLanguages.Rows.Cast<DataRow>().Select(r => (object)r[0].ToString()).ToArray();
        langComboBox.Items.AddRange(languages);
        srcLangComboBox.Items.AddRange(languages);
    }

    /// <summary>
    /// Each combo box gets its own sorted view, so the grids' filters do not reach it.
    /// </summary>
    private static void Bind(ComboBox comboBox, DataTable table, string display, string value)
    {
        comboBox.DisplayMember = display;
        comboBox.ValueMember = value;
        comboBox.DataSource = new DataView(table, "", display, DataViewRowState.CurrentRows);
    }

    /// <summary>
    /// Fills the form from the book; the caller passes the same book as to the constructor.
    /// </summary>
    public void SetUpForm(FB2File book)
    {
        _book = book;
        ItemTitleInfo ti = book.TitleInfo;
        titleTextBox.Text = ti.BookTitle?.Text;
        keywordsTextBox.Text = ti.Keywords?.Text;
        dateTextBox.Text = ti.BookDate?.Text;
        dateValueTextBox.Text = ti.BookDate != null && ti.BookDate.DateValue != DateTime.MinValue
            ? ti.BookDate.DateValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";
        langComboBox.Text = ti.Language;
        srcLangComboBox.Text = ti.SrcLanguage;
        annotationTextBox.Text = AnnotationText(ti.Annotation);

        authorsListBox.Items.Clear();
        foreach (AuthorType author in ti.BookAuthors)
        {
            authorsListBox.Items.Add(new AuthorEntry { Id = author.Id, Name = AuthorName(author.Id) ?? author.FullName });
        }
        genresListBox.Items.Clear();
        foreach (TitleGenreType genre in ti.Genres)
        {
            genresListBox.Items.Add(new GenreEntry { Genre = genre });
        }
        sequencesListBox.Items.Clear();
        foreach (SequenceType sequence in Flatten(ti.Sequences))
        {
            sequencesListBox.Items.Add(new SequenceEntry { Id = sequence.Id, Name = sequence.Name, Number = sequence.Number });
        }
        Remember();
        Text = "Редактирование книги: " + titleTextBox.Text;
    }

    /// <summary>
    /// Nested sequences are linked to the book like the outer ones, so all are listed.
    /// </summary>
    private static IEnumerable<SequenceType> Flatten(IEnumerable<SequenceType> sequences)
    {
        return (sequences ?? Enumerable.Empty<SequenceType>()).SelectMany(s => new[] { s }.Concat(Flatten(s.SubSections)));
    }

    private void Remember()
    {
        _title = titleTextBox.Text;
        _keywords = keywordsTextBox.Text;
        _date = dateTextBox.Text;
        _dateValue = dateValueTextBox.Text;
        _lang = langComboBox.Text;
        _srcLang = srcLangComboBox.Text;
        _annotation = annotationTextBox.Text;
        _origAuthors = authorsListBox.Items.Cast<AuthorEntry>().Select(a => a.Id).ToList();
        _origGenres = genresListBox.Items.Cast<GenreEntry>().Select(g => g.Genre).ToList();
        _origSequences = sequencesListBox.Items.Cast<SequenceEntry>()
            .Select(s => new SequenceEntry { Id = s.Id, Name = s.Name, Number = s.Number }).ToList();
    }

    private string AuthorName(int id)
    {
        return _DB.tbAuthors.Rows.Cast<DataRow>().FirstOrDefault(r => (int)r["id"] == id)?["author"] as string;
    }

    /// <summary>
    /// The annotation as plain text: a line per paragraph, verse, subtitle or text-author, and an
    /// empty line per empty-line.
    /// </summary>
    private static string AnnotationText(AnnotationType annotation)
    {
        if (annotation == null)
        {
            return "";
        }
        string[] lineElements = { "p", "v", "subtitle", "text-author", "empty-line" };
        return string.Join(Environment.NewLine, annotation.ToXML().Descendants()
            .Where(e => lineElements.Contains(e.Name.LocalName))
            .Select(e => e.Name.LocalName == "empty-line" ? "" : e.Value));
    }

    /// <summary>
    /// An edited annotation becomes plain paragraphs, blank lines empty-lines; no text, none.
    /// </summary>
    private static AnnotationItem NewAnnotation(string[] lines)
    {
        if (lines.All(string.IsNullOrWhiteSpace))
        {
            return null;
        }
        var element = new XElement(Fb2Ns + "annotation", lines.Take(Array.FindLastIndex(lines, l => !string.IsNullOrWhiteSpace(l)) + 1)
            .Select(l => string.IsNullOrWhiteSpace(l) ? new XElement(Fb2Ns + "empty-line") : new XElement(Fb2Ns + "p", l.Trim())));
        var annotation = new AnnotationItem();
        annotation.Load(element);
        return annotation;
    }

    private static DateTime? ParseDate(string text)
    {
        return DateTime.TryParseExact(text.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
            ? date : (DateTime?)null;
    }

    private static string NullIfBlank(string text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();

    private static List<T> OrNull<T>(IEnumerable<T> items)
    {
        List<T> list = items.ToList();
        return list.Count > 0 ? list : null;
    }

    /// <summary>
    /// Links an author from DB.tbAuthors; an author already listed is not added twice.
    /// </summary>
    public void AddAuthor(int authorId)
    {
        if (authorsListBox.Items.Cast<AuthorEntry>().All(a => a.Id != authorId))
        {
            authorsListBox.Items.Add(new AuthorEntry { Id = authorId, Name = AuthorName(authorId) ?? authorId.ToString() });
        }
    }

    /// <summary>
    /// Lists an author that is not in the database yet; Save adds it with DB.AddAuthor.
    /// </summary>
    public void AddNewAuthor(AuthorType author)
    {
        authorsListBox.Items.Add(new AuthorEntry { NewAuthor = author, Name = author.FullName });
    }

    public void RemoveAuthor(int authorId)
    {
        foreach (AuthorEntry entry in authorsListBox.Items.Cast<AuthorEntry>().Where(a => a.Id == authorId).ToList())
        {
            authorsListBox.Items.Remove(entry);
        }
    }

    /// <summary>
    /// Adds a genre by its FB2 code, named as in DB.tbGenres.
    /// </summary>
    public void AddGenre(string genre)
    {
        if (string.IsNullOrEmpty(genre) || genresListBox.Items.Cast<GenreEntry>().Any(g => g.Genre.Genre == genre))
        {
            return;
        }
        string name = _DB.tbGenres.Rows.Cast<DataRow>().FirstOrDefault(r => r["genre"] as string == genre)?["name"] as string;
        genresListBox.Items.Add(new GenreEntry { Genre = new TitleGenreType(genre, name ?? "", 100) });
    }

    public void RemoveGenre(string genre)
    {
        foreach (GenreEntry entry in genresListBox.Items.Cast<GenreEntry>().Where(g => g.Genre.Genre == genre).ToList())
        {
            genresListBox.Items.Remove(entry);
        }
    }

    /// <summary>
    /// Adds a sequence of DB.tbSequences with the book's number in it; a sequence already listed
    /// gets the new number.
    /// </summary>
    public void AddSequence(int sequenceId, int? number)
    {
        RemoveSequence(sequenceId);
        string name = _DB.tbSequences.Rows.Cast<DataRow>().FirstOrDefault(r => (int)r["SequenceId"] == sequenceId)?["Sequence"] as string;
        sequencesListBox.Items.Add(new SequenceEntry { Id = sequenceId, Name = name ?? sequenceId.ToString(), Number = number });
    }

    public void RemoveSequence(int sequenceId)
    {
        foreach (SequenceEntry entry in sequencesListBox.Items.Cast<SequenceEntry>().Where(s => s.Id == sequenceId).ToList())
        {
            sequencesListBox.Items.Remove(entry);
        }
    }

    /// <summary>
    /// Stores the changes: the edited title-info fields with TitleInfo.Changed, and the added and
    /// removed authors, genres and sequences (lists left null when nothing changed). The form
    /// edits nothing else, so the other blocks are not marked changed.
    /// </summary>
    public void Save()
    {
        ItemTitleInfo ti = _book.TitleInfo;
        bool changed = false;
        if (titleTextBox.Text != _title)
        {
            ti.BookTitle = new TextInfoType(ti, titleTextBox.Text.Trim());
            changed = true;
        }
        if (keywordsTextBox.Text != _keywords)
        {
            string keywords = NullIfBlank(keywordsTextBox.Text);
            ti.Keywords = keywords == null ? null : new TextInfoType(ti, keywords);
            changed = true;
        }
        if (dateTextBox.Text != _date || dateValueTextBox.Text != _dateValue)
        {
            DateTime? value = ParseDate(dateValueTextBox.Text);
            ti.BookDate = NullIfBlank(dateTextBox.Text) == null && value == null
                ? null : new DateItem(dateTextBox.Text.Trim()) { DateValue = value ?? DateTime.MinValue };
            changed = true;
        }
        if (langComboBox.Text != _lang)
        {
            ti.Language = NullIfBlank(langComboBox.Text);
            changed = true;
        }
        if (srcLangComboBox.Text != _srcLang)
        {
            ti.SrcLanguage = NullIfBlank(srcLangComboBox.Text);
            changed = true;
        }
        if (annotationTextBox.Text != _annotation)
        {
            ti.Annotation = NewAnnotation(annotationTextBox.Lines);
            changed = true;
        }

        foreach (AuthorEntry entry in authorsListBox.Items.Cast<AuthorEntry>().Where(a => a.Id == 0))
        {
            entry.Id = _DB.AddAuthor(_token, entry.NewAuthor);
        }
        List<int> authors = authorsListBox.Items.Cast<AuthorEntry>().Select(a => a.Id).Distinct().ToList();
        ti.BookAuthorsAdded = OrNull(authors.Except(_origAuthors));
        ti.BookAuthorsRemoved = OrNull(_origAuthors.Except(authors));

        List<TitleGenreType> genres = genresListBox.Items.Cast<GenreEntry>().Select(g => g.Genre).ToList();
        ti.GenresAdded = OrNull(genres.Where(g => _origGenres.All(o => o.Genre != g.Genre)));
        ti.GenresRemoved = OrNull(_origGenres.Where(o => genres.All(g => g.Genre != o.Genre)));

        List<SequenceEntry> sequences = sequencesListBox.Items.Cast<SequenceEntry>().ToList();
        List<SequenceEntry> added = sequences.Where(s => !_origSequences.Any(o => o.Id == s.Id && o.Number == s.Number)).ToList();
        List<SequenceEntry> removed = _origSequences.Where(o => !sequences.Any(s => s.Id == o.Id && s.Number == o.Number)).ToList();
        // Links are added before links are removed, and a removal drops every link of the book to
        // that sequence, so a new number in a sequence already linked is added by a second update.
        List<SequenceEntry> renumbered = added.Where(a => removed.Any(r => r.Id == a.Id)).ToList();
        ti.SequencesAdded = OrNull(added.Except(renumbered).Select(s => s.ToSequence()));
        ti.SequencesRemoved = OrNull(removed.Select(s => s.ToSequence()));

        ti.Changed = changed;
        if (_book.SourceTitleInfo != null) _book.SourceTitleInfo.Changed = false;
        if (_book.DocumentInfo != null) _book.DocumentInfo.Changed = false;
        if (_book.PublishInfo != null) _book.PublishInfo.Changed = false;
        _DB.UpdateBook(_token, ref _book);

        if (renumbered.Count > 0)
        {
            ti = _book.TitleInfo;
            ti.Changed = false;
            ti.BookAuthorsAdded = ti.BookAuthorsRemoved = null;
            ti.GenresAdded = ti.GenresRemoved = null;
            ti.SequencesRemoved = null;
            ti.SequencesAdded = renumbered.Select(s => s.ToSequence()).ToList();
            _DB.UpdateBook(_token, ref _book);
        }
        Remember();
    }

    private void addAuthorButton_Click(object sender, EventArgs e)
    {
        if (Selected(authorsComboBox) is int id)
        {
            AddAuthor(id);
        }
    }

    private void newAuthorButton_Click(object sender, EventArgs e)
    {
        var author = new AuthorType();
        using (var authorEditForm = new AuthorEditForm(author))
        {
            authorEditForm.Text = "Новый автор";
            if (authorEditForm.ShowDialog(this) == DialogResult.OK)
            {
                AddNewAuthor(author);
            }
        }
    }

    private void removeAuthorButton_Click(object sender, EventArgs e)
    {
        if (authorsListBox.SelectedItem != null)
        {
            authorsListBox.Items.Remove(authorsListBox.SelectedItem);
        }
    }

    private void addGenreButton_Click(object sender, EventArgs e)
    {
        AddGenre(Selected(genresComboBox) as string);
    }

    private void removeGenreButton_Click(object sender, EventArgs e)
    {
        if (genresListBox.SelectedItem != null)
        {
            genresListBox.Items.Remove(genresListBox.SelectedItem);
        }
    }

    private void addSequenceButton_Click(object sender, EventArgs e)
    {
        errorLabel.Text = "";
        int? number = null;
        if (!string.IsNullOrWhiteSpace(sequenceNumberTextBox.Text))
        {
            if (!int.TryParse(sequenceNumberTextBox.Text.Trim(), out int n))
            {
                errorLabel.Text = "Номер в серии должен быть целым числом!";
                return;
            }
            number = n;
        }
        if (Selected(sequencesComboBox) is int id)
        {
            AddSequence(id, number);
        }
    }

    private void removeSequenceButton_Click(object sender, EventArgs e)
    {
        if (sequencesListBox.SelectedItem != null)
        {
            sequencesListBox.Items.Remove(sequencesListBox.SelectedItem);
        }
    }

    /// <summary>
    /// The value of the chosen row; text typed without choosing selects the row it names (case
    /// and surrounding spaces aside).
    /// </summary>
    private static object Selected(ComboBox comboBox)
    {
        string text = comboBox.Text.Trim();
        bool Names(object item) => string.Equals(comboBox.GetItemText(item).Trim(), text, StringComparison.CurrentCultureIgnoreCase);
        if (comboBox.SelectedIndex < 0 || !Names(comboBox.SelectedItem))
        {
            int index = -1;
            for (int i = 0; i < comboBox.Items.Count && index < 0; i++)
            {
                if (Names(comboBox.Items[i]))
                {
                    index = i;
                }
            }
            comboBox.SelectedIndex = index;
        }
        return comboBox.SelectedIndex < 0 ? null : comboBox.SelectedValue;
    }

    private void okButton_Click(object sender, EventArgs e)
    {
        errorLabel.Text = "";
        if (string.IsNullOrWhiteSpace(titleTextBox.Text))
        {
            errorLabel.Text = "Введите название книги!";
            return;
        }
        if (!string.IsNullOrWhiteSpace(dateValueTextBox.Text) && ParseDate(dateValueTextBox.Text) == null)
        {
            errorLabel.Text = "Значение даты пишется как ГГГГ-ММ-ДД!";
            return;
        }
        try
        {
            Cursor = Cursors.WaitCursor;
            Save();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.InnerException == null ? ex.Message : ex.Message + Environment.NewLine + ex.InnerException.Message,
                "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        finally
        {
            Cursor = Cursors.Default;
        }
        DialogResult = DialogResult.OK;
        Close();
    }
}
