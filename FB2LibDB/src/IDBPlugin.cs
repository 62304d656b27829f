using System.Data;
using FB2Lib;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;

namespace FB2LibDB
{
	/// <summary>
	/// Values are distinct bits, so rights can be OR-ed, e.g. Write | Admin is 6; AddUser and
	/// UpdateUser take them as short.
	/// </summary>
	public enum UserRights
	{
		Read = 1,
		Write = 2,
		Admin = 4
	}

	/// <summary>
	/// Interface for database plugins 
	/// </summary>
	public interface IDBPlugin
	{
		void Connect(DBConnectionProperties props);
		void Disconnect();
		/// <summary>
		/// Tests the connection to the database 
		/// </summary>
		/// <param name="props">new connection properties</param>
		void TestConnection(DBConnectionProperties props);
		void CreateDB(DBConnectionProperties props);

		/// <summary>
		/// Bulk inserts are bracketed by BeginInsert and EndInsert; EndInsertTransaction commits
		/// when its flag is true and otherwise does not.
		/// </summary>
		void BeginInsert(DBConnectionProperties DBProps);
		void EndInsert();
		void BeginInsertTransaction();
		void EndInsertTransaction(bool commit);

		/// <summary>
		/// Adds author and returns a new author Id.
		/// If the author with the same first name, middle name, last name and nickname already exists, 
		/// no new author is added, and the existing author Id is returned.
		/// </summary>
		/// <returns>new author Id</returns>
		int AddAuthor(AuthorType author);
		/// <summary>
		/// Saves the srctitleinfo author primary details and returns new author Id.  
		/// If the author with the same first name, middle name and last name already exists, 
		/// no new author is added, the primary details are updated, and the existing author Id is returned.
		/// </summary>
		int AddSrctitleinfoAuthor(AuthorType author);
		/// <summary>
		/// Adds book and return its Id.
		/// Author, genres and sequences added as well.
		/// </summary>
		int AddBookData(ref FB2File book);

		/// <summary>
		/// Adds documentinfo author and returns its id. 
		/// If exists adds only info.
		/// </summary>
		int AddDocumentinfoAuthor(AuthorType docAuthor);

		/// <summary>
		/// Adds Author-book connection
		/// </summary>
		void AddBookAuthor(int bookId, int authorId, string tableName);

		/// <summary>
		/// Adds translator and returns its id. 
		/// If exists adds only info.
		/// </summary>
		int AddTranslator(AuthorType translator);

		/// <summary>
		/// Adds translator-book connection
		/// </summary>
		void AddBookTranslator(int bookId, int translatorId, string tableName);

		/// <summary>
		/// Returns a list rather than one id; parentId is nullable for a sequence with no parent.
		/// </summary>
		List<SequenceData> AddSequence(SequenceType sequence, int? parentId, string tableName);
		void AddBookCover(int bookId, string coverId, string tableName);
		void AddDocumentinfoSrcUrl(int bookId, string srcUrl);
		void AddGenre(string genreId, string lang, string name);
		/// <summary>
		/// Adds genre-book connection
		/// </summary>
		void AddBookGenre(int bookId, TitleGenreType genre, string tableName);
		int AddDocumentinfoPublisher(AuthorType publisher);
		void AddBookDocumentinfoPublisher(int bookId, int publisherId);
		void AddBookSequence(int bookId, int sequenceId, int? sequenceNumber, string tableName);
		void AddCustomInfo(int newBookId, string info, string infoType);
		void AddBinary(int newBookId, BinaryItem item);
		void AddUser(string userName, string passwordHash, short rights);
		void AddBookToReadLater(int bookId);
		void AddAuthorMark(int authorId);
		void AddUserSession(int userId, Guid token, DateTime dateIssued);


		void GetAuthors();
		/// <summary>
		/// Gets author's books
		/// </summary>
		/// <param name="authorId">Id of the author</param>
		/// <param name="userId">Id of the user for marks and read later flags</param>
		void GetAuthorBooks(int authorId, int userId);
		AuthorType GetAuthor(int id, bool GetExtraData);
		/// <summary>
		/// Fills the caller's DataRow instead of returning an author.
		/// </summary>
		void GetAuthor(int authorId,  ref DataRow tbAuthorsRow);
		/// <summary>
		/// options picks which parts are loaded; NWMemoryCache caches the result by id alone,
		/// whatever options were used.
		/// </summary>
		FB2File GetBook(int id, GetBookOptions options);
		int[] GetAuthorsIdByBookId(int bookId);
		void GetGenres();
		void GetGenreBooks(int genreId);
		int[] GetGenresIdsByBookId(int bookId);
		void GetBookSequences(int bookId, DataTable tbSequences, string bookTableName, string sourceTableName);
		void GetSequences();
		List<int> GetAuthorBooksIds(int authorId);

		void GetSettings(DBSettings dbSettings);
		long GetBooksCount();
		long GetAuthorsCount();
		string GetDBSize();
		int[] GetBooksIds(int count);
		int[] GetAuthorsIds(int count);
		void GetUsers();
		User GetUser(string username);
		/// <summary>
		/// NWMemoryCache stores whatever this returns under the token for up to an hour of idle
		/// time.
		/// </summary>
		UserSessionData GetUserSessionData(Guid token);

		int[] GetBooksByHash(byte[] hash);
		int[] GetBooksWithoutHash();

		/// <summary>
		/// NWMemoryCache evicts its own entry before calling this; calling the plugin directly
		/// leaves any cached copy in place.
		/// </summary>
		void DeleteBook(int bookId);
		void DeleteAuthor(int authorId);
		void DeleteAuthor(int[] authorIds);

		void UpdateAuthor(AuthorType author);
		int ChangeAuthor(int[] oldAuthors, int newAuthor);
		void SaveSettings(DBSettings dbSettings);
		void UpdateBookBody(int bookId, byte[] bookBody);
		void UpdateBookSize(int bookId, int size);
		void UpdateBookData(int bookId, ref FB2File book);
		void RemoveBookAuthor(int bookId, int authorId, string tableName);
		void RemoveBookGenre(int bookId, TitleGenreType genre, string tableName);
		void RemoveBookSequence(int bookId, int sequenceId, string tableName);
		void UpdateUser(int id, string userName, string passwordHash, short rights);
		void DeleteUser(int id);
		void RemoveBookFromReadLater(int bookId);
		void RemoveAuthorMark(int authorId);
		/// <summary>
		/// Takes a nullable token, unlike GetUserSessionData; NWMemoryCache calls it only when the
		/// token has a value.
		/// </summary>
		void RemoveUserSessionData(Guid? token);

		void ClearHashes();
		void UpdateHash(int bookId, byte[] newHash);
		int DeleteDuplicatesByHash();
		int DeleteDuplicatesByHash(int[] booksIds);
		int[] GetDuplicatesByHash(int[] booksIds);
		void SearchBooksByTitle(string searchString);
		void SearchBooksById(int bookId);
		
		
		string PluginName { get; }
		bool LocalDB { get; }
		bool inserting { get; }
		bool transacting { get; set; }
		DBConnectionProperties props { get; }
		/// <summary>
		/// Write-only: the plugin is handed the owning FB2LibDB, and NWMemoryCache reaches plugins
		/// back through that object.
		/// </summary>
		FB2LibDB DB { set; }
	}
}
