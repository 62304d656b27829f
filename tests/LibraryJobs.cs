/*
 * Tests the library database layer against a real database for each driver. Every test instance
 * gets a new database from Support.NewDatabase, connects to it, opens an admin session and fills
 * the in-memory tables. It then drives book, author, genre, sequence, user, mark, hash, cache and
 * settings operations, checking both return values and the DataTables the layer keeps. The
 * abstract base holds the shared facts. SQLiteLibraryJobs and PostgresLibraryJobs only pass the
 * driver name and add connection checks for their driver. xUnit builds a new instance per fact, so
 * each fact starts from an empty library, and Dispose releases the connection afterwards.
 */
using System.Data;
using System.Linq;
using FB2Lib;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;
using FB2LibDB;
using FB2LibDB.Encryption;
using Xunit;

namespace NowhereLib.Tests;

/// <summary>
/// The library jobs of FB2LibDB, run once per plug-in on a new database each.
/// </summary>
public abstract class LibraryJobs : IDisposable
{
	/// <summary>
	/// Kept so that Add can hand the same connection properties to BeginInsert, and so that the
	/// driver tests can copy or compare them.
	/// </summary>
	protected readonly DBConnectionProperties Props;
	protected readonly FB2LibDB.FB2LibDB DB = new();
	/// <summary>
	/// Nullable because GetUserSession returns null for a wrong password or unknown user. Every
	/// call below passes this admin session.
	/// </summary>
	protected readonly Guid? Token;

	/// <summary>
	/// The order matters: the session needs an open connection, and FillTables needs the session.
	/// </summary>
	protected LibraryJobs(string driver)
	{
		Props = Support.NewDatabase(driver);
		DB.Connect(Props, true);
		Token = DB.GetUserSession("admin", Encryptor.GetHash("admin"));
		// Loads the tables up front so that helpers such as Genre find the whole genre list even
		// before any book is added.
		DB.FillTables(Token);
	}

	public void Dispose()
	{
		DB.Dispose();
	}

	/// <summary>
	/// Adds the books inside one bulk insert, as the import does.
	/// </summary>
	protected int[] Add(params string[] names)
	{
		// The finally ensures EndInsert runs even when AddBook throws, as it does for a duplicate,
		// so a later Add can begin a new insert. ToArray forces the lazy Select inside the try;
		// without it the books would be added after EndInsert.
		DB.BeginInsert(Props, true);
		try
		{
			return names.Select(name => DB.AddBook(Token, Support.Read(name))).ToArray();
		}
		finally
		{
			DB.EndInsert();
		}
	}

	/// <summary>
	/// The author column holds "Last, First Middle", so this matches a prefix of the last name.
	/// Single throws on no match or on several matches, so the sample books' last names must differ
	/// in their prefixes.
	/// </summary>
	protected DataRow Author(string lastName) => DB.tbAuthors.AsEnumerable().Single(r => ((string)r["author"]).StartsWith(lastName));
	protected DataRow Genre(string code) => DB.tbGenres.AsEnumerable().Single(r => (string)r["genre"] == code);

	[Fact]
	public void AddBookKeepsTheWholeTextAndRefusesItTwice()
	{
		foreach (var name in new[] { "book_utf8.fb2", "book_1251.fb2", "book_sequence.fb2" })
		{
			// Serialises the file before it is stored and compares that with the stored copy after
			// the round trip. Adding the same file again must fail with the exact duplicate
			// message. The final count of 3 shows the failed adds left no rows.
			string original = Support.Read(name).ToXML(true, true).ToString();
			int id = Add(name)[0];
			FB2File stored = DB.GetBook(Token, id, GetBookOptions.All);
			Assert.Equal(original, stored.ToXML(true, true).ToString());
			Assert.Equal(Support.Read(name).Hash, stored.Hash);
			var error = Assert.ThrowsAny<Exception>(() => Add(name));
			Assert.Equal("Duplicate book.", error.Message);
		}
		Assert.Equal(3, DB.GetBooksCount(Token));
	}

