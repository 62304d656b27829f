/*
 * Drives the main window through its handlers on a UI thread started by Ui.Run, then checks grids,
 * the database and files on disk. Each library is prepared before the window opens.
 * LibraryWithFolders adds bad, source and save folders, and LibraryWithTwins stores one book
 * twice. Handlers are called by name through Fire, Key and Call. Answers for the dialogs an action
 * opens are queued with Dialogs.Answer beforehand, and Dialogs.Messages collects the message texts
 * for later asserts. WaitFor pumps messages until background work, such as the import thread,
 * reports it is done.
 */
using System.Data;
using System.IO.Compression;
using System.Windows.Forms;
using FB2LibDB;
using FB2LibDB.Encryption;
using Xunit;

namespace NowhereLib.Tests;

/// <summary>
/// The other jobs of the main window: import, combine, delete, save, move, view, compare, read,
/// marks, search, duplicates and the genres tab.
/// </summary>
public abstract partial class ProgramJobs
{
	/// <summary>
	/// A library whose bad and source folders are set, as Settings sets them.
	/// </summary>
	protected DBConnectionProperties LibraryWithFolders(params string[] books)
	{
		// Only paths under a new folder are set here; the move test creates the save folder itself
		// before using it.
		var props = Library(books);
		string folder = Support.NewFolder();
		props.BadFilesPath = Path.Combine(folder, "Bad");
		props.SourceFilesPath = Path.Combine(folder, "Sources");
		props.LastSavePath = Path.Combine(folder, "Saved");
		return props;
	}

	/// <summary>
	/// The same book twice: after ClearHashes the duplicate check lets a second copy in.
	/// </summary>
	protected DBConnectionProperties LibraryWithTwins()
	{
		// ClearHashes removes the stored hashes so the duplicate check lets the second book_utf8
		// copy in. The result is two identical books plus book_sequence.
		var props = Library("book_utf8.fb2", "book_sequence.fb2");
		using var db = new FB2LibDB.FB2LibDB();
		db.Connect(props, false);
		var token = db.GetUserSession("admin", Encryptor.GetHash("admin"));
		db.ClearHashes(token);
		db.BeginInsert(props, false);
		db.AddBook(token, Support.Read("book_utf8.fb2"));
		db.EndInsert();
		return props;
	}

	/// <summary>
	/// The first grid column holds the book or author id.
	/// </summary>
	static int[] Ids(DataGridView grid) => grid.Rows.Cast<DataGridViewRow>().Select(r => (int)r.Cells[0].Value).ToArray();

	/// <summary>
	/// Application.DoEvents lets work posted to the UI thread run while waiting. After 60 seconds
	/// the final Assert fails the test instead of looping forever.
	/// </summary>
	static void WaitFor(Func<bool> done)
	{
		var until = DateTime.Now.AddSeconds(60);
		while (!done() && DateTime.Now < until)
		{
			Application.DoEvents();
			Thread.Sleep(20);
		}
		Assert.True(done());
	}