	[Fact]
	public void AuthorsAndGenresCarryTheirBookCounts()
	{
		// FillTables is called again so that bookCount reflects the new books. The detective genre
		// exists with a count of 0, and more than 100 genre rows shows the full genre list is
		// loaded, not only genres in use.
		Add("book_utf8.fb2", "book_1251.fb2");
		DB.FillTables(Token);
		Assert.Equal(1, Author("Звездина")["bookCount"]);
		Assert.Equal("Звездина, Анна Сергеевна", Author("Звездина")["author"]);
		Assert.Equal(1, Genre("sf")["bookCount"]);
		Assert.Equal(0, Genre("detective")["bookCount"]);
		Assert.True(DB.tbGenres.Rows.Count > 100);
	}

	[Fact]
	public void AuthorBooksAndGenreBooksListTheirBooks()
	{
		int[] ids = Add("book_utf8.fb2", "book_sequence.fb2");
		// GetAuthorBooks fills tbAuthorBooks. The only book by this author is ids[1], the sequence
		// book. GetGenreBooks fills its own table, tbGenreBooks.
		DB.GetAuthorBooks(Token, (int)Author("Greaves")["id"]);
		var row = Assert.Single(DB.tbAuthorBooks.Rows.Cast<DataRow>());
		Assert.Equal(ids[1], row["id"]);
		Assert.Equal("The Lantern Case", row["bookTitle"]);
		Assert.Equal(false, row["read_later"]);
		Assert.Equal("en", row["lang"]);
		DB.GetGenreBooks(Token, (int)Genre("sf")["id"]);
		Assert.Equal(ids[0], Assert.Single(DB.tbGenreBooks.Rows.Cast<DataRow>())["id"]);
	}

	[Fact]
	public void SearchFindsBooksByTitleAndById()
	{
		int[] ids = Add("book_utf8.fb2", "book_sequence.fb2");
		// Title search writes its hits into tbAuthorBooks, the same table the author view uses.
		// SearchBooksById then replaces that content with the single matching book, and its genres
		// column is filled in.
		DB.SearchBooksByTitle(Token, "Lantern");
		Assert.Equal(ids[1], Assert.Single(DB.tbAuthorBooks.Rows.Cast<DataRow>())["id"]);
		DB.SearchBooksById(Token, ids[0]);
		var row = Assert.Single(DB.tbAuthorBooks.Rows.Cast<DataRow>());
		Assert.Equal("Огни над рекой", row["bookTitle"]);
		Assert.NotEqual("", row["genres"]);
	}

	[Fact]
	public void BookSequencesComeBackAsATree()
	{
		int id = Add("book_sequence.fb2")[0];
		// ForEditing brings the sequences back as a tree: one sequence with number 2 and one
		// nested subsection. After FillTables, the child row's ParentId in tbSequences equals the
		// parent's Id.
		var sequence = Assert.Single(DB.GetBook(Token, id, GetBookOptions.ForEditing).TitleInfo.Sequences);
		Assert.Equal("Inspector Hale", sequence.Name);
		Assert.Equal(2, sequence.Number);
		Assert.Equal("Harbour Stories", Assert.Single(sequence.SubSections).Name);
		DB.FillTables(Token);
		var child = DB.tbSequences.AsEnumerable().Single(r => (string)r["Sequence"] == "Harbour Stories");
		Assert.Equal(sequence.Id, child["ParentId"]);
	}

	[Fact]
	public void UpdateBookWritesTitleAuthorsGenresAndSequences()
	{
		int[] ids = Add("book_utf8.fb2", "book_sequence.fb2");
		FB2File book = DB.GetBook(Token, ids[0], GetBookOptions.ForEditing);
		// UpdateBook applies change lists rather than whole lists. BookAuthorsAdded takes author
		// ids, GenresRemoved takes genre objects already on the book, and SequencesAdded takes
		// sequence ids read from tbSequences. The book is passed by ref.
		book.TitleInfo.BookTitle = new TextInfoType(book.TitleInfo, "Новое название");
		int newAuthor = DB.AddAuthor(Token, new AuthorType { FirstName = new TextFieldType("Иван"), LastName = new TextFieldType("Новиков") });
		book.TitleInfo.BookAuthorsAdded = [newAuthor];
		book.TitleInfo.GenresRemoved = [book.TitleInfo.Genres[0]];
		book.TitleInfo.GenresAdded = [new TitleGenreType("detective", "", 100)];
		DB.FillTables(Token);
		int sequenceId = (int)DB.tbSequences.Rows[0]["SequenceId"];
		book.TitleInfo.SequencesAdded = [new SequenceType { Id = sequenceId, Number = 5 }];
		book.DocumentInfo.DocumentVersion = null;
		DB.UpdateBook(Token, ref book);

		FB2File stored = DB.GetBook(Token, ids[0], GetBookOptions.ForEditing);
		Assert.Equal("Новое название", stored.TitleInfo.BookTitle.Text);
		// Two authors are the original plus the new one. A single genre means the removed genre
		// was the only one and detective replaced it.
		Assert.Equal(2, stored.TitleInfo.BookAuthors.Count);
		Assert.Equal("detective", Assert.Single(stored.TitleInfo.Genres).Genre);
		Assert.Equal(5, Assert.Single(stored.TitleInfo.Sequences).Number);
		Assert.Null(stored.DocumentInfo.DocumentVersion);
		// The tables were last filled before the update, so this count of 1 requires UpdateBook
		// itself to update the new author's row in tbAuthors.
		Assert.Equal(1, Author("Новиков")["bookCount"]);
	}

	[Fact]
	public void AGenreOutsideTheListComesBackWithItsBook()
	{
		FB2File book = Support.Read("book_utf8.fb2");
		// A genre code that is not in the genre list is still stored with the book. The result is
		// ordered because the order genres come back in is not relied on.
		book.TitleInfo.Genres.Add(new TitleGenreType("sf_unlisted", "", 100));
		DB.BeginInsert(Props, true);
		int id = DB.AddBook(Token, book);
		DB.EndInsert();
		Assert.Equal(["sf", "sf_unlisted"], DB.GetBook(Token, id, GetBookOptions.All).TitleInfo.Genres.Select(g => g.Genre).OrderBy(g => g));
	}

	[Fact]
	public void UpdateAuthorChangesNamesInTheAuthorList()
	{
		Add("book_utf8.fb2");
		int id = (int)Author("Звездина")["id"];
		// After UpdateAuthor, the author column is rebuilt from the new last name, so the row is
		// found under that name without a FillTables call.
		AuthorType author = DB.GetAuthor(Token, id, true);
		author.LastName = new TextFieldType("Светлова");
		author.Info = new TextFieldType("Пишет о станциях.");
		DB.UpdateAuthor(Token, author);
		Assert.Equal("Светлова, Анна Сергеевна", Author("Светлова")["author"]);
		Assert.Equal("Пишет о станциях.", DB.GetAuthor(Token, id, true).Info.Text);
	}

	[Fact]
	public void ChangeAuthorMovesTheBooksAndDropsTheOldAuthor()
	{
		Add("book_utf8.fb2", "book_1251.fb2");
		DB.FillTables(Token);
		int oldId = (int)Author("Звездина")["id"];
		int newId = (int)Author("Лесной")["id"];
		// A return of 0 means no clash: both books move to the target author and the old author
		// disappears, both from the in-memory table and after a reload.
		Assert.Equal(0, DB.ChangeAuthor(Token, [oldId], newId));
		Assert.Equal(2, Author("Лесной")["bookCount"]);
		Assert.Empty(DB.tbAuthors.Select("id=" + oldId));
		DB.FillTables(Token);
		Assert.Empty(DB.tbAuthors.Select("id=" + oldId));
	}