	[Fact]
	public void ImportSortsGoodBrokenAndDuplicateFilesAndStops()
	{
		// The inbox holds one file per expected outcome: a good book, a zip with a good book, a
		// broken file, a copy of a stored book, a .zip that is not an archive, and a file that
		// will be locked.
		var props = LibraryWithFolders("book_utf8.fb2");
		string inbox = Support.NewFolder();
		File.Copy(Path.Combine(Support.DataDir, "book_1251.fb2"), Path.Combine(inbox, "good.fb2"));
		using (var zip = ZipFile.Open(Path.Combine(inbox, "packed.zip"), ZipArchiveMode.Create))
		{
			zip.CreateEntryFromFile(Path.Combine(Support.DataDir, "book_sequence.fb2"), "book_sequence.fb2");
		}
		File.Copy(Path.Combine(Support.DataDir, "broken.fb2"), Path.Combine(inbox, "broken.fb2"));
		File.Copy(Path.Combine(Support.DataDir, "book_utf8.fb2"), Path.Combine(inbox, "again.fb2"));
		File.WriteAllText(Path.Combine(inbox, "notazip.zip"), "not a zip");
		File.Copy(Path.Combine(Support.DataDir, "broken.fb2"), Path.Combine(inbox, "locked.fb2"));
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			var table = (DataTable)form.Get<DataGridView>("importDataGridView").DataSource;
			// The import thread changes no table that a grid shows; only the UI thread does.
			var ui = Thread.CurrentThread;
			int changedElsewhere = 0;
			// These handlers count table changes raised off the UI thread; the final assert
			// expects 0.
			table.ColumnChanged += (s, e) => changedElsewhere += Thread.CurrentThread == ui ? 0 : 1;
			form.DB.tbAuthors.RowChanged += (s, e) => changedElsewhere += Thread.CurrentThread == ui ? 0 : 1;
			form.Call("AddFileList", new object[] { Directory.GetFiles(inbox).OrderBy(f => f).ToArray() });
			// A file held open elsewhere cannot be read; it stays where it is and the rest go on.
			Dialogs.Answer(Dialogs.Press(DialogResult.OK));
			// FileShare.None keeps the file unreadable for the whole import, so it must end as Bug
			// and stay in the inbox.
			using (new FileStream(Path.Combine(inbox, "locked.fb2"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
			{
				form.Fire("toolStripButtonStartImport_Click");
				// The import runs on a worker thread, and the start button is enabled again when
				// it ends.
				WaitFor(() => form.Get<ToolStripButton>("toolStripButtonStartImport").Enabled);
			}
			Assert.Empty(Dialogs.Messages);
			var results = table.Rows.Cast<DataRow>().ToDictionary(r => (string)r["fileName"], r => (ImportResult)r["result"]);
			Assert.Equal(ImportResult.Duplicate, results["again.fb2"]);
			Assert.Equal(ImportResult.ValidationError, results["broken.fb2"]);
			Assert.Equal(ImportResult.Ok, results["good.fb2"]);
			Assert.Equal(ImportResult.Bug, results["locked.fb2"]);
			Assert.Equal(ImportResult.ArchiveError, results["notazip.zip"]);
			Assert.Equal(ImportResult.Ok, results["packed.zip"]);
			// Three authors and books: book_utf8 from the start, good.fb2 and the book inside
			// packed.zip.
			Assert.Equal(3, Grid(form, "dgvAuthors").Rows.Count);
			Assert.Equal(3, form.DB.GetBooksCount(form.Get<Guid?>("_token")));
			Assert.Equal(0, changedElsewhere);

			form.Fire("ClearListToolStripMenuItem_Click");
			Assert.Equal(0, table.Rows.Count);
			// Fifty broken files give the worker enough to do that Stop arrives before it
			// finishes.
			for (int i = 0; i < 50; i++)
			{
				File.Copy(Path.Combine(Support.DataDir, "broken.fb2"), Path.Combine(inbox, $"stop{i}.fb2"));
			}
			form.Call("AddFileList", new object[] { Directory.GetFiles(inbox, "stop*").OrderBy(f => f).ToArray() });
			// Stop is pressed before the worker thread has got far, as a click right after start.
			var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			// Start, Clear list and Stop are called back to back without pumping messages. Clear
			// list during an import must leave the 50 rows alone. Clear list is enabled again
			// afterwards, and at least one row without a result shows the import stopped early.
			typeof(MainForm).GetMethod("toolStripButtonStartImport_Click", flags).Invoke(form, [form, EventArgs.Empty]);
			var clearList = form.Get<ToolStripMenuItem>("clearListToolStripMenuItem");
			clearList.PerformClick();
			typeof(MainForm).GetMethod("ToolStripButtonStopImport_Click", flags).Invoke(form, [form, EventArgs.Empty]);
			WaitFor(() => form.Get<ToolStripButton>("toolStripButtonStartImport").Enabled);
			Assert.Equal(50, table.Rows.Count);
			Assert.True(clearList.Enabled);
			Assert.Contains(table.Rows.Cast<DataRow>(), r => r["result"] is DBNull);
		});
		// Files that fail are moved to Bad, renamed with .duplicate.fb2 or .bad.fb2 or kept as
		// they are, each with an .err.txt note where shown. Imported files go to Sources, and the
		// locked file is not moved. The stop files are left out because their fate depends on when
		// Stop landed.
		Assert.Equal(["locked.fb2"], Directory.GetFiles(inbox).Select(Path.GetFileName).Where(f => !f.StartsWith("stop")));
		Assert.Equal(["good.fb2", "packed.zip"], Directory.GetFiles(props.SourceFilesPath).Select(Path.GetFileName).OrderBy(f => f));
		Assert.Equal(["again.duplicate.fb2", "broken.bad.fb2", "broken.fb2.err.txt", "notazip.zip", "notazip.zip.err.txt"],
			Directory.GetFiles(props.BadFilesPath).Select(Path.GetFileName).Where(f => !f.StartsWith("stop")).OrderBy(f => f, StringComparer.Ordinal));
	}

	[Fact]
	public void CombiningAuthorsMovesTheBooksOrNamesTheClash()
	{
		var props = Library("book_utf8.fb2", "book_1251.fb2", "book_sequence.fb2");
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			int target = AuthorId(form, "Лесной");
			// pick clears the filter, selects the target author by id and presses OK.
			Action<Form> pick = Dialogs.Fill<CombineAuthorForm>(f =>
			{
				f.Fire("buttonClearFilter_Click");
				var list = f.Get<ListBox>("AuthorsListBox");
				list.SelectedIndex = list.Items.Cast<DataRowView>().ToList().FindIndex(r => (int)r["id"] == target);
				f.Get<Button>("OkButton").PerformClick();
			});
			// OK with no author left in the list keeps the dialog open.
			var afterOk = DialogResult.None;
			Dialogs.Answer(Dialogs.Fill<CombineAuthorForm>(f =>
			{
				f.Get<TextBox>("SearchTextBox").Text = "нет такого автора";
				f.Get<Button>("OkButton").PerformClick();
				afterOk = f.DialogResult;
			}, DialogResult.Cancel));
			form.Fire("CombineAuthorToolStripMenuItem_Click");
			Assert.Equal(DialogResult.None, afterOk);
			Assert.Equal(3, Grid(form, "dgvAuthors").Rows.Count);
			Dialogs.Answer(pick);
			form.Fire("CombineAuthorToolStripMenuItem_Click");
			Assert.Equal(2, Grid(form, "dgvAuthors").Rows.Count);
			// The combine leaves 2 authors, and the target now has both books.
			Assert.Equal(2, (int)form.DB.tbAuthors.Select("id=" + target)[0]["bookCount"]);

			// A book of both authors makes the next combine clash on that book.
			int bookId = form.DB.GetBooksIds(form.Get<Guid?>("_token"), 0).Single(id => form.DB.GetBook(form.Get<Guid?>("_token"), id, GetBookOptions.Authors).TitleInfo.BookAuthors[0].LastName?.Text == "Greaves");
			var book = form.DB.GetBook(form.Get<Guid?>("_token"), bookId, GetBookOptions.ForEditing);
			book.TitleInfo.BookAuthorsAdded = [target];
			form.DB.UpdateBook(form.Get<Guid?>("_token"), ref book);
			Grid(form, "dgvAuthors").Select(AuthorId(form, "Greaves"));
			// The queued answers are the combine dialog, then Yes for the confirmation.
			Dialogs.Answer(pick, Dialogs.Press(DialogResult.Yes));
			form.Fire("CombineAuthorToolStripMenuItem_Click");
			Assert.Equal(string.Format(GlobalStrings.DoubleAuthorsError, bookId), Assert.Single(Dialogs.Messages));
			Assert.Equal([bookId], Ids(Grid(form, "dgvAuthorBooks")));
			Assert.Equal(2, Grid(form, "dgvAuthors").Rows.Count);
		});
	}

	[Fact]
	public void BooksAndAuthorsAreDeletedByMenuDelAndShiftD()
	{
		var props = Library("book_utf8.fb2", "book_1251.fb2", "book_sequence.fb2");
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			var books = Grid(form, "dgvAuthorBooks");
			// Each author's books are deleted a different way, each confirmed with OK. The author
			// stays in tbAuthors with a bookCount of 0.
			foreach (var (lastName, delete) in new (string, Action)[]
			{
				("Звездина", () => form.Fire("DelBookToolStripMenuItem_Click")),
				("Лесной", () => form.Key("booksDataGridView_KeyDown", Keys.Delete)),
				("Greaves", () => form.Key("booksDataGridView_KeyDown", Keys.Shift | Keys.D)),
			})
			{
				Grid(form, "dgvAuthors").Select(AuthorId(form, lastName));
				form.Fire("authorsDataGridView_Click");
				books.Select(Ids(books));
				Dialogs.Answer(Dialogs.Press(DialogResult.OK));
				delete();
				Assert.Empty(Ids(books));
				Assert.Equal(0, (int)form.DB.tbAuthors.Select("id=" + AuthorId(form, lastName))[0]["bookCount"]);
			}
			Assert.Equal(0, form.DB.GetBooksCount(form.Get<Guid?>("_token")));

			var authors = Grid(form, "dgvAuthors");
			// The now empty authors are then deleted one per way, each confirmed with Yes and each
			// removing exactly one row.
			foreach (var delete in new Action[]
			{
				() => form.Fire("deleteAuthorToolStripMenuItem_Click"),
				() => form.Key("authorsDataGridView_KeyDown", Keys.Delete),
				() => form.Key("authorsDataGridView_KeyDown", Keys.Shift | Keys.D),
			})
			{
				int count = authors.Rows.Count;
				authors.Select((int)authors.Rows[0].Cells[0].Value);
				Dialogs.Answer(Dialogs.Press(DialogResult.Yes));
				delete();
				Assert.Equal(count - 1, authors.Rows.Count);
			}
			Assert.Equal(0, form.DB.GetAuthorsCount(form.Get<Guid?>("_token")));
		});
	}

	[Fact]
	public void BooksAreSavedZippedAndMovedAsFb2()
	{
		var props = LibraryWithFolders("book_utf8.fb2", "book_sequence.fb2");
		string zipFolder = Support.NewFolder();
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			var books = Grid(form, "dgvAuthorBooks");
			int id = Ids(books)[0];
			byte[] hash = Support.Read("book_utf8.fb2").Hash;
			books.Select(id);
			// LastSavePath decides where the save goes. The queued form is closed without changes.
			form.DB.CurrentConnection.LastSavePath = zipFolder;
			Dialogs.Answer(Dialogs.Fill<Form>(f => { }));
			form.Fire("SaveBookToDiskToolStripMenuItem_Click");
			string zipPath = Assert.Single(Directory.GetFiles(zipFolder));
			// The zip is named "Author - Title.id.fb2.zip". Its single entry hashes the same as
			// the source book, so the content was saved unchanged.
			Assert.Equal($"Звездина - Огни над рекой.{id}.fb2.zip", Path.GetFileName(zipPath));
			using (var zip = ZipFile.OpenRead(zipPath))
			using (var entry = new MemoryStream())
			{
				zip.Entries.Single().Open().CopyTo(entry);
				entry.Position = 0;
				Assert.Equal(hash, Support.Read(entry).Hash);
			}

			string moveFolder = props.LastSavePath;
			Directory.CreateDirectory(moveFolder);
			form.DB.CurrentConnection.LastSavePath = moveFolder;
			// Holding Shift turns Save into Move: the book leaves the library and is written as a
			// plain .fb2. Shift+W moves the other author's book the same way.
			using (Ui.Hold(Keys.Shift))
			{
				form.Fire("SaveBookToDiskToolStripMenuItem_Click");
			}
			Assert.Empty(Ids(books));
			Grid(form, "dgvAuthors").Select(AuthorId(form, "Greaves"));
			form.Fire("authorsDataGridView_Click");
			form.Key("booksDataGridView_KeyDown", Keys.Shift | Keys.W);
			Assert.Equal(0, form.DB.GetBooksCount(form.Get<Guid?>("_token")));
			var saved = Directory.GetFiles(moveFolder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray();
			Assert.Equal(2, saved.Length);
			// Ordinal order puts the Latin-named file first, so the Cyrillic one is saved[1].
			Assert.Equal($"Звездина - Огни над рекой.{id}.fb2", saved[1]);
			using var moved = File.OpenRead(Path.Combine(moveFolder, saved[1]));
			Assert.Equal(hash, Support.Read(moved).Hash);
		});
	}

	[Fact]
	public void BooksMoveToAnotherDatabaseWithSavedCredentialsOrTheLoginForm()
	{
		var source = Library("book_utf8.fb2", "book_sequence.fb2");
		var saved = Library();
		var asking = Library();
		Ui.Run(() =>
		{
			// config.dBConnections follows the order given to Ui.Start. Index 1 has saved
			// credentials, and index 2 has its username emptied so that moving there opens the
			// login form.
			var form = Ui.Start(source, saved, asking);
			var config = form.config;
			config.dBConnections[2].SavedUsername = "";
			var menu = form.Get<ToolStripMenuItem>("moveBooksToAnotherDatabaseToolStripMenuItem");
			foreach (var (target, lastName) in new[] { (saved, "Звездина"), (asking, "Greaves") })
			{
				Grid(form, "dgvAuthors").Select(AuthorId(form, lastName));
				form.Fire("authorsDataGridView_Click");
				var books = Grid(form, "dgvAuthorBooks");
				books.Select(Ids(books));
				var item = menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == target.Name);
				if (target == saved)
				{
					// A saved password that is no longer right moves nothing and gives the window back.
					config.dBConnections[1].SavedPassword = Encryptor.GetHash("wrong");
					Dialogs.Answer(Dialogs.Press(DialogResult.OK));
					form.Call("bookMove_Click", item, EventArgs.Empty);
					Assert.True(form.Get<TabControl>("tabControlMain").Enabled);
					Assert.False(form.Get<ToolStripSplitButton>("toolStripSplitButton1").Visible);
					config.dBConnections[1].SavedPassword = Encryptor.GetHash("admin");
					books.Select(Ids(books));
				}
				Dialogs.Answer(Dialogs.Fill<UserAuthForm>(f =>
				{
					f.Get<TextBox>("userNameTextBox").Text = "admin";
					f.Get<TextBox>("passwordTextBox").Text = "admin";
					f.Fire("OkButton_Click");
				}));
				form.Call("bookMove_Click", item, EventArgs.Empty);
				Assert.Empty(Ids(books));
			}
			Assert.Equal(0, form.DB.GetBooksCount(form.Get<Guid?>("_token")));
		});
		// Each target database ends with exactly the one book moved to it.
		foreach (var (target, title) in new[] { (saved, "Огни над рекой"), (asking, "The Lantern Case") })
		{
			using var db = new FB2LibDB.FB2LibDB();
			db.Connect(target, true);
			var token = db.GetUserSession("admin", Encryptor.GetHash("admin"));
			Assert.Equal(title, db.GetBook(token, db.GetBooksIds(token, 0).Single(), GetBookOptions.All).TitleInfo.BookTitle.Text);
		}
	}

	[Fact]
	public void TheSourceViewFindsTextAndComparingTellsIdenticalFromDifferent()
	{
		var props = LibraryWithTwins();
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			var books = Grid(form, "dgvAuthorBooks");
			books.Select(Ids(books)[0]);
			// Shift+S opens the source view, and each search selects the text it finds.
			form.Key("booksDataGridView_KeyDown", Keys.Shift | Keys.S);
			var source = Application.OpenForms.OfType<SourceViewForm>().Single();
			source.Get<TextBox>("searchTextBox").Text = "Рассвет";
			source.Fire("searchButton_Click");
			Assert.Equal("Рассвет", source.Get<RichTextBox>("sourceRichTextBox").SelectedText);
			source.Get<TextBox>("searchTextBox").Text = "Звездина";
			source.Fire("searchButton_Click");
			Assert.Equal("Звездина", source.Get<RichTextBox>("sourceRichTextBox").SelectedText);
			source.Close();

			books.Select(Ids(books));
			Dialogs.Answer(Dialogs.Press(DialogResult.OK));
			// Comparing identical twins shows "Identical". Alt+Shift+C opens the compare form,
			// whose count label ends in 0.
			form.Fire("compareBooksToolStripMenuItem_Click");
			Assert.Equal("Identical", Assert.Single(Dialogs.Messages));
			string differences = null;
			Dialogs.Answer(Dialogs.Fill<BookCompareForm>(f => differences = f.diffCountLabel.Text));
			form.Key("booksDataGridView_KeyDown", Keys.Alt | Keys.Shift | Keys.C);
			Assert.EndsWith(" 0", differences);

			using var db = new FB2LibDB.FB2LibDB();
			db.Connect(props, true);
			var token = db.GetUserSession("admin", Encryptor.GetHash("admin"));
			// A separate connection retitles the second twin, after which Shift+C reports more
			// than 0 differences.
			var book = db.GetBook(token, Ids(books)[1], GetBookOptions.ForEditing);
			book.TitleInfo.BookTitle = new FB2Lib.Elements.TextInfoType(book.TitleInfo, "Другие огни");
			db.UpdateBook(token, ref book);
			db.Disconnect();
			Dialogs.Answer(Dialogs.Fill<BookCompareForm>(f => differences = f.diffCountLabel.Text));
			form.Key("booksDataGridView_KeyDown", Keys.Shift | Keys.C);
			Assert.True(int.Parse(differences.Split(' ').Last()) > 0);
		});
	}

	[Fact]
	public void TheReaderAndWinMergeSetInSettingsOpenAndCompareBooks()
	{
		var props = Library("book_utf8.fb2", "book_1251.fb2");
		string folder = Support.NewFolder();
		// The scripts stand in for the reader and WinMerge: the reader appends the file it gets to
		// read.txt, and winmerge writes its arguments to compared.txt. chmod makes both
		// executable.
		string reader = Path.Combine(folder, "reader.sh");
		File.WriteAllText(reader, "#!/bin/sh\ncat \"$1\" >> \"$(dirname \"$0\")/read.txt\"\n");
		string winMerge = Path.Combine(folder, "winmerge.sh");
		File.WriteAllText(winMerge, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/compared.txt\"\n");
		System.Diagnostics.Process.Start("chmod", $"+x {reader} {winMerge}").WaitForExit();
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			Dialogs.Answer(Dialogs.Fill<SettingsForm>(f =>
			{
				f.Get<TextBox>("textBoxExtReaderPath").Text = reader;
				f.Get<TextBox>("textBoxWinMergePath").Text = winMerge;
				var useWinMerge = f.Get<CheckBox>("checkBoxUseWinMerge");
				// Focus moves as clicks would move it. DoEvents lets the queued focus events run
				// before the dialog returns.
				useWinMerge.Focus();
				useWinMerge.Checked = true;
				f.Get<Button>("OkButton").Focus();
				Application.DoEvents();
			}));
			form.Fire("settingsToolStripMenuItem_Click");
			var books = Grid(form, "dgvAuthorBooks");
			int id = Ids(books)[0];
			books.Select(id);
			// A double click and Return each open the book, so read.txt must hold two FictionBook
			// documents.
			form.Fire("booksDataGridView_DoubleClick");
			form.Key("booksDataGridView_KeyDown", Keys.Return);
			form.Call("CompareBooks", false, id, form.DB.GetBooksIds(form.Get<Guid?>("_token"), 0).Single(i => i != id));
		});
		string read = File.ReadAllText(Path.Combine(folder, "read.txt"));
		Assert.Equal(2, read.Split(["<FictionBook"], StringSplitOptions.None).Length - 1);
		Assert.Contains("Огни над рекой", read);
		Assert.Contains("/e /maximize /m Full /u", File.ReadAllText(Path.Combine(folder, "compared.txt")));
	}

	[Fact]
	public void WithNoReaderSetXdgOpenGetsTheBook()
	{
		var props = Library("book_utf8.fb2");
		string folder = Support.NewFolder();
		// An xdg-open script put first on PATH records the path and content it receives. The
		// finally restores PATH for the tests that follow.
		File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"$(dirname \"$0\")/opened.txt\"\ncat \"$1\" >> \"$(dirname \"$0\")/opened.txt\"\n");
		System.Diagnostics.Process.Start("chmod", $"+x {folder}/xdg-open").WaitForExit();
		string path = Environment.GetEnvironmentVariable("PATH");
		Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
		try
		{
			Ui.Run(() =>
			{
				var form = StartAt(props, "Звездина");
				var books = Grid(form, "dgvAuthorBooks");
				books.Select(Ids(books)[0]);
				form.Fire("booksDataGridView_DoubleClick");
				form.Key("booksDataGridView_KeyDown", Keys.Return);
				Assert.True(form.Visible);
			});
		}
		finally
		{
			Environment.SetEnvironmentVariable("PATH", path);
		}
		string opened = File.ReadAllText(Path.Combine(folder, "opened.txt"));
		// Two openings again, each of a temporary .fb2 file, and the main window stays visible.
		Assert.Equal(2, opened.Split(["<FictionBook"], StringSplitOptions.None).Length - 1);
		Assert.Contains(Path.GetTempPath(), opened);
		Assert.Contains(".fb2", opened);
	}

	[Fact]
	public void ReadLaterAndAuthorMarksToggleInTheGrids()
	{
		var props = Library("book_utf8.fb2");
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			var books = Grid(form, "dgvAuthorBooks");
			books.Select(Ids(books)[0]);
			form.Fire("readLaterToolStripMenuItem_Click");
			// Cells[1] is the read-later box. The author mark shows in its own column and stays
			// set after a reload.
			Assert.Equal(true, books.Rows[0].Cells[1].Value);
			form.Fire("markAuthorToolStripMenuItem_Click");
			Assert.Equal(true, Grid(form, "dgvAuthors").Rows[0].Cells["dgvAuthorsColMarked"].Value);
			form.Fire("ReloadAuthorsButton_Click");
			Assert.Equal(true, form.DB.tbAuthors.Rows[0]["marked"]);
			form.Fire("authorsDataGridView_Click");
			Assert.Equal(true, books.Rows[0].Cells[1].Value);
			books.Select(Ids(books)[0]);
			// The same commands again clear both marks.
			form.Fire("readLaterToolStripMenuItem_Click");
			form.Fire("markAuthorToolStripMenuItem_Click");
			form.Fire("ReloadAuthorsButton_Click");
			form.Fire("authorsDataGridView_Click");
			Assert.Equal(false, books.Rows[0].Cells[1].Value);
			Assert.Equal(false, form.DB.tbAuthors.Rows[0]["marked"]);
		});
	}

	[Fact]
	public void BooksAreFoundByTitleWithTheButtonAndEnter()
	{
		var props = Library("book_utf8.fb2", "book_sequence.fb2", "book_1251.fb2");
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			var books = Grid(form, "dgvAuthorBooks");
			// Both the search button and Return in the text box run the title search. Cells[2]
			// holds the title.
			form.Get<TextBox>("bookSearchTextBox").Text = "Lantern";
			form.Fire("bookSearchButton_Click");
			Assert.Equal("The Lantern Case", Assert.Single(books.Rows.Cast<DataGridViewRow>()).Cells[2].Value);
			form.Get<TextBox>("bookSearchTextBox").Text = "мельница";
			form.Call("bookSearchTextBox_KeyDown", form, new KeyEventArgs(Keys.Return));
			Assert.Equal("Старая мельница", Assert.Single(books.Rows.Cast<DataGridViewRow>()).Cells[2].Value);
		});
	}

	[Fact]
	public void DuplicatesAreSelectedByTitleAndSizeOrHashAndSizesRecomputed()
	{
		var props = LibraryWithTwins();
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			var books = Grid(form, "dgvAuthorBooks");
			int[] ids = Ids(books).OrderBy(i => i).ToArray();
			var token = form.Get<Guid?>("_token");
			// LibraryWithTwins cleared the hashes, so both twins get theirs back here.
			form.DB.UpdateHash(token, ids[0], form.DB.GetBook(token, ids[0], GetBookOptions.All).Hash);
			form.DB.UpdateHash(token, ids[1], form.DB.GetBook(token, ids[1], GetBookOptions.All).Hash);
			// Shift+G selects duplicates by title and size, and Shift+H selects by hash. Of the
			// two matching twins, only the later id is selected.
			form.Key("booksDataGridView_KeyDown", Keys.Shift | Keys.G);
			Assert.Single(books.SelectedRows.Cast<DataGridViewRow>());
			books.Select(ids);
			form.Key("booksDataGridView_KeyDown", Keys.Shift | Keys.H);
			Assert.Equal([ids[1]], books.SelectedRows.Cast<DataGridViewRow>().Select(r => (int)r.Cells[0].Value));

			// After a false size of 1 and cleared hashes, Shift+Z recomputes both for the selected
			// books. Both then show the file's real size and are found by its hash.
			form.DB.UpdateBookSize(token, ids[0], 1);
			form.DB.ClearHashes(token);
			form.Fire("authorsDataGridView_Click");
			books.Select(ids);
			form.Key("booksDataGridView_KeyDown", Keys.Shift | Keys.Z);
			Assert.Equal(Support.Read("book_utf8.fb2").Size, books.Rows.Cast<DataGridViewRow>().Select(r => (int)r.Cells[4].Value).Distinct().Single());
			Assert.DoesNotContain(ids[0], form.DB.GetBooksWithoutHash(token));
			Assert.Equal(ids, form.DB.GetBooksByHash(token, Support.Read("book_utf8.fb2").Hash).OrderBy(i => i));
		});
	}

	[Fact]
	public void CtrlCCopiesCtrlASelectsAndTheStopButtonEndsALongDelete()
	{
		var props = LibraryWithTwins();
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			var books = Grid(form, "dgvAuthorBooks");
			books.Select(Ids(books)[0]);
			// Ctrl+C copies the title, or for an author the "Last, First Middle" text. Ctrl+A
			// selects both books.
			form.Key("booksDataGridView_KeyDown", Keys.Control | Keys.C);
			Assert.Equal("Огни над рекой", Clipboard.GetText());
			form.Key("authorsDataGridView_KeyDown", Keys.Control | Keys.C);
			Assert.Equal("Звездина, Анна Сергеевна", Clipboard.GetText());
			form.Key("booksDataGridView_KeyDown", Keys.Control | Keys.A);
			Assert.Equal(2, books.SelectedRows.Count);

			void StopWhenShown()
			{
				// The WinForms timer ticks on the UI thread. It waits until the progress button
				// appears and then clicks it to stop the delete.
				var stop = new System.Windows.Forms.Timer { Interval = 10 };
				stop.Tick += (s, e) =>
				{
					if (form.Get<ToolStripSplitButton>("toolStripSplitButton1").Visible)
					{
						stop.Stop();
						form.Fire("toolStripSplitButton1_ButtonClick");
					}
				};
				stop.Start();
			}
			Dialogs.Answer(Dialogs.Press(DialogResult.OK));
			StopWhenShown();
			form.Key("booksDataGridView_KeyDown", Keys.Delete);
			// Stopping partway leaves one of the two books, and later one of the two authors.
			Assert.Single(Ids(books));

			var authors = Grid(form, "dgvAuthors");
			authors.SelectAll();
			Dialogs.Answer(Dialogs.Press(DialogResult.Yes));
			StopWhenShown();
			form.Key("authorsDataGridView_KeyDown", Keys.Delete);
			Assert.Equal(1, authors.Rows.Count);
		});
	}

	[Fact]
	public void TheGenresTabListsBooksAndActsOnThem()
	{
		var props = LibraryWithTwins();
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			var genres = Grid(form, "dgvGenres");
			var genreBooks = Grid(form, "dgvGenreBooks");
			// Both twins are sf, so the genre lists 2 books, and clicking one shows its title in
			// the genres book pane.
			genres.Select((int)form.DB.tbGenres.Select("genre='sf'")[0]["id"]);
			form.Fire("dgvGenresClick");
			Assert.Equal(2, genreBooks.Rows.Count);
			genreBooks.Select(Ids(genreBooks)[0]);
			form.Fire("dgvGenresBooksClick");
			Assert.Equal("Огни над рекой", form.Get<BookPane>("genresBookPane").Get<Label>("titleLabel").Text);

			// The edit is saved through the book edit form, and the source view then shows the new
			// title.
			Dialogs.Answer(Dialogs.Fill<BookEditForm>(f =>
			{
				f.titleTextBox.Text = "Огни над полем";
				f.okButton.PerformClick();
			}));
			form.Fire("GBDGVEditBookDataToolStripMenuItem_Click");
			form.Fire("viewBookSourceToolStripMenuItem1_Click");
			Assert.Contains("Огни над полем", Application.OpenForms.OfType<SourceViewForm>().Single().Get<RichTextBox>("sourceRichTextBox").Text);

			genreBooks.Select(Ids(genreBooks));
			string differences = null;
			// The twins now differ, so the compare form reports more than 0 differences.
			Dialogs.Answer(Dialogs.Fill<BookCompareForm>(f => differences = f.diffCountLabel.Text));
			form.Fire("GBDGVComparetoolStripMenuItem_Click");
			Assert.True(int.Parse(differences.Split(' ').Last()) > 0);

			genreBooks.Select(Ids(genreBooks)[0]);
			Dialogs.Answer(Dialogs.Press(DialogResult.OK));
			// Del with OK removes the selected book from the genre list.
			form.Key("dgvGenreBooks_KeyDown", Keys.Delete);
			Assert.Single(genreBooks.Rows.Cast<DataGridViewRow>());
		});
	}
}