	[Fact]
	public void ChangeAuthorReportsTheClashingBook()
	{
		int id = Add("book_utf8.fb2")[0];
		DB.FillTables(Token);
		int oldId = (int)Author("Звездина")["id"];
		int other = DB.AddAuthor(Token, new AuthorType { LastName = new TextFieldType("Соавторов") });
		FB2File book = DB.GetBook(Token, id, GetBookOptions.ForEditing);
		book.TitleInfo.BookAuthorsAdded = [other];
		DB.UpdateBook(Token, ref book);
		// When a book already has both the old and the target author, ChangeAuthor returns that
		// book's id and leaves the old author in place.
		Assert.Equal(id, DB.ChangeAuthor(Token, [oldId], other));
		Assert.Single(DB.tbAuthors.Select("id=" + oldId));
	}

	[Fact]
	public void DeleteBookAndAuthorTakeTheirLinksAlong()
	{
		int[] ids = Add("book_utf8.fb2", "book_1251.fb2");
		DB.FillTables(Token);
		// A read-later mark is set first so that deleting the book has to remove that link too.
		// The counts drop to 0, and the deleted id no longer shows up among hash duplicates.
		DB.AddBookToReadLater(Token, ids[0]);
		DB.DeleteBook(Token, ids[0]);
		Assert.Equal(0, Author("Звездина")["bookCount"]);
		Assert.Equal(0, Genre("sf")["bookCount"]);
		Assert.Equal(1, DB.GetBooksCount(Token));
		Assert.Empty(DB.GetDuplicatesByHash(Token, [ids[0]]));

		int authorId = (int)Author("Лесной")["id"];
		// DeleteAuthor also removes the author's mark and the author's remaining book, which
		// leaves the library empty and every genre count at 0.
		DB.AddAuthorMark(Token, authorId);
		DB.DeleteAuthor(Token, authorId);
		Assert.Equal(0, DB.GetBooksCount(Token));
		DB.FillTables(Token);
		Assert.Empty(DB.tbAuthors.Select("id=" + authorId));
		Assert.Equal(0, DB.tbGenres.AsEnumerable().Sum(r => (int)r["bookCount"]));
	}

	[Fact]
	public void UsersAreAddedUpdatedAndDeletedOnlyByAnAdmin()
	{
		// Rights are passed as a short built from UserRights flags. UpdateUser replaces the
		// password, so the old one no longer opens a session.
		DB.AddUser(Token, "reader", Encryptor.GetHash("secret"), (short)UserRights.Read);
		int readerId = (int)DB.tbUsers.Select("username='reader'")[0]["id"];
		DB.UpdateUser(Token, readerId, "reader", Encryptor.GetHash("other"), (short)(UserRights.Read | UserRights.Write));
		Assert.Null(DB.GetUserSession("reader", Encryptor.GetHash("secret")));
		Guid? readerToken = DB.GetUserSession("reader", Encryptor.GetHash("other"));
		Assert.NotNull(readerToken);
		Assert.True(DB.ValidateSessionToken(readerToken.Value));
		Assert.Equal(0, DB.GetBooksCount(readerToken));
		// Read plus Write is not enough for adding users or clearing hashes; both calls must throw
		// for this non-admin session.
		Assert.ThrowsAny<Exception>(() => DB.AddUser(readerToken, "x", Encryptor.GetHash("x"), 1));
		Assert.ThrowsAny<Exception>(() => DB.ClearHashes(readerToken));
		DB.DeleteUser(Token, readerId);
		// Only the admin row is left, and the deleted user can no longer log in.
		Assert.Single(DB.tbUsers.Rows.Cast<DataRow>());
		Assert.Null(DB.GetUserSession("reader", Encryptor.GetHash("other")));
	}

	[Fact]
	public void ReadLaterAndAuthorMarksToggle()
	{
		int id = Add("book_utf8.fb2")[0];
		int authorId = (int)Author("Звездина")["id"];
		// Both marks show at once in tbAuthorBooks and tbAuthors, and the author mark survives a
		// reload. Removing them is checked the same two ways.
		DB.AddBookToReadLater(Token, id);
		DB.AddAuthorMark(Token, authorId);
		DB.GetAuthorBooks(Token, authorId);
		Assert.Equal(true, DB.tbAuthorBooks.Rows[0]["read_later"]);
		Assert.Equal(true, Author("Звездина")["marked"]);
		DB.FillTables(Token);
		Assert.Equal(true, Author("Звездина")["marked"]);
		DB.RemoveBookFromReadLater(Token, id);
		DB.RemoveAuthorMark(Token, authorId);
		DB.GetAuthorBooks(Token, authorId);
		Assert.Equal(false, DB.tbAuthorBooks.Rows[0]["read_later"]);
		DB.FillTables(Token);
		Assert.Equal(false, Author("Звездина")["marked"]);
	}

	[Fact]
	public void HashesFindAndDeleteDuplicates()
	{
		int first = Add("book_utf8.fb2")[0];
		byte[] hash = Support.Read("book_utf8.fb2").Hash;
		// Finds the stored book by its hash. ClearHashes then makes it a book without a hash, and
		// that is why the second copy is accepted instead of being refused as a duplicate.
		Assert.Equal([first], DB.GetBooksByHash(Token, hash));
		Assert.Empty(DB.GetBooksWithoutHash(Token));
		DB.ClearHashes(Token);
		Assert.Equal([first], DB.GetBooksWithoutHash(Token));
		int second = Add("book_utf8.fb2")[0];
		// Restoring the first book's hash makes both copies match. GetDuplicatesByHash returns
		// only the later id, deleting it reports 1, and the first copy stays.
		DB.UpdateHash(Token, first, DB.GetBook(Token, first, GetBookOptions.All).Hash);
		Assert.Equal([first, second], DB.GetBooksByHash(Token, hash).OrderBy(i => i));
		Assert.Equal([second], DB.GetDuplicatesByHash(Token, [first, second]));
		Assert.Equal(1, DB.DeleteDuplicatesByHash(Token, [first, second]));
		Assert.Equal([first], DB.GetBooksIds(Token, 0));
	}

	[Fact]
	public void BooksWithNoHashAreNoDuplicates()
	{
		int[] ids = Add("book_utf8.fb2", "book_1251.fb2", "book_sequence.fb2");
		// With one hash set to null and then all of them cleared, no book counts as a duplicate,
		// whether ids are given or not.
		DB.UpdateHash(Token, ids[2], null);
		Assert.Equal([ids[2]], DB.GetBooksWithoutHash(Token));
		DB.ClearHashes(Token);
		Assert.Empty(DB.GetDuplicatesByHash(Token, ids));
		Assert.Equal(0, DB.DeleteDuplicatesByHash(Token, ids));
		Assert.Equal(0, DB.DeleteDuplicatesByHash(Token));
		Assert.Equal(3, DB.GetBooksCount(Token));
	}

	[Fact]
	public void TestConnectionGoesToTheDriverItIsGiven()
	{
		// Tests a connection to the other driver's new database; the open connection still answers
		// afterwards.
		var other = Support.NewDatabase(Props.DriverName == "SQLite" ? "Postgresql" : "SQLite");
		DB.TestConnection(other);
		Assert.Equal(0, DB.GetBooksCount(Token));
	}

	[Fact]
	public void CountsIdsAndSizeDescribeTheLibrary()
	{
		int[] ids = Add("book_utf8.fb2", "book_1251.fb2", "book_sequence.fb2");
		Assert.Equal(3, DB.GetBooksCount(Token));
		Assert.Equal(3, DB.GetAuthorsCount(Token));
		// GetBooksIds with 0 returns all 3 ids, while 2 returns 2 ids. GetDBSize starts with a
		// number and then a space.
		Assert.Equal(ids, DB.GetBooksIds(Token, 0).OrderBy(i => i));
		Assert.Equal(2, DB.GetBooksIds(Token, 2).Length);
		Assert.Equal(3, DB.GetAuthorsIds(Token, 0).Length);
		Assert.True(long.Parse(DB.GetDBSize(Token).Split(' ')[0]) > 0);
	}

	[Fact]
	public void SettingsAreKeptBetweenConnections()
	{
		// The setting is written by Disconnect and read back by a new instance once it has filled
		// its tables.
		DB.DataBaseSettings.LastSelectedAuthor = "42";
		DB.Disconnect();
		using var again = new FB2LibDB.FB2LibDB();
		again.Connect(Props, true);
		again.FillTables(again.GetUserSession("admin", Encryptor.GetHash("admin")));
		Assert.Equal("42", again.DataBaseSettings.LastSelectedAuthor);
	}

	[Fact]
	public void TheCacheServesAndForgetsAuthorsAndBooks()
	{
		int id = Add("book_utf8.fb2")[0];
		// With the cache on, a second GetAuthor returns the same object. UpdateAuthor drops the
		// cached copy, so the next call builds a new object that carries the new nickname.
		DB.UseCache = true;
		int authorId = (int)Author("Звездина")["id"];
		AuthorType author = DB.GetAuthor(Token, authorId, true);
		Assert.Same(author, DB.GetAuthor(Token, authorId, true));
		author = DB.GetAuthor(Token, authorId, true);
		author.NickName = new TextFieldType("Звезда");
		DB.UpdateAuthor(Token, author);
		Assert.NotSame(author, DB.GetAuthor(Token, authorId, true));
		Assert.Equal("Звезда", DB.GetAuthor(Token, authorId, true).NickName.Text);
		// Previews are cached too, and deleting the cached book still removes it from the library.
		Assert.Same(DB.GetBook(Token, id, GetBookOptions.ForPreview), DB.GetBook(Token, id, GetBookOptions.ForPreview));
		DB.DeleteBook(Token, id);
		Assert.Equal(0, DB.GetBooksCount(Token));
	}

	[Fact]
	public void AWrongPasswordOpensNoSession()
	{
		// A wrong password and an unknown user both give no session, and a null session makes
		// calls throw.
		Assert.Null(DB.GetUserSession("admin", Encryptor.GetHash("wrong")));
		Assert.Null(DB.GetUserSession("nobody", Encryptor.GetHash("admin")));
		Assert.ThrowsAny<Exception>(() => DB.GetBooksCount(null));
	}
}

/// <summary>
/// Tests for SQLite, where the database is a file.
/// </summary>
public class SQLiteLibraryJobs() : LibraryJobs("SQLite")
{
	[Fact]
	public void ConnectReportsAMissingFileAndAFileThatIsNoDatabase()
	{
		using var db = new FB2LibDB.FB2LibDB();
		var props = Support.NewSQLite();
		// NewSQLite gives a path with no file yet. Writing text there turns the next failure into
		// NotADbFileException, and an unknown driver name gives MissingPluginException.
		Assert.Throws<FB2LibDB.Exceptions.DbFileNotFoundException>(() => db.Connect(props, true));
		File.WriteAllText(props.FilePath, "not a database at all");
		Assert.Throws<FB2LibDB.Exceptions.NotADbFileException>(() => db.Connect(props, true));
		props.DriverName = "NoSuchDriver";
		Assert.Throws<FB2LibDB.Exceptions.MissingPluginException>(() => db.Connect(props, true));
	}
}

/// <summary>
/// Tests for PostgreSQL, where the database needs a login.
/// </summary>
public class PostgresLibraryJobs() : LibraryJobs("Postgresql")
{
	[Fact]
	public void TestConnectionRefusesAWrongPassword()
	{
		using var db = new FB2LibDB.FB2LibDB();
		db.TestConnection(Props);
		// Copy keeps the wrong password away from Props, which the test instance still uses.
		// BeginInsert with bad credentials throws ConnectionErrorException.
		var wrong = Props.Copy();
		wrong.Password = "wrong";
		Assert.ThrowsAny<Exception>(() => new FB2LibDB.FB2LibDB().TestConnection(wrong));
		Assert.Throws<FB2LibDB.Exceptions.ConnectionErrorException>(() => new FB2LibDB.FB2LibDB().BeginInsert(wrong, false));
	}

}
