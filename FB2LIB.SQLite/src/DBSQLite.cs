/*
 * Stores FB2 books in an SQLite file and reads them back for the FB2LibDB layer, through the
 * IDBPlugin members. Connect opens the read connection conn, sets WAL mode and builds the reusable
 * query commands, and Disconnect disposes them. An import runs between BeginInsert and EndInsert
 * on a second connection, insertConn, optionally inside one transaction, and most Add methods send
 * their statements there while _inserting is set, else to conn. A book is one row of description
 * columns plus a gzip body blob, with authors, genres, sequences, covers, binaries and custom info
 * in linked tables keyed by the book id. Read methods either fill DataTables owned by the FB2LibDB
 * object given through DB, which must be set before them, or rebuild an FB2File in GetBook.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Xml;
using FB2Lib;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;
using FB2LibDB;
using FB2LibDB.Exceptions;
using System.Xml.Linq;

namespace FB2Lib.SQLite
{
    /// <summary>
    /// Keeps two connections and the state of one import at a time: _inserting and _transacting
    /// tell the Add methods which connection and transaction to use, and the prepared commands live
    /// from one Connect to the next Disconnect.
    /// </summary>
    public class DBSQLite : IDBPlugin
    {
        #region Commands

        /// <summary>
        /// Prepared once per Connect by InitCommands and reused by GetAuthorBooks, which only
        /// changes the parameter values; the other seven command fields below follow the same
        /// pattern with their own readers.
        /// </summary>
        SQLiteCommand getAuthorBooksCommand;

        SQLiteCommand getGenreBooksCommand;

        SQLiteCommand getBookDescriptionCommand;

        SQLiteCommand getBookAuthorsCommand;

        SQLiteCommand getGenresCommand;

        SQLiteCommand getSequencesCommand;

        SQLiteCommand getAuthorsIdCommand;

        SQLiteCommand getSettingsCommand;

        public void InitCommands()
        {
            // Returns one row per book of the author: EXISTS tests the link table instead of
            // joining it, so two links between the same book and author do not double the book.
            // read_later is the count of the user's read_later rows compared with 0, giving 1 or
            // 0. Genres joins each linked genre's name in currentLang, falling back to the genre
            // code, with ", ": a book linked to codes a and b where only a has a name N gives "N,
            // b"; a book without genres gives NULL.
            getAuthorBooksCommand = new SQLiteCommand($@"
SELECT 
    b.id AS id,
    (SELECT COUNT(*) FROM read_later rl WHERE rl.book_id = b.id AND rl.user_id = @user_id) > 0 AS read_later,
    b.titleinfo_book_title AS bookTitle,
    (SELECT string_agg(COALESCE(gn.name, g.genre), ', ') FROM book_titleinfo_genre bg JOIN genres g ON bg.genre_id = g.id LEFT JOIN genre_names gn ON g.id = gn.genre_id AND gn.lang = '{currentLang}' WHERE bg.book_id = b.id) AS Genres,
    b.size AS Size,
    b.titleinfo_lang AS lang,
    b.documentinfo_version AS version
FROM book b
WHERE EXISTS (SELECT 1 FROM book_titleinfo_author WHERE book_id = b.id AND author_id = @author_id);", conn);
            // The names must match those GetAuthorBooks looks up through Parameters[...]; the
            // values stay unset until that call fills them.
            getAuthorBooksCommand.Parameters.Add("@author_id", DbType.Int32);
            getAuthorBooksCommand.Parameters.Add("@user_id", DbType.Int32);

            // Books linked to one genre: the WHERE on book_titleinfo_genre drops rows the LEFT
            // JOIN left unmatched, so it behaves as an inner join, and a book appears once per
            // link row to that genre. The aliases become the column names of tbGenreBooks when
            // GetGenreBooks loads the reader.
            getGenreBooksCommand = new SQLiteCommand()
            {
                Connection = conn,
                CommandType = CommandType.Text,
                CommandText = @"
SELECT 
    book.id AS id,
    book.titleinfo_book_title AS bookTitle,
    book.size AS Size,
    book.titleinfo_lang AS lang,
    book.documentinfo_version AS version
FROM book
left join book_titleinfo_genre
	on book.id = book_titleinfo_genre.book_id
WHERE book_titleinfo_genre.genre_id = @genre_id;"
            };
            getGenreBooksCommand.Parameters.Add("@genre_id", DbType.String);

            // Only the description columns; body and hash are not selected, as GetBook reads the
            // body with its own query when Body is asked for. GetBook reads these columns by name,
            // so renaming one here means renaming it there too.
            getBookDescriptionCommand = new SQLiteCommand(@"
SELECT id,
	   titleinfo_book_title,
	   titleinfo_keywords,
	   titleinfo_annotation,
	   titleinfo_date,
	   titleinfo_date_value,
	   titleinfo_lang,
	   titleinfo_src_lang,
	   srctitleinfo_book_title,
	   srctitleinfo_annotation,
	   srctitleinfo_keywords,
	   srctitleinfo_date,
	   srctitleinfo_date_value,
	   srctitleinfo_lang,
	   srctitleinfo_src_lang,
	   documentinfo_program_used,
	   documentinfo_date,
	   documentinfo_date_value,
	   documentinfo_src_ocr,
	   documentinfo_id,
	   documentinfo_version,
	   documentinfo_history,
	   publishinfo_book_name,
	   publishinfo_publisher,
	   publishinfo_city,
	   publishinfo_year,
	   publishinfo_isbn
  FROM book
 WHERE book.id = @book_id;", conn);
            getBookDescriptionCommand.Parameters.Add("@book_id", DbType.Int32);

            // Authors of one book ordered by last name, in the same column set GetBook hands to
            // FB2LibDBUtils.ParseAuthor for every author kind; the WHERE on the link table keeps
            // only linked authors.
            getBookAuthorsCommand = new SQLiteCommand(@"
select titleinfo_author.id as id, first_name, middle_name, last_name, nickname, email, home_page, uid
 FROM titleinfo_author
	   LEFT JOIN book_titleinfo_author ON book_titleinfo_author.author_id = titleinfo_author.id
 WHERE book_titleinfo_author.book_id = @book_id
ORDER BY last_name;", conn);
            getBookAuthorsCommand.Parameters.Add("@book_id", DbType.Int32);

            // The lang condition sits in the LEFT JOIN, so a genre that has no name in currentLang
            // still gives a row for the book, with a null name.
            getGenresCommand = new SQLiteCommand(@"
SELECT 
    g.genre AS id,
    gn.name AS name,
    bg.[match] as [match]
FROM 
    book_titleinfo_genre bg
JOIN 
    genres g ON bg.genre_id = g.id
LEFT JOIN 
    genre_names gn ON g.id = gn.genre_id and gn.lang = @lang
WHERE 
    bg.book_id = @book_id;", conn);
            getGenresCommand.Parameters.Add("@book_id", DbType.Int32);
            // @lang is bound here once for the life of the command; GetBook only rebinds @book_id
            // for each book.
            getGenresCommand.Parameters.Add("@lang", DbType.String).Value = currentLang;

            // Every row of titleinfo_sequence with its parent id, so nesting can be rebuilt from
            // the rows; GetSequences loads it into tbSequences.
            getSequencesCommand = new SQLiteCommand(@"
SELECT id AS SequenceId,
	   name AS Sequence,
	   parent_id AS ParentId
  FROM titleinfo_sequence;", conn);

            // Author ids of one book, read by GetAuthorsIdByBookId.
            getAuthorsIdCommand = new SQLiteCommand(@"
SELECT titleinfo_author.id
  FROM titleinfo_author
	   LEFT JOIN book_titleinfo_author ON titleinfo_author.id = book_titleinfo_author.author_id
 WHERE book_titleinfo_author.book_id = @book_id;", conn);
            getAuthorsIdCommand.Parameters.Add("@book_id", DbType.Int32);

            // Parameter and value pairs of one user, copied into DBSettings by GetSettings.
            getSettingsCommand = new SQLiteCommand(conn);
            getSettingsCommand.CommandText = "select parameter, value from settings where user_id = @userId;";
            getSettingsCommand.CommandType = CommandType.Text;
            getSettingsCommand.Parameters.Add("@userId", DbType.Int32);
        }

        #endregion Commands

        /// <summary>
        /// Owner of the result tables (tbAuthors, tbAuthorBooks, tbGenres and the others) and of
        /// CurrentUser; set through the write-only DB property and dereferenced without a null
        /// check by every method that uses it.
        /// </summary>
        FB2LibDB.FB2LibDB _DB;
        public FB2LibDB.FB2LibDB DB
        {
            set => _DB = value;
        }

        /// <summary>
        /// Connection settings last passed to Connect or BeginInsert; Connect also marks them as a
        /// local database.
        /// </summary>
        DBConnectionProperties _props;

        public FB2LibDB.DBConnectionProperties props => _props;

        /// <summary>
        /// True from a successful BeginInsert until EndInsert. Most Add methods, GetAuthor(int, ref
        /// DataRow), the user and session methods, UpdateBookBody and the hash queries read it to
        /// pick insertConn instead of conn.
        /// </summary>
        bool _inserting = false;

        public bool inserting => _inserting;

        /// <summary>
        /// True while insertTransaction is open; BeginInsertTransaction and EndInsertTransaction
        /// keep it in step, and UpdateBookBody attaches the transaction only when it is set.
        /// </summary>
        bool _transacting = false;

        /// <summary>
        /// Setting true opens a transaction on insertConn, so BeginInsert must have run, else
        /// InvalidOperationException; setting false commits. There is no rollback through this
        /// property, EndInsertTransaction(false) does that. Setting false with no open transaction
        /// throws before the field changes.
        /// </summary>
        public bool transacting
        {
            get => _transacting;
            set
            {
                if (value)
                {
                    BeginInsertTransaction();
                }
                else
                {
                    EndInsertTransaction(commit: true);
                }
                _transacting = value;
            }
        }

        public string PluginName => "SQLite";

        /// <summary>
        /// Reported to FB2LibDB; Connect copies it into the connection properties.
        /// </summary>
        public bool LocalDB => true;

        /// <summary>
        /// Two-letter language code, only "ru" or "en", that picks genre names in the genre queries
        /// and the name_ column in the search queries.
        /// </summary>
        readonly string currentLang;

        public DBSQLite()
        {
            // InstalledUICulture is the language the operating system was installed with, not the
            // current thread's UI culture. Any language other than Russian or English falls back
            // to English, e.g. "de" gives "en".
            currentLang = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
            if (currentLang != "ru" && currentLang != "en")
            {
                currentLang = "en";
            }
        }

        #region Connection

        SQLiteConnection conn;

        SQLiteConnection insertConn;

        string _connString;

        public void Connect(DBConnectionProperties props)
        {
            // Pooling and Cache=Shared are part of the string, so connections to the same file in
            // this process can share one page cache. Only an SQLiteException from Open becomes
            // ConnectionErrorException, and conn is assigned even when Open fails.
            conn = new SQLiteConnection("Data Source = " + props.FilePath + ";Version=3;Pooling=True;Max Pool Size=100;Cache=Shared;");
            try
            {
                conn.Open();
            }
            catch (SQLiteException ex) { throw new ConnectionErrorException(ex); }
            // WAL journaling lets readers on conn keep working while insertConn writes, and
            // read_uncommitted lets a shared-cache connection read without waiting for other
            // connections' table locks. Both are set before any prepared command runs.
            using (SQLiteCommand command = new SQLiteCommand("pragma journal_mode = WAL; pragma read_uncommitted = true;", conn)) command.ExecuteNonQuery();
            // Commands are built only after conn is open and configured; Disconnect disposes them,
            // so each Connect builds a fresh set.
            InitCommands();
            _props = props;
            _props.LocalDb = LocalDB;
        }

        /// <summary>
        /// Releases the prepared commands before closing conn, because they hold statements on it.
        /// insertConn is not touched here, EndInsert owns it. Calling this without a prior Connect
        /// fails on the null commands.
        /// </summary>
        public void Disconnect()
        {
            DisposeCommands();
            conn.Close();
            conn.Dispose();
        }

        #endregion Connection

        #region CreateDB

        public void CreateDB(DBConnectionProperties props)
        {
            // Creates the database file first; the connection below then opens it and the schema
            // script fills it.
            SQLiteConnection.CreateFile(props.FilePath);
            string createCommand;
            // The schema script is an embedded resource whose name is the assembly's default
            // namespace plus the file name; if the name does not match, the stream is null and the
            // StreamReader constructor throws ArgumentNullException.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FB2LIB.SQLite.Create.sql.txt"))
            {
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    createCommand = streamReader.ReadToEnd();
                }
            }
            using (SQLiteConnection connection = new SQLiteConnection("Data Source = " + props.FilePath + ";Cache=Shared;Version=3"))
            {
                connection.Open();
                // WAL mode is stored in the database file, so setting it at creation keeps it for
                // later connections; Connect still sets it again each time.
                new SQLiteCommand("pragma journal_mode = WAL; pragma read_uncommitted = true;", connection).ExecuteNonQuery();
                // The whole script is one command text, so its statements run in the order they
                // are written in the resource.
                new SQLiteCommand(createCommand, connection).ExecuteNonQuery();
            }
        }

        #endregion CreateDB

        #region TestConnection

        /// <summary>
        /// Checks only that the file exists and starts like an SQLite 3 database, without opening a
        /// connection. The SQLite file header is the 16 bytes "SQLite format 3" followed by a zero
        /// byte.
        /// </summary>
        public void TestConnection(DBConnectionProperties props)
        {
            if (!File.Exists(props.FilePath))
            {
                throw new DbFileNotFoundException(props.FilePath);
            }
            else
            {
                // FileShare.ReadWrite lets the check run while another connection already has the
                // file open for writing.
                using (FileStream fs = new FileStream(props.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] bytes = new byte[16];

                    for (int i = 0; i < 16; i++)
                    {
                        // ReadByte returns -1 past the end, which the cast turns into 255, so a
                        // file shorter than 16 bytes cannot contain the header text and ends in
                        // NotADbFileException.
                        bytes[i] = (byte)fs.ReadByte();
                    }
                    // Contains instead of equality lets the check pass with the trailing zero
                    // byte, which decodes to a NUL character after the text.
                    string Header = System.Text.Encoding.UTF8.GetString(bytes);
                    if (!Header.Contains("SQLite format 3"))
                    {
                        throw new NotADbFileException(props.FilePath);
                    }
                    fs.Close();
                }
            }
        }

        #endregion TestConnection

        #region Insert

        /// <summary>
        /// Starts an import session: a second connection, with only the data source in its string,
        /// used by the Add methods until EndInsert. Only one session may be open; a second call
        /// throws InvalidOperationException. If Open fails, _inserting stays false, so the Add
        /// methods keep using conn.
        /// </summary>
        public void BeginInsert(DBConnectionProperties DBProps)
        {
            if (_inserting)
            {
                throw new InvalidOperationException();
            }
            insertConn = new SQLiteConnection("Data Source = " + DBProps.FilePath);
            // The import target replaces the properties stored by Connect.
            _props = DBProps;
            try
            {
                insertConn.Open();
            }
            catch (Exception ex) { throw new ConnectionErrorException(ex); }
            _inserting = true;
        }

        /// <summary>
        /// Closes the import connection and sends the Add methods back to conn. It neither commits
        /// nor clears insertTransaction or _transacting; calling it with no session throws
        /// InvalidOperationException.
        /// </summary>
        public void EndInsert()
        {
            if (!inserting)
            {
                throw new InvalidOperationException();
            }
            insertConn.Close();
            insertConn.Dispose();
            _inserting = false;
        }

        SQLiteTransaction insertTransaction;

        /// <summary>
        /// Opens the single transaction the Add methods attach to their commands while importing,
        /// so a whole batch of books can be committed or rolled back together. Requires BeginInsert
        /// first, else InvalidOperationException; an open failure becomes ConnectionErrorException
        /// and leaves _transacting false.
        /// </summary>
        public void BeginInsertTransaction()
        {
            if (!_inserting)
            {
                throw new InvalidOperationException();
            }
            try
            {
                insertTransaction = insertConn.BeginTransaction();
            }
            catch (Exception ex) { throw new ConnectionErrorException(ex); }
            _transacting = true;
        }

        /// <summary>
        /// Commits or rolls back the transaction opened by BeginInsertTransaction and clears
        /// _transacting; with none open it throws InvalidOperationException. The import connection
        /// stays open for more work.
        /// </summary>
        public void EndInsertTransaction(bool commit)
        {
            if (!_transacting)
            {
                throw new InvalidOperationException();
            }
            if (commit)
                insertTransaction.Commit();
            else
                insertTransaction.Rollback();
            _transacting = false;
        }

        #endregion Insert

        #region DeleteData

        /// <summary>
        /// Deletes the book row with that id on conn, even during an import; an id with no row
        /// changes nothing.
        /// </summary>
        public void DeleteBook(int bookId)
        {
            using var command = new SQLiteCommand(conn);
            command.CommandText = "delete from book where Id = @bookId;";
            command.Parameters.Add("@bookId", DbType.Int32).Value = bookId;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes one row from titleinfo_author by id; book links are not removed by this
        /// statement.
        /// </summary>
        public void DeleteAuthor(int authorId)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.CommandText = "delete from titleinfo_author where id = @authorId";
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.Parameters.Add("@authorId", DbType.Int32).Value = authorId;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes several authors in one statement: the ids are joined into the IN list, e.g. {3,
        /// 7} gives "IN (3,7)".
        /// </summary>
        public void DeleteAuthor(int[] authorsIds)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                var ids = String.Join(",", authorsIds);
                command.CommandText = $"DELETE FROM titleinfo_author WHERE id IN ({ids});";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the user with that id from users, on conn.
        /// </summary>
        public void DeleteUser(int id)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $"delete from users where id = {id};";
                command.ExecuteNonQuery();
            }
        }

        #endregion DeleteData

        #region UpdateData

        /// <summary>
        /// Writes a new size for one book; no other column changes.
        /// </summary>
        public void UpdateBookSize(int bookId, int size)
        {
            using var command = conn.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = "update book set size = @size where id = @bookId";
            command.Parameters.Add("@bookId", DbType.Int32).Value = bookId;
            command.Parameters.Add("@size", DbType.Int32).Value = size;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Moves every book link from the old author ids to newAuthor. The old author rows
        /// themselves stay in titleinfo_author. The result is 0, whatever the number of rows
        /// changed; when a book already has newAuthor, the key refuses the move, nothing moves and
        /// the id of that book is returned, as the PostgreSQL plug-in does.
        /// </summary>
        public int ChangeAuthor(int[] oldAuthorsIds, int newAuthor)
        {
            // The old ids go into the statement as an IN list, e.g. {4, 9} with newAuthor 2 gives
            // "set author_id = 2 where author_id in (4,9)". The update is one statement, so when
            // one row fails the key, the changes it made to other rows are undone too.
            using (var command = new SQLiteCommand())
            {
                var ids = String.Join(",", oldAuthorsIds);
                command.CommandText = $"update book_titleinfo_author set author_id = {newAuthor} where author_id in ({ids});";
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (SQLiteException)
                {
                    // The lookup reuses the command; the first text had no parameters, so the two
                    // added now do not clash. The old ids are passed as a JSON array such as
                    // "[4,9]" and expanded by json_each. ExecuteScalar gives only the first
                    // matching book id, so with several conflicting books one id is returned.
                    command.CommandText = "select book_id from book_titleinfo_author where author_id = @newAuthor and book_id in " +
                                          "(select book_id from book_titleinfo_author where author_id in (select value from json_each(@oldAuthors)));";
                    command.Parameters.Add("@newAuthor", DbType.Int32).Value = newAuthor;
                    command.Parameters.Add("@oldAuthors", DbType.String).Value = "[" + ids + "]";
                    var bookId = command.ExecuteScalar();
                    // No conflicting book means the failure had another cause, and the original
                    // SQLiteException is rethrown unchanged.
                    if (bookId == null)
                    {
                        throw;
                    }
                    return Convert.ToInt32(bookId);
                }
                return 0;
            }
        }

        /// <summary>
        /// Disposes the commands built by InitCommands; it runs only from Disconnect, and the
        /// fields keep pointing to the disposed objects until the next Connect.
        /// </summary>
        void DisposeCommands()
        {
            getSettingsCommand.Dispose();
            getAuthorsIdCommand.Dispose();
            getSequencesCommand.Dispose();
            getGenresCommand.Dispose();
            getBookAuthorsCommand.Dispose();
            getBookDescriptionCommand.Dispose();
            getGenreBooksCommand.Dispose();
            getAuthorBooksCommand.Dispose();
        }

        /// <summary>
        /// Overwrites every stored column of one titleinfo_author row from the given author,
        /// matched by author.Id. Unlike FillAuthorAddCommandParameters, empty strings are written
        /// as they are rather than turned into DBNull, and a missing member gives a null value.
        /// </summary>
        public void UpdateAuthor(AuthorType author)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.CommandText = "UPDATE titleinfo_author " +
                                      "SET first_name=@FIRSTNAME, " +
                                      "middle_name=@MIDNAME, " +
                                      "last_name=@LASTNAME, " +
                                      "nickname=@NICKNAME, " +
                                      "email=@EMAIL, " +
                                      "home_page=@HOMEPAGE, " +
                                      "photo=@PHOTO, " +
                                      "info=@INFO, " +
                                      "bibliographia=@BIBLIOGRAPHIA, " +
                                      "uid=@UID " +
                                      "WHERE id = @ID;";
                command.Parameters.Add("@FIRSTNAME", DbType.String).Value = author.FirstName?.Text;
                command.Parameters.Add("@MIDNAME", DbType.String).Value = author.MiddleName?.Text;
                command.Parameters.Add("@LASTNAME", DbType.String).Value = author.LastName?.Text;
                command.Parameters.Add("@NICKNAME", DbType.String).Value = author.NickName?.Text;
                command.Parameters.Add("@EMAIL", DbType.String).Value = author.EMail?.Text;
                command.Parameters.Add("@HOMEPAGE", DbType.String).Value = author.HomePage?.Text;
                command.Parameters.Add("@PHOTO", DbType.Binary).Value = author.Photo?.BinaryData;
                command.Parameters.Add("@INFO", DbType.String).Value = author.Info?.Text;
                command.Parameters.Add("@BIBLIOGRAPHIA", DbType.String).Value = author.Bibliographia?.Text;
                command.Parameters.Add("@UID", DbType.String).Value = author.UID?.Text;
                command.Parameters.Add("@ID", DbType.Int32).Value = author.Id;

                command.ExecuteNonQuery();
            }
        }

        #endregion UpdateData

        #region RemoveData

        /// <summary>
        /// tableName names the link table, e.g. book_titleinfo_author; both ids are ints put into
        /// the text directly.
        /// </summary>
        public void RemoveBookAuthor(int bookId, int authorId, string tableName)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $"delete from {tableName} where book_id = {bookId} and author_id = {authorId};";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The genre is matched by its code through genres; when the code is not there the subquery
        /// gives NULL, the equality is never true and nothing is deleted.
        /// </summary>
        public void RemoveBookGenre(int bookId, TitleGenreType genre, string tableName)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $"delete from {tableName} where book_id = {bookId} and genre_id = (select id from genres where genre = @genre);";
                command.Parameters.Add("@genre", DbType.String).Value = genre.Genre;
                command.ExecuteNonQuery();
            }
        }

        public void RemoveBookSequence(int bookId, int sequenceId, string tableName)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $"delete from {tableName} where book_id = {bookId} and sequence_id = {sequenceId};";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes each public property of DBSettings as one settings row for the current user, but
        /// only when settingsChanged is set. The indexer shows up in reflection as a property named
        /// Item and is skipped. Each row is an upsert on (parameter, user_id), so saving twice
        /// updates rather than adds. Values are stored in string form, e.g. a bool true becomes
        /// "True" and null becomes an empty string.
        /// </summary>
        public void SaveSettings(DBSettings dbSettings)
        {
            if (dbSettings != null && dbSettings.settingsChanged)
            {
                foreach (var prop in typeof(DBSettings).GetProperties())
                {
                    if (prop.Name != "Item")
                    {
                        using (SQLiteCommand command = new SQLiteCommand())
                        {
                            string parameter = prop.Name;
                            var value = prop.GetValue(dbSettings);
                            command.CommandText = "INSERT INTO settings(parameter, user_id, value) VALUES(@parameter, @user_id, @value) " +
                                                  "ON CONFLICT(parameter, user_id) DO UPDATE SET value = @value;";
                            command.Parameters.Add("@parameter", DbType.String).Value = parameter;
                            // The user id is bound as text, e.g. "5". settingsChanged is not
                            // cleared here; GetSettings clears it after a load.
                            command.Parameters.Add("@user_id", DbType.String).Value = $"{_DB.CurrentUser.Id}";
                            command.Parameters.Add("@value", DbType.String).Value = $"{value}";
                            command.Connection = conn;
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the mark only for the current user; other users' read_later rows for the same
        /// book stay.
        /// </summary>
        public void RemoveBookFromReadLater(int bookId)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $"delete from read_later where user_id = {_DB.CurrentUser.Id} and book_id = {bookId};";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same scoping as RemoveBookFromReadLater, for the current user's author marks.
        /// </summary>
        public void RemoveAuthorMark(int authorId)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $"delete from author_mark where user_id = {_DB.CurrentUser.Id} and author_id = {authorId};";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Uses insertConn while an import is open, so session rows are changed on the connection
        /// currently doing the writes.
        /// </summary>
        public void RemoveUserSessionData(Guid? token)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = inserting ? insertConn : conn;
                command.CommandText = "delete from user_sessions where token = @token;";
                command.Parameters.Add("@token", DbType.Guid).Value = token;
                command.ExecuteNonQuery();
            }
        }

        #endregion RemoveData

        #region DownloadData

        /// <summary>
        /// Fills tbAuthorBooks with books whose title contains searchString: LIKE with % on both
        /// sides matches anywhere, and SQLite LIKE ignores case only for ASCII letters. Genre names
        /// come from the name_ru or name_en column of titleinfo_genre, picked by currentLang,
        /// falling back to the genre id, joined with ", ". Rows are appended to whatever the table
        /// already holds.
        /// </summary>
        public void SearchBooksByTitle(string searchString)
        {
            using var command = conn.CreateCommand();
            command.CommandText =
                $@"SELECT book.id AS id,
	   book.titleinfo_book_title AS bookTitle,
	   (
		   SELECT group_concat(coalesce(name_{currentLang}, genre_id), ', ')
		     FROM book_titleinfo_genre
			      LEFT JOIN
			      titleinfo_genre ON book_titleinfo_genre.genre_id = titleinfo_genre.id
			WHERE book_titleinfo_genre.book_id = book.id
	   )
	   AS genres,
	   book.size AS Size,
	   book.titleinfo_lang AS lang,
	   book.documentinfo_version AS version
	  FROM book
	 WHERE book.titleinfo_book_title like '%' || @searchString || '%';";
            command.Parameters.Add("@searchString", DbType.String).Value = searchString;
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    DataRow tbAuthorBooksRow = _DB.tbAuthorBooks.NewRow();
                    // Columns are read by position, so the order must match the SELECT list: id,
                    // title, genres, size, lang, version.
                    tbAuthorBooksRow["id"] = reader.GetInt32(0);
                    tbAuthorBooksRow["bookTitle"] = reader.GetString(1);
                    // A book with no genres gets NULL from the subquery; it is stored as an empty
                    // string, as GetString cannot read a NULL.
                    if (reader["genres"].GetType() != typeof(DBNull))
                    {
                        tbAuthorBooksRow["genres"] = reader.GetString(2);
                    }
                    else
                    {
                        tbAuthorBooksRow["genres"] = "";
                    }
                    tbAuthorBooksRow["size"] = reader.GetInt32(3);
                    tbAuthorBooksRow["lang"] = reader.GetString(4);
                    tbAuthorBooksRow["version"] = reader.GetFloat(5);
                    _DB.tbAuthorBooks.Rows.Add(tbAuthorBooksRow);
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Same row shape and target table as SearchBooksByTitle but for one id, so it adds at most
        /// one row; here the genres are joined with string_agg.
        /// </summary>
        public void SearchBooksById(int bookId)
        {
            using var command = conn.CreateCommand();
            command.CommandText =
                $@"SELECT book.id AS id,
	   book.titleinfo_book_title AS bookTitle,
	   (
		   SELECT string_agg(coalesce(name_{currentLang}, genre_id), ', ')
		     FROM book_titleinfo_genre
			      LEFT JOIN
			      titleinfo_genre ON book_titleinfo_genre.genre_id = titleinfo_genre.id
			WHERE book_titleinfo_genre.book_id = book.id
	   )
	   AS genres,
	   book.size AS Size,
	   book.titleinfo_lang AS lang,
	   book.documentinfo_version AS version
  FROM book
 WHERE book.id = {bookId};";
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    DataRow tbAuthorBooksRow = _DB.tbAuthorBooks.NewRow();
                    tbAuthorBooksRow["id"] = reader.GetInt32(0);
                    tbAuthorBooksRow["bookTitle"] = reader.GetString(1);
                    if (reader["genres"].GetType() != typeof(DBNull))
                    {
                        tbAuthorBooksRow["genres"] = reader.GetString(2);
                    }
                    else
                    {
                        tbAuthorBooksRow["genres"] = "";
                    }
                    tbAuthorBooksRow["size"] = reader.GetInt32(3);
                    tbAuthorBooksRow["lang"] = reader.GetString(4);
                    tbAuthorBooksRow["version"] = reader.GetFloat(5);
                    _DB.tbAuthorBooks.Rows.Add(tbAuthorBooksRow);
                }
                reader.Close();
            }
        }

        #endregion DownloadData

        #region AddData

        /// <summary>
        /// Links a book to a genre by code in three steps: look up the genre id, create the genre
        /// when it is missing, then insert the link row into tableName, a title or source-title
        /// genre table, with the match value. 0 stands for not found, as rowids SQLite generates
        /// start at 1.
        /// </summary>
        public void AddBookGenre(int bookId, TitleGenreType genre, string tableName)
        {
            int genreId = 0;
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                if (_inserting)
                {
                    cmd.Connection = insertConn;
                    cmd.Transaction = insertTransaction;
                }
                else
                {
                    cmd.Connection = conn;
                }
                cmd.CommandText = $@"select id from genres where genre = @genre;";
                cmd.Parameters.Add("@genre", DbType.String).Value = genre.Genre;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        genreId = reader.GetInt32(0);
                    }
                }
            }
            if (genreId==0)
            {
                using (SQLiteCommand cmd = new SQLiteCommand())
                {
                    if (_inserting)
                    {
                        cmd.Connection = insertConn;
                        cmd.Transaction = insertTransaction;
                    }
                    else
                    {
                        cmd.Connection = conn;
                    }
                    // Insert and id fetch run as one batch on the same connection, so
                    // last_insert_rowid() returns the row just inserted, and ExecuteScalar reads
                    // the value of that select.
                    cmd.CommandText = "insert into genres (genre) values (@genre); select last_insert_rowid();";
                    cmd.Parameters.Add("@genre", DbType.String).Value = genre.Genre;
                    try
                    {
                        var newId = cmd.ExecuteScalar();
                        if (newId != null)
                        genreId = Convert.ToInt32(newId);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }

            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                if (_inserting)
                {
                    cmd.Connection = insertConn;
                    cmd.Transaction = insertTransaction;
                }
                else
                {
                    cmd.Connection = conn;
                }
                // There is no existence check, so calling twice for the same book and genre tries
                // to add a second link row.
                cmd.CommandText = $"insert into {tableName} (book_id, genre_id, match) values (@book_id, @genre_id, @match)";
                cmd.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                cmd.Parameters.Add("@genre_id", DbType.String).Value = genreId;
                cmd.Parameters.Add("@match", DbType.Int32).Value = genre.Match;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Makes sure a genre code exists and sets its display name for one language. Always runs
        /// on conn, even during an import.
        /// </summary>
        public void AddGenre(string genre, string lang, string name)
        {
            int genreId = 0;
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                cmd.Connection = conn;
                cmd.CommandText = "select id from genres where genre = @genre;";
                cmd.Parameters.Add("@genre", DbType.String).Value = genre;
                var foundId = cmd.ExecuteScalar();
                if (foundId != null)
                    genreId = (int)(long)foundId;
            }
            if (genreId == 0)
            {
                using (SQLiteCommand cmd = new SQLiteCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "insert into genres (genre) values (@genre); select last_insert_rowid();";
                    cmd.Parameters.Add("@genre", DbType.String).Value = genre;
                    genreId = (int)(long)cmd.ExecuteScalar();
                }
            }
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                cmd.Connection = conn;
                // REPLACE removes any row that conflicts on a unique key before inserting, so with
                // a key on (genre_id, lang) a second call for the same genre and language replaces
                // the old name.
                cmd.CommandText = "replace into genre_names (genre_id, lang, name) values (@genre_id, @lang, @name);";
                cmd.Parameters.Add("@genre_id", DbType.Int32).Value = genreId;
                cmd.Parameters.Add("@lang", DbType.String).Value = lang;
                cmd.Parameters.Add("@name", DbType.String).Value = name;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the id of a matching author and adds one only when the query from
        /// FB2LibDBUtils.GetAuthorSearchString finds none, so repeated imports of the same author
        /// reuse one row. The search reader is disposed when the first block ends, before the
        /// insert runs.
        /// </summary>
        public int AddAuthor(AuthorType author)
        {
            int authorId;
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = FB2LibDBUtils.GetAuthorSearchString(author, "titleinfo_author");
                using var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    authorId = reader.GetInt32(0);
                    return authorId;
                }
            }
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                FillAuthorAddCommandParameters(command, author, "titleinfo_author");
                command.ExecuteNonQuery();
                // LastInsertRowId belongs to the connection that ran the insert, so it is read
                // from command.Connection, which may be insertConn, rather than from conn.
                authorId = (int)command.Connection.LastInsertRowId;
            }
            return authorId;
        }

        /// <summary>
        /// Adds a link row between a book and an author in tableName unless the same pair is
        /// already there, so calling it twice for one pair leaves one row.
        /// </summary>
        public void AddBookAuthor(int bookId, int authorId, string tableName)
        {
            using (SQLiteCommand reselectCommand = new SQLiteCommand())
            {
                if (_inserting)
                {
                    reselectCommand.Connection = insertConn;
                    reselectCommand.Transaction = insertTransaction;
                }
                else
                {
                    reselectCommand.Connection = conn;
                }
                reselectCommand.CommandText = "select book_id from " + tableName + " where book_id = @book_id and author_id = @author_id;";
                reselectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                reselectCommand.Parameters.Add("@author_id", DbType.Int32).Value = authorId;
                using (var reader = reselectCommand.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return;
                    }
                }
            }
            using (SQLiteCommand authorAddCommand = new SQLiteCommand())
            {
                if (_inserting)
                {
                    authorAddCommand.Connection = insertConn;
                    authorAddCommand.Transaction = insertTransaction;
                }
                else
                {
                    authorAddCommand.Connection = conn;
                }
                authorAddCommand.CommandText = "insert into " + tableName + " (book_id, author_id) values (@book_id, @author_id)";
                authorAddCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                authorAddCommand.Parameters.Add("@author_id", DbType.Int32).Value = authorId;
                authorAddCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts one book row from the parsed FB2File and returns its new id, which the caller
        /// uses for the linked tables. Empty texts become NULL for most fields, annotation and
        /// history are stored as XML text that GetBook parses again, and the body is stored
        /// compressed. book is passed by ref but not reassigned.
        /// </summary>
        public int AddBookData(ref FB2File book)
        {
            int newBookId = 0;
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = @"INSERT INTO BOOK (
										titleinfo_book_title,
										titleinfo_keywords,
										titleinfo_annotation,
										titleinfo_date,
										titleinfo_date_value,
										titleinfo_lang,
										titleinfo_src_lang,
										srctitleinfo_book_title,
										srctitleinfo_annotation,
										srctitleinfo_keywords,
										srctitleinfo_date,
										srctitleinfo_date_value,
										srctitleinfo_lang,
										srctitleinfo_src_lang,
										documentinfo_program_used,
										documentinfo_date,
										documentinfo_date_value,
										documentinfo_src_ocr,
										documentinfo_id,
										documentinfo_version,
										documentinfo_history,
										publishinfo_book_name,
										publishinfo_publisher,
										publishinfo_city,
										publishinfo_year,
										publishinfo_isbn,
										size,
										body,
										hash
									 )
									 VALUES (
										@titleinfo_book_title,
										@titleinfo_keywords,
										@titleinfo_annotation,
										@titleinfo_date,
										@titleinfo_date_value,
										@titleinfo_lang,
										@titleinfo_src_lang,
										@srctitleinfo_book_title,
										@srctitleinfo_annotation,
										@srctitleinfo_keywords,
										@srctitleinfo_date,
										@srctitleinfo_date_value,
										@srctitleinfo_lang,
										@srctitleinfo_src_lang,
										@documentinfo_program_used,
										@documentinfo_date,
										@documentinfo_date_value,
										@documentinfo_src_ocr,
										@documentinfo_id,
										@documentinfo_version,
										@documentinfo_history,
										@publishinfo_book_name,
										@publishinfo_publisher,
										@publishinfo_city,
										@publishinfo_year,
										@publishinfo_isbn,
										@size,
										@body,
										@hash
									 );";

                command.Parameters.AddWithValue("@titleinfo_book_title", book.TitleInfo.BookTitle != null ? book.TitleInfo.BookTitle.Text : DBNull.Value);
                command.Parameters.AddWithValue("@titleinfo_keywords", !string.IsNullOrEmpty(book.TitleInfo.Keywords?.Text) ? book.TitleInfo.Keywords.Text : DBNull.Value);
                command.Parameters.AddWithValue("@titleinfo_annotation", book.TitleInfo.Annotation != null ? book.TitleInfo.Annotation.ToXML().ToString() : DBNull.Value);
                command.Parameters.AddWithValue("@titleinfo_date", !string.IsNullOrEmpty(book.TitleInfo.BookDate?.Text) ? book.TitleInfo.BookDate.Text : DBNull.Value);
                // A date value of DateTime.MinValue counts as no date and is stored as NULL, the
                // same as a missing BookDate.
                command.Parameters.AddWithValue("@titleinfo_date_value", book.TitleInfo.BookDate?.DateValue != DateTime.MinValue && book.TitleInfo.BookDate?.DateValue != null ? book.TitleInfo.BookDate.DateValue : DBNull.Value);
                command.Parameters.AddWithValue("@titleinfo_lang", book.TitleInfo.Language != null ? book.TitleInfo.Language : DBNull.Value);
                command.Parameters.AddWithValue("@titleinfo_src_lang", book.TitleInfo.SrcLanguage != null && book.TitleInfo.SrcLanguage != "" ? book.TitleInfo.SrcLanguage : DBNull.Value);

                command.Parameters.AddWithValue("@srctitleinfo_book_title", !string.IsNullOrEmpty(book.SourceTitleInfo.BookTitle?.Text) ? book.SourceTitleInfo.BookTitle.Text : DBNull.Value);
                command.Parameters.AddWithValue("@srctitleinfo_annotation", book.SourceTitleInfo.Annotation != null ? book.SourceTitleInfo.Annotation.ToXML().ToString() : DBNull.Value);
                command.Parameters.AddWithValue("@srctitleinfo_keywords", !string.IsNullOrEmpty(book.SourceTitleInfo.Keywords?.Text) ? book.SourceTitleInfo.Keywords.Text : DBNull.Value);
                command.Parameters.AddWithValue("@srctitleinfo_date", !string.IsNullOrEmpty(book.SourceTitleInfo.BookDate?.Text) ? book.SourceTitleInfo.BookDate.Text : DBNull.Value);
                command.Parameters.AddWithValue("@srctitleinfo_date_value", book.SourceTitleInfo.BookDate?.DateValue != DateTime.MinValue && book.SourceTitleInfo.BookDate?.DateValue != null ? book.SourceTitleInfo.BookDate.DateValue : DBNull.Value);
                command.Parameters.AddWithValue("@srctitleinfo_lang", book.SourceTitleInfo.Language != null ? book.SourceTitleInfo.Language : DBNull.Value);
                command.Parameters.AddWithValue("@srctitleinfo_src_lang", !string.IsNullOrEmpty(book.SourceTitleInfo.SrcLanguage) ? book.SourceTitleInfo.SrcLanguage : DBNull.Value);

                command.Parameters.AddWithValue("@documentinfo_program_used", !string.IsNullOrEmpty(book.DocumentInfo.ProgramUsed2Create?.Text) ? book.DocumentInfo.ProgramUsed2Create.Text : DBNull.Value);
                command.Parameters.AddWithValue("@documentinfo_date", book.DocumentInfo.DocumentDate != null ? book.DocumentInfo.DocumentDate.Text : DBNull.Value);
                command.Parameters.AddWithValue("@documentinfo_date_value", book.DocumentInfo.DocumentDate?.DateValue != DateTime.MinValue && book.DocumentInfo.DocumentDate?.DateValue != null ? book.DocumentInfo.DocumentDate.DateValue : DBNull.Value);
                command.Parameters.AddWithValue("@documentinfo_src_ocr", !string.IsNullOrEmpty(book.DocumentInfo.SourceOCR?.Text) ? book.DocumentInfo.SourceOCR?.Text : DBNull.Value);
                command.Parameters.AddWithValue("@documentinfo_id", book.DocumentInfo.ID != null ? book.DocumentInfo.ID : DBNull.Value);
                // DocumentVersion is nullable; GetBook reads the stored value back with
                // Convert.ToSingle.
                command.Parameters.AddWithValue("@documentinfo_version", book.DocumentInfo.DocumentVersion.HasValue ? book.DocumentInfo.DocumentVersion.Value : DBNull.Value);
                command.Parameters.AddWithValue("@documentinfo_history", book.DocumentInfo.History != null ? book.DocumentInfo.History.ToXML().ToString() : DBNull.Value);

                // Nested conditions: no PublishInfo, no BookTitle or an empty title all give NULL.
                command.Parameters.AddWithValue("@publishinfo_book_name", book.PublishInfo != null && book.PublishInfo.BookTitle != null ? !string.IsNullOrEmpty(book.PublishInfo?.BookTitle.Text) ? book.PublishInfo.BookTitle.Text : DBNull.Value : DBNull.Value);
                command.Parameters.AddWithValue("@publishinfo_publisher", book.PublishInfo != null && book.PublishInfo.Publisher != null ? !string.IsNullOrEmpty(book.PublishInfo.Publisher?.Text) ? book.PublishInfo.Publisher.Text : DBNull.Value : DBNull.Value);
                command.Parameters.AddWithValue("@publishinfo_city", book.PublishInfo != null ? !string.IsNullOrEmpty(book.PublishInfo.City?.Text) ? book.PublishInfo.City.Text : DBNull.Value : DBNull.Value);
                command.Parameters.AddWithValue("@publishinfo_year", book.PublishInfo?.Year != null ? book.PublishInfo.Year : DBNull.Value);
                command.Parameters.AddWithValue("@publishinfo_isbn", book.PublishInfo != null ? !string.IsNullOrEmpty(book.PublishInfo.ISBN?.Text) ? book.PublishInfo.ISBN.Text : DBNull.Value : DBNull.Value);

                command.Parameters.Add("@size", DbType.Int32).Value = book.Size;
                // GetZippedBody supplies the compressed body; GetBook later inflates it with
                // GZipStream, so the two formats must agree.
                command.Parameters.Add("@body", DbType.Binary).Value = book.GetZippedBody();
                // The hash is what GetBooksByHash and the duplicate queries compare, and
                // ClearHashes and UpdateHash change it later.
                command.Parameters.Add("@hash", DbType.Binary).Value = book.Hash;

                command.ExecuteNonQuery();

                newBookId = (int)command.Connection.LastInsertRowId;
            }

            return newBookId;
        }



        /// <summary>
        /// Records one cover reference for a book in tableName; the cover id is stored as given,
        /// and GetBook decides per table whether to put a "#" in front when reading it back.
        /// </summary>
        public void AddBookCover(int bookId, string coverId, string tableName)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = "insert into " + tableName + " (book_id, cover_id) values (@book_id, @cover_id)";
                command.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                command.Parameters.Add("@cover_id", DbType.String).Value = coverId;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Find-or-insert in the translator table, following AddAuthor;
        /// FillAuthorAddCommandParameters writes only the short column set for tables other than
        /// titleinfo_author.
        /// </summary>
        public int AddTranslator(AuthorType translator)
        {
            int translatorId;
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = FB2LibDBUtils.GetAuthorSearchString(translator, "translator");
                using var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    translatorId = reader.GetInt32(0);
                    return translatorId;
                }
            }
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                FillAuthorAddCommandParameters(command, translator, "translator");
                command.ExecuteNonQuery();
                translatorId = (int)command.Connection.LastInsertRowId;
            }
            return translatorId;
        }

        /// <summary>
        /// Like AddBookAuthor for translators: the pair is inserted only when it is not yet
        /// present.
        /// </summary>
        public void AddBookTranslator(int bookId, int translatorId, string tableName)
        {
            using (SQLiteCommand reselectCommand = new SQLiteCommand())
            {
                if (_inserting)
                {
                    reselectCommand.Connection = insertConn;
                    reselectCommand.Transaction = insertTransaction;
                }
                else
                {
                    reselectCommand.Connection = conn;
                }
                reselectCommand.CommandText = "select book_id from " + tableName + " where book_id = @book_id and translator_id = @translator_id;";
                reselectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                reselectCommand.Parameters.Add("@translator_id", DbType.Int32).Value = translatorId;
                using (var reader = reselectCommand.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return;
                    }
                }
            }
            using (SQLiteCommand translatorAddCommand = new SQLiteCommand())
            {
                if (_inserting)
                {
                    translatorAddCommand.Connection = insertConn;
                    translatorAddCommand.Transaction = insertTransaction;
                }
                else
                {
                    translatorAddCommand.Connection = conn;
                }
                translatorAddCommand.CommandText = "insert into " + tableName + " (book_id, translator_id) values (@book_id, @translator_id)";
                translatorAddCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                translatorAddCommand.Parameters.Add("@translator_id", DbType.Int32).Value = translatorId;
                translatorAddCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Finds or creates a sequence and, recursively, each nested subsequence, and returns a
        /// flat list of ids with the book's number in each, parents before children. A sequence is
        /// matched by name under the same parent, so two sequences with one name under different
        /// parents stay apart. Example: A numbered 2 containing B numbered 5 gives [(idA, 2), (idB,
        /// 5)], with B stored under parent idA.
        /// </summary>
        public List<SequenceData> AddSequence(SequenceType sequence, int? parentId, string tableName)
        {
            List<SequenceData> result = new List<SequenceData>();

            int sequenceId = 0;
            bool sequenceFound;
            using (SQLiteCommand sequenceSelectCommand = new SQLiteCommand())
            {
                if (_inserting)
                {
                    sequenceSelectCommand.Connection = insertConn;
                    sequenceSelectCommand.Transaction = insertTransaction;
                }
                else
                {
                    sequenceSelectCommand.Connection = conn;
                }
                // The parent condition is built into the text: a parent gives "parent_id = '<id>'"
                // and no parent gives "parent_id IS NULL", since "= NULL" would match no row.
                sequenceSelectCommand.CommandText = "select id from " + tableName + " where name = @name and " + "parent_id " + (parentId.HasValue ? "= '" + parentId + "'" : "IS NULL");
                sequenceSelectCommand.Transaction = insertTransaction;

                sequenceSelectCommand.Parameters.Add("@name", DbType.String).Value = sequence.Name;
                sequenceSelectCommand.Parameters.Add("@parent_id", DbType.Int32).Value = parentId;

                using SQLiteDataReader reader = sequenceSelectCommand.ExecuteReader();

                sequenceFound = reader.Read();

                if (sequenceFound)
                {
                    sequenceId = reader.GetInt32(0);
                    result.Add(new SequenceData() { SequenceId = sequenceId, SequenceNumber = sequence.Number });
                }
            }
            if (!sequenceFound)
            {
                using (SQLiteCommand sequenceAddCommand = new SQLiteCommand())
                {
                    if (_inserting)
                    {
                        sequenceAddCommand.Connection = insertConn;
                        sequenceAddCommand.Transaction = insertTransaction;
                    }
                    else
                    {
                        sequenceAddCommand.Connection = conn;
                    }
                    // lang is written only when the sequence is created; a found sequence keeps
                    // its stored language.
                    sequenceAddCommand.CommandText = "insert into " + tableName + " (name, parent_id, lang) values (@name, @parent_id, @lang)";

                    sequenceAddCommand.Parameters.Add("@name", DbType.String).Value = sequence.Name;
                    sequenceAddCommand.Parameters.Add("@parent_id", DbType.Int32).Value = parentId;
                    sequenceAddCommand.Parameters.Add("@lang", DbType.String).Value = sequence.Language;

                    sequenceAddCommand.ExecuteNonQuery();

                    sequenceId = (int)sequenceAddCommand.Connection.LastInsertRowId;
                    result.Add(new SequenceData() { SequenceId = sequenceId, SequenceNumber = sequence.Number });
                }
            }
            if (sequence.SubSections.Count > 0)
            {
                foreach (SequenceType subsequence in sequence.SubSections)
                {
                    // sequenceId holds the found or new id at this point, so children are looked
                    // up and created under this sequence.
                    result.AddRange(AddSequence(subsequence, sequenceId, tableName));
                }
            }
            return result;
        }

        /// <summary>
        /// Adds one link row with the number inside the sequence; a null number is passed as a null
        /// value, and there is no duplicate check.
        /// </summary>
        public void AddBookSequence(int bookId, int sequenceId, int? sequenceNumber, string tableName)
        {
            using (SQLiteCommand sequenceAddCommand = new SQLiteCommand())
            {
                if (_inserting)
                {
                    sequenceAddCommand.Connection = insertConn;
                    sequenceAddCommand.Transaction = insertTransaction;
                }
                else
                {
                    sequenceAddCommand.Connection = conn;
                }
                sequenceAddCommand.CommandText = "insert into " + tableName + " (book_id, sequence_id, sequence_number) values (@book_id, @sequence_id, @sequence_number)";
                sequenceAddCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                sequenceAddCommand.Parameters.Add("@sequence_id", DbType.Int32).Value = sequenceId;
                sequenceAddCommand.Parameters.Add("@sequence_number", DbType.Int32).Value = sequenceNumber;
                sequenceAddCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Find-or-insert for source title-info authors, in the pattern of AddAuthor; linking them
        /// to the book is a separate call.
        /// </summary>
        public int AddSrctitleinfoAuthor(AuthorType author)
        {
            int authorId = 0;
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = FB2LibDBUtils.GetAuthorSearchString(author, "srctitleinfo_author");
                using var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    authorId = reader.GetInt32(0);
                    return authorId;
                }
            }
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                FillAuthorAddCommandParameters(command, author, "srctitleinfo_author");
                command.ExecuteNonQuery();
                authorId = (int)command.Connection.LastInsertRowId;
            }
            return authorId;
        }

        /// <summary>
        /// Find-or-insert for document-info authors, in the pattern of AddAuthor.
        /// </summary>
        public int AddDocumentinfoAuthor(AuthorType author)
        {
            int authorId;
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = FB2LibDBUtils.GetAuthorSearchString(author, "documentinfo_author");
                command.Transaction = insertTransaction;
                using var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    authorId = reader.GetInt32(0);
                    return authorId;
                }
            }
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                FillAuthorAddCommandParameters(command, author, "documentinfo_author");
                command.ExecuteNonQuery();
                authorId = (int)command.Connection.LastInsertRowId;
            }
            return authorId;
        }

        /// <summary>
        /// Each source URL of the document is its own row; GetBook reads them all back into
        /// SourceUrLs when Body is asked for.
        /// </summary>
        public void AddDocumentinfoSrcUrl(int bookId, string srcUrl)
        {
            using(SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = $"insert into documentinfo_src_url (book_id, url) values (@book_id, @url)";
                command.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                command.Parameters.Add("@url", DbType.String).Value = srcUrl;
                command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Find-or-insert for document-info publishers, in the pattern of AddAuthor;
        /// AddBookDocumentinfoPublisher then links the returned id.
        /// </summary>
        public int AddDocumentinfoPublisher(AuthorType publisher)
        {
            int publisherId;
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = FB2LibDBUtils.GetAuthorSearchString(publisher, "documentinfo_publisher");
                using var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    publisherId = reader.GetInt32(0);
                    return publisherId;
                }
            }
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                FillAuthorAddCommandParameters(command, publisher, "documentinfo_publisher");
                command.ExecuteNonQuery();
                publisherId = (int)command.Connection.LastInsertRowId;
            }
            return publisherId;
        }

        /// <summary>
        /// The link table and column are fixed here, unlike the author link methods that take
        /// tableName, and there is no duplicate check.
        /// </summary>
        public void AddBookDocumentinfoPublisher(int bookId, int publisherId)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandType = CommandType.Text;
                command.CommandText = "insert into book_documentinfo_publisher (book_id, documentinfo_publisher_id) values (@book_id, @publisher_id)";
                command.Transaction = insertTransaction;
                command.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                command.Parameters.Add("@publisher_id", DbType.Int32).Value = publisherId;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores one custom info entry for a book; GetBook adds each row back as an
        /// ItemCustomInfo.
        /// </summary>
        public void AddCustomInfo(int newBookId, string info, string infoType)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = "insert into custom_info (book_id, info, info_type) VALUES (@book_id, @info, @info_type);";
                command.Parameters.Add("@book_id", DbType.Int32).Value = newBookId;
                command.Parameters.Add("@info", DbType.String).Value = info;
                command.Parameters.Add("@info_type", DbType.String).Value = infoType;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores one binary of a book. The content type is stored as the enum's integer value and
        /// cast back in GetBook and GetBinary, so enum members must keep their numbers; binary_id
        /// is the key covers are looked up by.
        /// </summary>
        public void AddBinary(int newBookId, BinaryItem item)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                    command.Transaction = insertTransaction;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = "insert into binary_data (book_id, content_type, binary_id, binary_data) values (@book_id, @content_type, @binary_id, @binary_data);";
                command.Transaction = insertTransaction;
                command.Parameters.Add("@book_id", DbType.Int32).Value = newBookId;
                command.Parameters.Add("@content_type", DbType.Int32).Value = (int)item.ContentType;
                command.Parameters.Add("@binary_id", DbType.String).Value = item.Id;
                command.Parameters.Add("@binary_data", DbType.Binary).Value = item.BinaryData;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds a user on conn; the password hash is stored as given and the rights as a 16-bit
        /// value.
        /// </summary>
        public void AddUser(string userName, string passwordHash, short rights)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = "insert into users (username, password_hash, rights) values (@username, @password_hash, @rights);";
                command.Parameters.Add("@username", DbType.String).Value = userName;
                command.Parameters.Add("@password_hash", DbType.String).Value = passwordHash;
                command.Parameters.Add("@rights", DbType.Int16).Value = rights;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Marks a book for later reading for the current user; GetAuthorBooks reports it through
        /// its read_later column.
        /// </summary>
        public void AddBookToReadLater(int bookId)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $"insert into read_later (user_id, book_id) values ({_DB.CurrentUser.Id}, {bookId});";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Marks an author for the current user; GetAuthors and GetAuthor(int, ref DataRow) report
        /// it as marked.
        /// </summary>
        public void AddAuthorMark(int authorId)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $"insert into author_mark (user_id, author_id) values ({_DB.CurrentUser.Id}, {authorId});";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Records a login token for a user, on insertConn during an import like the other session
        /// methods; GetUserSessionData finds it again through the same Guid binding.
        /// </summary>
        public void AddUserSession(int userId, Guid token, DateTime dateIssued)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = inserting ? insertConn : conn;
                command.CommandText = "insert into user_sessions (user_id, token, issue_date) values (@user_id, @token, @issue_date)";
                command.Parameters.Add("@user_id", DbType.Int32).Value = userId;
                command.Parameters.Add("@token", DbType.Guid).Value = token;
                command.Parameters.Add("@issue_date", DbType.DateTime).Value = dateIssued;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sets the insert text and parameters for an author-like table. Only titleinfo_author has
        /// photo, info and bibliographia columns, so both the text and the extra parameters depend
        /// on tableName. Empty or missing texts become DBNull.
        /// </summary>
        public static void FillAuthorAddCommandParameters(SQLiteCommand command, AuthorType author, string tableName)
        {
            if (tableName == "titleinfo_author")
                command.CommandText = "insert into " + tableName + " (first_name, middle_name, last_name, nickname, email, home_page, photo, info, bibliographia, uid)" +
                                      @"values (@first_name, @middle_name, @last_name, @nickname, @email, @home_page, @photo, @info, @bibliographia, @uid);";
            else
                command.CommandText = "insert into " + tableName + " (first_name, middle_name, last_name, nickname, email, home_page, uid)" +
                                      @"values (@first_name, @middle_name, @last_name, @nickname, @email, @home_page, @uid);";

            command.Parameters.Add("@first_name", DbType.String).Value = !string.IsNullOrEmpty(author.FirstName?.Text) ? author.FirstName.Text : DBNull.Value;
            command.Parameters.Add("@middle_name", DbType.String).Value = !string.IsNullOrEmpty(author.MiddleName?.Text) ? author.MiddleName.Text : DBNull.Value;
            command.Parameters.Add("@last_name", DbType.String).Value = !string.IsNullOrEmpty(author.LastName?.Text) ? author.LastName.Text : DBNull.Value;
            command.Parameters.Add("@nickname", DbType.String).Value = !string.IsNullOrEmpty(author.NickName?.Text) ? author.NickName.Text : DBNull.Value;
            command.Parameters.Add("@email", DbType.String).Value = !string.IsNullOrEmpty(author.EMail?.Text) ? author.EMail.Text : DBNull.Value;
            command.Parameters.Add("@home_page", DbType.String).Value = !string.IsNullOrEmpty(author.HomePage?.Text) ? author.HomePage.Text : DBNull.Value;
            if (tableName == "titleinfo_author")
            {
                command.Parameters.Add("@photo", DbType.Binary).Value = author.Photo != null ? author.Photo.BinaryData : DBNull.Value;
                command.Parameters.Add("@info", DbType.String).Value = !string.IsNullOrEmpty(author.Info?.Text) ? author.Info.Text : DBNull.Value;
                command.Parameters.Add("@bibliographia", DbType.String).Value = !string.IsNullOrEmpty(author.Bibliographia?.Text) ? author.Bibliographia.Text : DBNull.Value;
            }
            command.Parameters.Add("@uid", DbType.String).Value = !string.IsNullOrEmpty(author.UID?.Text) ? author.UID.Text : DBNull.Value;
        }

        #endregion AddData

        #region GetData

        /// <summary>
        /// Loads every titleinfo_author row into tbAuthors with a display name, the number of
        /// linked books and whether the current user marked the author, sorted by display name.
        /// </summary>
        public void GetAuthors()
        {
            using var command = conn.CreateCommand();
            command.CommandType = CommandType.Text;
            // The display name: a first name without a last name shows alone; with no last, first
            // or middle name, the nickname or an empty string shows; otherwise "Last, First
            // Middle" plus " (Nickname)" when there is one. For example last Smith, first John, no
            // middle name and nickname JS give "Smith, John  (JS)", the empty middle name leaving
            // two spaces.
            command.CommandText =
                $@"
SELECT 
    ti.ID AS ID,
    CASE
        WHEN ti.FIRST_NAME IS NOT NULL AND ti.LAST_NAME IS NULL THEN ti.FIRST_NAME
        WHEN ti.LAST_NAME IS NULL AND ti.FIRST_NAME IS NULL AND ti.MIDDLE_NAME IS NULL THEN COALESCE(ti.NICKNAME, '')
        ELSE (COALESCE(ti.LAST_NAME, '') || ', ' || COALESCE(ti.FIRST_NAME, '') || ' ' || COALESCE(ti.MIDDLE_NAME, '') ||
              CASE 
                  WHEN ti.NICKNAME = '' OR ti.NICKNAME IS NULL THEN ''
                  ELSE ' (' || ti.NICKNAME || ')'
              END)
    END AS AUTHOR,
    COALESCE((SELECT COUNT(*) FROM BOOK_TITLEINFO_AUTHOR WHERE AUTHOR_ID = ti.ID), 0) AS BOOKCOUNT,
    (SELECT COUNT(*) FROM author_mark am WHERE am.author_id = ti.ID AND am.user_id = {_DB.CurrentUser.Id}) > 0 AS marked
FROM 
    TITLEINFO_AUTHOR ti
ORDER BY 
    AUTHOR ASC;";

            command.Prepare();
            try
            {
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        _DB.tbAuthors.Load(reader);
                    }
                    catch
                    {
                        // A load error becomes BadDataException, but the outer catch wraps every
                        // exception, so the caller sees ConnectionErrorException with it as the
                        // inner exception.
                        throw new BadDataException();
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new ConnectionErrorException(ex);
            }
        }

        /// <summary>
        /// Appends all users to tbUsers; select * is read by position, so the users columns must
        /// stay in the order id, username, password_hash, rights. The first row that cannot be read
        /// stops the load with BadDataException.
        /// </summary>
        public void GetUsers()
        {
            using var command = conn.CreateCommand();
            command.CommandText = $"select * from users;";
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    try
                    {
                        var row = _DB.tbUsers.NewRow();
                        row["id"] = reader.GetInt32(0);
                        row["username"] = reader.GetString(1);
                        row["passwordHash"] = reader.GetString(2);
                        row["rights"] = reader.GetInt32(3);
                        _DB.tbUsers.Rows.Add(row);
                    }
                    catch (Exception ex)
                    {
                        throw new BadDataException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the full author row parsed by FB2LibDBUtils.ParseAuthor; for an unknown id it
        /// returns an empty AuthorType, not null.
        /// </summary>
        public AuthorType GetAuthor(int authorId, bool getExtraData)
        {
            AuthorType author = new AuthorType();

            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.CommandText = "select * from titleinfo_author where id = @id";
                command.Parameters.Add("@id", DbType.Int32).Value = authorId;

                using SQLiteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    author = FB2LibDBUtils.ParseAuthor(reader, getExtraData, "author");
                }
            }
            return author;
        }

        /// <summary>
        /// Fills one tbAuthors row with the same display-name, book-count and mark rules as
        /// GetAuthors. When no row matches or a column cannot be read, the exception is caught and
        /// the row keeps the values it held.
        /// </summary>
        public void GetAuthor(int authorId, ref DataRow tbAuthorsRow)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                if (_inserting)
                {
                    cmd.Connection = insertConn;
                    cmd.Transaction = insertTransaction;
                }
                else
                {
                    cmd.Connection = conn;
                }
                cmd.CommandText =
                    $@"
SELECT 
    ti.ID AS ID,
    CASE
        WHEN ti.FIRST_NAME IS NOT NULL AND ti.LAST_NAME IS NULL THEN ti.FIRST_NAME
        WHEN ti.LAST_NAME IS NULL AND ti.FIRST_NAME IS NULL AND ti.MIDDLE_NAME IS NULL THEN COALESCE(ti.NICKNAME, '')
        ELSE (COALESCE(ti.LAST_NAME, '') || ', ' || COALESCE(ti.FIRST_NAME, '') || ' ' || COALESCE(ti.MIDDLE_NAME, '') ||
              CASE 
                  WHEN ti.NICKNAME = '' OR ti.NICKNAME IS NULL THEN ''
                  ELSE ' (' || ti.NICKNAME || ')'
              END)
    END AS AUTHOR,
    COALESCE((SELECT COUNT(*) FROM BOOK_TITLEINFO_AUTHOR WHERE AUTHOR_ID = ti.ID), 0) AS BOOKCOUNT,
    (SELECT COUNT(*) FROM author_mark am WHERE am.author_id = ti.ID AND am.user_id = {_DB.CurrentUser.Id}) > 0 AS marked
FROM 
    TITLEINFO_AUTHOR ti
WHERE ti.ID = @author_id
ORDER BY 
    AUTHOR ASC;";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@author_id", authorId);
                using SQLiteDataReader reader = cmd.ExecuteReader();
                reader.Read();
                try
                {
                    string author = reader.GetString(1);
                    int bookcount = reader.GetInt32(2);
                    tbAuthorsRow["id"] = authorId;
                    tbAuthorsRow["author"] = author;
                    tbAuthorsRow["bookCount"] = bookcount;
                    tbAuthorsRow["marked"] = reader.GetBoolean(3);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Appends one row per book of the author to tbAuthorBooks, with read_later computed for
        /// userId rather than for the current user; positions follow the SELECT order of
        /// getAuthorBooksCommand.
        /// </summary>
        public void GetAuthorBooks(int authorId, int userId)
        {
            getAuthorBooksCommand.Parameters["@author_id"].Value = authorId;
            getAuthorBooksCommand.Parameters["@user_id"].Value = userId;
            using (SQLiteDataReader reader = getAuthorBooksCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    DataRow tbAuthorBooksRow = _DB.tbAuthorBooks.NewRow();
                    tbAuthorBooksRow["id"] = reader.GetInt32(0);
                    // read_later arrives as the 1 or 0 of the comparison in the query and is read
                    // as a bool.
                    tbAuthorBooksRow["read_later"] = reader.GetBoolean(1);
                    tbAuthorBooksRow["bookTitle"] = reader.GetString(2);
                    if (reader["genres"].GetType() != typeof(DBNull))
                    {
                        tbAuthorBooksRow["genres"] = reader.GetString(3);
                    }
                    else
                    {
                        tbAuthorBooksRow["genres"] = "";
                    }
                    tbAuthorBooksRow["size"] = reader.GetInt32(4);
                    tbAuthorBooksRow["lang"] = reader.GetString(5);
                    tbAuthorBooksRow["version"] = reader.GetFloat(6);
                    _DB.tbAuthorBooks.Rows.Add(tbAuthorBooksRow);
                }
            }
        }

        /// <summary>
        /// Loads the books linked to one genre into tbGenreBooks; any load error becomes
        /// BadDataException.
        /// </summary>
        public void GetGenreBooks(int genreId)
        {
            getGenreBooksCommand.Parameters["@genre_id"].Value = genreId;
            using (SQLiteDataReader reader = getGenreBooksCommand.ExecuteReader())
            {
                try
                {
                    _DB.tbGenreBooks.Load(reader);
                }
                catch (Exception ex)
                {
                    throw new BadDataException(ex);
                }
                reader.Close();
            }
        }

        /// <summary>
        /// The description columns are always loaded. Options only add parts: Body parses the
        /// stored body, and Authors, Genres, Cover and Sequences each fill their own part.
        /// </summary>
        public FB2File GetBook(int bookId, GetBookOptions options)
        {
            FB2File book = new FB2File();

            #region Full book

            // With Body the stored body is parsed first, then every linked table that only a full
            // book needs is read; the description region below runs afterwards and sets the header
            // fields again from the book row.
            if (options.HasFlag(GetBookOptions.Body))
            {
                using (SQLiteCommand bodySelectCommand = new SQLiteCommand(conn))
                {
                    bodySelectCommand.CommandType = CommandType.Text;
                    bodySelectCommand.CommandText = "SELECT id, body FROM book WHERE id = @book_id;";
                    bodySelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                    using SQLiteDataReader bodyReader = bodySelectCommand.ExecuteReader();
                    try
                    {
                        // The body is gzip data as written by AddBookData; it is fully inflated
                        // into memory before the XML is parsed. Any failure in reading, inflating
                        // or parsing becomes BadDataException.
                        while (bodyReader.Read())
                        {
                            using (MemoryStream ms = new MemoryStream((byte[])bodyReader["body"]))
                            {
                                using (GZipStream stream = new GZipStream(ms, CompressionMode.Decompress))
                                {
                                    using (MemoryStream uncompressedMemory = new MemoryStream())
                                    {
                                        stream.CopyTo(uncompressedMemory);
                                        uncompressedMemory.Seek(0, SeekOrigin.Begin);
                                        using (var reader = XmlReader.Create(uncompressedMemory))
                                        {
                                            XDocument document = XDocument.Load(reader);
                                            book.Load(document, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        throw new BadDataException();
                    }
                }

                using (SQLiteCommand selectImagesCommand = conn.CreateCommand())
                {
                    // All binaries of the book go into Images keyed by binary_id; column 2 repeats
                    // binary_id, and that copy is the one read.
                    selectImagesCommand.CommandText = "select binary_id, content_type, binary_id, binary_data from binary_data where book_id = @book_id;";
                    selectImagesCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                    using (var imgReader = selectImagesCommand.ExecuteReader())
                    {
                        while (imgReader.Read())
                        {
                            ContentTypeEnum content_type = (ContentTypeEnum)imgReader.GetInt32(1);
                            string id = imgReader.GetString(2);
                            Byte[] data = (Byte[])imgReader["binary_data"];
                            book.Images.Add(id, new BinaryItem(data, id, content_type));
                        }
                    }
                }

                using SQLiteCommand customInfoSelectCommand = new SQLiteCommand(conn);
                customInfoSelectCommand.CommandType = CommandType.Text;
                customInfoSelectCommand.Connection = conn;
                // Custom info, document authors, source authors, translators, publishers, source
                // genres and source URLs are read only with Body; title authors and genres come
                // from their own flags further down.
                customInfoSelectCommand.CommandText = @"
SELECT custom_info.id AS id,
	   info,
	   info_type
  FROM custom_info
 WHERE custom_info.book_id = @book_id;";

                {
                    customInfoSelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                    using var customInfoReader = customInfoSelectCommand.ExecuteReader();
                    while (customInfoReader.Read())
                    {
                        string info = customInfoReader.GetString(1);
                        string infoType = customInfoReader.GetString(2);
                        book.CustomInfo.Add(new ItemCustomInfo(info, infoType));
                    }
                }

                using SQLiteCommand documentInfoAuthorsSelectCommand = new SQLiteCommand(conn);
                documentInfoAuthorsSelectCommand.CommandType = CommandType.Text;
                documentInfoAuthorsSelectCommand.CommandText = @"
SELECT documentinfo_author.id AS id,
	   first_name,
	   middle_name,
	   last_name,
	   nickname,
	   email,
	   home_page,
	   uid
  FROM documentinfo_author
	   LEFT JOIN
	   book_documentinfo_author ON documentinfo_author.id = book_documentinfo_author.author_id
 WHERE book_documentinfo_author.book_id = @book_id;";

                {
                    documentInfoAuthorsSelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                    using SQLiteDataReader documentInfoAuthorsReader = documentInfoAuthorsSelectCommand.ExecuteReader();
                    while (documentInfoAuthorsReader.Read())
                    {
                        book.DocumentInfo.DocumentAuthors.Add(FB2LibDBUtils.ParseAuthor(documentInfoAuthorsReader, false, "author"));
                    }
                }

                using SQLiteCommand srctitleinfoAuthorsSelectCommand = new SQLiteCommand(conn)
                {
                    CommandText = @"
SELECT srctitleinfo_author.id AS id,
	   first_name,
	   middle_name,
	   last_name,
	   nickname,
	   email,
	   home_page,
	   uid
  FROM srctitleinfo_author
	   LEFT JOIN
	   book_srctitleinfo_author ON book_srctitleinfo_author.author_id = srctitleinfo_author.id
 WHERE book_srctitleinfo_author.book_id = @book_id;",
                    CommandType = CommandType.Text,
                };

                {
                    srctitleinfoAuthorsSelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                    using var srcTitleInfoAuthorsReader = srctitleinfoAuthorsSelectCommand.ExecuteReader();
                    while (srcTitleInfoAuthorsReader.Read())
                    {
                        book.SourceTitleInfo.BookAuthors.Add(FB2LibDBUtils.ParseAuthor(srcTitleInfoAuthorsReader, false, "author"));
                    }
                }

                using SQLiteCommand titleInfoTranslatorsSelectCommand = new SQLiteCommand(conn)
                {
                    CommandText = @"
SELECT translator.id AS id,
	   first_name,
	   middle_name,
	   last_name,
	   nickname,
	   email,
	   home_page,
	   uid
  FROM translator
	   LEFT JOIN
	   book_titleinfo_translator ON book_titleinfo_translator.translator_id = translator.id
 WHERE book_titleinfo_translator.book_id = @book_id;",
                    CommandType = CommandType.Text,
                };

                {
                    titleInfoTranslatorsSelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                    using var translatorsReader = titleInfoTranslatorsSelectCommand.ExecuteReader();
                    while (translatorsReader.Read())
                    {
                        book.TitleInfo.Translators.Add(FB2LibDBUtils.ParseAuthor(translatorsReader, false, "translator"));
                    }
                }

                //documentinfo_publishers
                using (SQLiteCommand documentinfoPublishersSelectCommand = new SQLiteCommand(conn))
                {
                    documentinfoPublishersSelectCommand.CommandType = CommandType.Text;
                    documentinfoPublishersSelectCommand.CommandText = @"
SELECT documentinfo_publisher.id AS id,
	   first_name,
	   middle_name,
	   last_name,
	   nickname,
	   email,
	   home_page,
	   uid
  FROM documentinfo_publisher
	   LEFT JOIN
	   book_documentinfo_publisher ON documentinfo_publisher.id = book_documentinfo_publisher.documentinfo_publisher_id
 WHERE book_documentinfo_publisher.book_id = @book_id;";

                    {
                        documentinfoPublishersSelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                        using SQLiteDataReader documentInfoPublishersReader = documentinfoPublishersSelectCommand.ExecuteReader();
                        while (documentInfoPublishersReader.Read())
                        {
                            book.DocumentInfo.DocumentPublishers.Add(FB2LibDBUtils.ParseAuthor(documentInfoPublishersReader, false, "publisher"));
                        }
                    }
                }

                using (SQLiteCommand srctitleinfoGenresSelectCommand = new SQLiteCommand(conn))
                {
                    // The same lang condition in the LEFT JOIN applies here, so source genres
                    // without a name in currentLang come with a null name.
                    srctitleinfoGenresSelectCommand.CommandText = @"
SELECT 
    g.genre AS id,
    gn.name AS name,
    bg.[match] as [match]
FROM 
    book_srctitleinfo_genre bg
JOIN 
    genres g ON bg.genre_id = g.id
LEFT JOIN 
    genre_names gn ON g.id = gn.genre_id and gn.lang = @lang
WHERE 
    bg.book_id = @book_id;";
                    srctitleinfoGenresSelectCommand.CommandType = CommandType.Text;
                    srctitleinfoGenresSelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                    srctitleinfoGenresSelectCommand.Parameters.Add("@lang", DbType.String).Value = currentLang;

                    using var srctitleinfoGenresReader = srctitleinfoGenresSelectCommand.ExecuteReader();
                    while (srctitleinfoGenresReader.Read())
                    {
                        string id = "";
                        string name = "";
                        int match = 0;
                        if (srctitleinfoGenresReader["id"].GetType() != typeof(DBNull))
                        {
                            id = srctitleinfoGenresReader["id"] as string;
                        }
                        if (srctitleinfoGenresReader["name"].GetType() != typeof(DBNull))
                        {
                            name = srctitleinfoGenresReader["name"] as string;
                        }
                        if (srctitleinfoGenresReader["match"].GetType() != typeof(DBNull))
                        {
                            match = srctitleinfoGenresReader.GetInt32(2);
                        }
                        book.SourceTitleInfo.Genres.Add(new TitleGenreType(id, name, match));
                    }
                }

                using (SQLiteCommand srcurlSelectCommand = new SQLiteCommand(conn))
                {
                    srcurlSelectCommand.CommandText = @"
SELECT url
  FROM documentinfo_src_url
 WHERE book_id = @book_id";
                    srcurlSelectCommand.Parameters.Add("book_id", DbType.Int32).Value = bookId;
                    {
                        using var srcurlReader = srcurlSelectCommand.ExecuteReader();
                        while (srcurlReader.Read())
                        {
                            book.DocumentInfo.SourceUrLs.Add(srcurlReader.GetString(srcurlReader.GetOrdinal("url")));
                        }
                    }
                }
            }
            else
            {
                // Without Body, the book starts empty and gets only the parts requested by the
                // other flags.
                book = new FB2File();
            }

            #endregion Full book

            #region Book description

            // Runs for every set of options, so even without any flag the book's description is
            // returned; for an unknown id the description part stays unfilled.
            getBookDescriptionCommand.Parameters["@book_id"].Value = bookId;

            using (SQLiteDataReader reader = getBookDescriptionCommand.ExecuteReader())
            {
                if (reader.Read())
                {
                    book.ID = reader.GetInt32(reader.GetOrdinal("id"));
                    // BookTitle is always created, holding null text when the column is NULL.
                    book.TitleInfo.BookTitle = new TextInfoType(book.TitleInfo, reader["titleinfo_book_title"] as string);
                    if (reader["titleinfo_keywords"].GetType() != typeof(DBNull))
                    {
                        book.TitleInfo.Keywords = new TextInfoType(book.TitleInfo, reader["titleinfo_keywords"] as string);
                    }
                    if (reader["titleinfo_annotation"].GetType() != typeof(DBNull))
                    {
                        book.TitleInfo.Annotation = new AnnotationItem();
                        book.TitleInfo.Annotation.Load(XElement.Parse(reader["titleinfo_annotation"] as string));
                    }
                    if (reader["titleinfo_date"].GetType() != typeof(DBNull))
                    {
                        book.TitleInfo.BookDate = new DateItem(reader["titleinfo_date"] as string);
                    }
                    if (reader["titleinfo_date_value"].GetType() != typeof(DBNull))
                    {
                        book.TitleInfo.BookDate.DateValue = reader.GetDateTime(reader.GetOrdinal("titleinfo_date_value"));
                    }
                    book.TitleInfo.Language = reader["titleinfo_lang"] as string;
                    book.TitleInfo.SrcLanguage = reader["titleinfo_src_lang"] as string;


                    if (reader["srctitleinfo_book_title"].GetType() != typeof(DBNull))
                    {
                        book.SourceTitleInfo.BookTitle = new TextInfoType(book.TitleInfo, reader["srctitleinfo_book_title"] as string);
                    }
                    if (reader["srctitleinfo_annotation"].GetType() != typeof(DBNull))
                    {
                        book.SourceTitleInfo.Annotation = new AnnotationItem();
                        book.SourceTitleInfo.Annotation.Load(XElement.Parse(reader["srctitleinfo_annotation"] as string));
                    }
                    if (reader["srctitleinfo_keywords"].GetType() != typeof(DBNull))
                    {
                        book.SourceTitleInfo.Keywords = new TextInfoType(book.TitleInfo, reader["srctitleinfo_keywords"] as string);
                    }
                    if (reader["srctitleinfo_date"].GetType() != typeof(DBNull))
                    {
                        book.SourceTitleInfo.BookDate = new DateItem(reader["srctitleinfo_date"] as string);
                    }
                    if (reader["srctitleinfo_date_value"].GetType() != typeof(DBNull))
                    {
                        book.SourceTitleInfo.BookDate.DateValue = reader.GetDateTime(reader.GetOrdinal("srctitleinfo_date_value"));
                    }
                    book.SourceTitleInfo.Language = reader["srctitleinfo_lang"] as string;
                    book.SourceTitleInfo.SrcLanguage = reader["srctitleinfo_src_lang"] as string;


                    if (reader["documentinfo_program_used"].GetType() != typeof(DBNull))
                    {
                        book.DocumentInfo.ProgramUsed2Create = new TextFieldType(reader["documentinfo_program_used"] as string);
                    }
                    // DocumentDate is always created, even when documentinfo_date is NULL, and
                    // gets a value only when one is stored.
                    book.DocumentInfo.DocumentDate = new DateItem(reader["documentinfo_date"] as string);
                    if (reader["documentinfo_date_value"].GetType() != typeof(DBNull))
                    {
                        book.DocumentInfo.DocumentDate.DateValue = reader.GetDateTime(reader.GetOrdinal("documentinfo_date_value"));
                    }
                    if (reader["documentinfo_src_ocr"].GetType() != typeof(DBNull))
                    {
                        book.DocumentInfo.SourceOCR = new TextFieldType(reader["documentinfo_src_ocr"] as string);
                    }
                    book.DocumentInfo.ID = reader["documentinfo_id"] as string;

                    if (reader["documentinfo_version"].GetType() != typeof(DBNull))
                    {
                        // REAL columns come back as double; Convert.ToSingle narrows the value to
                        // the float DocumentVersion.
                        book.DocumentInfo.DocumentVersion = Convert.ToSingle(reader["documentinfo_version"]);
                    }

                    if (reader["documentinfo_history"].GetType() != typeof(DBNull))
                    {
                        // History is parsed from the XML text AddBookData stored, with the element
                        // name that ItemDocumentInfo supplies.
                        book.DocumentInfo.History = new AnnotationType() { ElementName = ItemDocumentInfo.GetHistoryElementName() };
                        book.DocumentInfo.History.Load(XElement.Parse(reader["documentinfo_history"] as string));
                    }

                    // PublishInfo is created only when at least one publish column is not NULL, so
                    // a book without publish data keeps the FB2File default.
                    if (reader["publishinfo_book_name"].GetType() != typeof(DBNull) ||
                        reader["publishinfo_publisher"].GetType() != typeof(DBNull) ||
                        reader["publishinfo_city"].GetType() != typeof(DBNull) ||
                        reader["publishinfo_year"].GetType() != typeof(DBNull) ||
                        reader["publishinfo_isbn"].GetType() != typeof(DBNull))
                    {
                        book.PublishInfo = new ItemPublishInfo(book);
                        if (reader["publishinfo_book_name"].GetType() != typeof(DBNull))
                        {
                            book.PublishInfo.BookTitle = new TextInfoType(book.TitleInfo, reader["publishinfo_book_name"] as string);
                        }
                        if (reader["publishinfo_publisher"].GetType() != typeof(DBNull))
                        {
                            book.PublishInfo.Publisher = new TextFieldType(reader["publishinfo_publisher"] as string);
                        }
                        if (reader["publishinfo_city"].GetType() != typeof(DBNull))
                        {
                            book.PublishInfo.City = new TextFieldType(reader["publishinfo_city"] as string);
                        }
                        if (reader["publishinfo_year"].GetType() != typeof(DBNull))
                        {
                            book.PublishInfo.Year = Convert.ToInt32(reader["publishinfo_year"]);
                        }
                        if (reader["publishinfo_isbn"].GetType() != typeof(DBNull))
                        {
                            book.PublishInfo.ISBN = new TextFieldType(reader["publishinfo_isbn"] as string);
                        }
                    }
                }
            }

            #endregion Book description

            #region Authors

            // Title authors come from the prepared query, already ordered by last name.
            if (options.HasFlag(GetBookOptions.Authors)) //authors
            {
                getBookAuthorsCommand.Parameters["@book_id"].Value = bookId;
                using var authorsReader = getBookAuthorsCommand.ExecuteReader();
                while (authorsReader.Read())
                {
                    book.TitleInfo.BookAuthors.Add(FB2LibDBUtils.ParseAuthor(authorsReader, false, "author"));
                }
            }

            #endregion Authors

            #region Genres

            if (options.HasFlag(GetBookOptions.Genres)) //genres
            {
                getGenresCommand.Parameters["@book_id"].Value = bookId;
                using var genresReader = getGenresCommand.ExecuteReader();
                while (genresReader.Read())
                {
                    // id is the genre code; a genre without a name in currentLang gets an empty
                    // name, and a NULL match gives 0.
                    string id = "";
                    string name = "";
                    int match = 0;
                    if (genresReader["id"].GetType() != typeof(DBNull))
                    {
                        id = genresReader["id"] as string;
                    }
                    if (genresReader["name"].GetType() != typeof(DBNull))
                    {
                        name = genresReader["name"] as string;
                    }
                    if (genresReader["match"].GetType() != typeof(DBNull))
                    {
                        match = genresReader.GetInt32(2);
                    }
                    book.TitleInfo.Genres.Add(new TitleGenreType(id, name, match));
                }
            }

            #endregion Genres

            #region Cover

            // Title-info covers use the stored cover id as href as it is.
            if (options.HasFlag(GetBookOptions.Cover)) //cover
            {
                using var coverSelectCommand = conn.CreateCommand();
                coverSelectCommand.CommandText = "select cover_id from book_titleinfo_cover where book_id = @book_id;";
                coverSelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;

                using var reader = coverSelectCommand.ExecuteReader();
                while (reader.Read())
                {
                    // The CoverPage is created on the first cover row, so a book without covers
                    // keeps Cover null.
                    if (book.TitleInfo.Cover == null)
                    {
                        book.TitleInfo.Cover = new CoverPage();
                    }
                    InlineImageItem item = new InlineImageItem() { HRef = reader.GetString(0) };
                    book.TitleInfo.Cover.coverimages.Add(item);
                }
            }

            #endregion Cover

            #region Srctitleinfo Cover

            if (options.HasFlag(GetBookOptions.Cover)) //cover
            {
                using var coverSelectCommand = conn.CreateCommand();
                coverSelectCommand.CommandText = "select cover_id from book_srctitleinfo_cover where book_id = @book_id;";
                coverSelectCommand.Parameters.Add("@book_id", DbType.Int32).Value = bookId;

                using var reader = coverSelectCommand.ExecuteReader();
                while (reader.Read())
                {
                    if (book.SourceTitleInfo.Cover == null)
                    {
                        book.SourceTitleInfo.Cover = new CoverPage();
                    }
                    // Source title-info covers get "#" put in front of the stored id.
                    InlineImageItem item = new InlineImageItem() { HRef = "#" + reader.GetString(0) };
                    book.SourceTitleInfo.Cover.coverimages.Add(item);
                }
            }

            #endregion Srctitleinfo Cover

            #region Cover images

            // With Body, Images already holds every binary of the book, so cover binaries are
            // fetched one by one only when Body is not requested. A href with no stored binary
            // gives an item with a null Id, which is skipped.
            if (options.HasFlag(GetBookOptions.Cover) && !options.HasFlag(GetBookOptions.Body))
            {
                if (book.TitleInfo.Cover != null)
                {
                    foreach (InlineImageItem item in book.TitleInfo.Cover.coverimages)
                    {
                        BinaryItem coverImage = GetBinary(bookId, item.HRef);
                        if (coverImage.Id != null)
                        {
                            book.Images.Add(coverImage.Id, coverImage);
                        }
                    }
                }

                if (book.SourceTitleInfo.Cover != null)
                {
                    foreach (InlineImageItem item in book.SourceTitleInfo.Cover.coverimages)
                    {
                        BinaryItem coverImage = GetBinary(bookId, item.HRef);
                        if (coverImage.Id != null)
                        {
                            book.Images.Add(coverImage.Id, coverImage);
                        }
                    }
                }
            }

            #endregion Cover images

            #region Sequences

            if (options.HasFlag(GetBookOptions.Sequences)) //sequences
            {
                // A scratch table shaped like the GetBookSequences result; it is reused for the
                // title, source and publish sequences and cleared between them.
                DataTable tbBookSequences = new DataTable();
                tbBookSequences.Columns.Add(new DataColumn("id", typeof(int)));
                tbBookSequences.Columns.Add(new DataColumn("name", typeof(string)));
                tbBookSequences.Columns.Add(new DataColumn("sequence_number", typeof(int)));
                tbBookSequences.Columns.Add(new DataColumn("lang", typeof(string)));
                tbBookSequences.Columns.Add(new DataColumn("parent_id", typeof(int)));

                GetBookSequences(bookId, tbBookSequences, "book_titleinfo_sequence", "titleinfo_sequence");
                if (tbBookSequences.Rows.Count > 0)
                {
                    SequenceType seq = new SequenceType();
                    // SequenceType.LoadFromTable builds the nested sequences from the rows, and
                    // only the resulting SubSections are kept on the book.
                    seq.LoadFromTable(0, tbBookSequences);
                    book.TitleInfo.Sequences = seq.SubSections;
                }

                tbBookSequences.Clear();
                GetBookSequences(bookId, tbBookSequences, "book_srctitleinfo_sequence", "srctitleinfo_sequence");
                if (tbBookSequences.Rows.Count > 0)
                {
                    SequenceType seq = new SequenceType();
                    seq.LoadFromTable(0, tbBookSequences);

                    if (seq.SubSections.Count > 0)
                    {
                        book.SourceTitleInfo.Sequences = seq.SubSections;
                    }
                }

                tbBookSequences.Clear();
                GetBookSequences(bookId, tbBookSequences, "book_publishinfo_sequence", "publishinfo_sequence");
                if (tbBookSequences.Rows.Count > 0)
                {
                    SequenceType seq = new SequenceType();
                    seq.LoadFromTable(0, tbBookSequences);

                    if (seq.SubSections.Count > 0)
                    {
                        // Publish sequences can exist without any publish column set, so
                        // PublishInfo is created here when the description left it null.
                        if (book.PublishInfo == null)
                        {
                            book.PublishInfo = new ItemPublishInfo(book);
                        }
                        book.PublishInfo.Sequences = seq.SubSections;
                    }
                }
            }

            #endregion Sequences

            return book;
        }

        /// <summary>
        /// Ids of the books linked to one author, in no set order.
        /// </summary>
        public List<int> GetAuthorBooksIds(int authorId)
        {
            List<int> result = new List<int>();
            using (SQLiteCommand command = new SQLiteCommand(conn))
            {
                command.CommandText = @"
SELECT book.id AS bookId
  FROM book
	   LEFT JOIN
	   book_titleinfo_author ON book.id = book_titleinfo_author.book_id
 WHERE book_titleinfo_author.author_id = @authorId;";
                command.Parameters.Add("@authorId", DbType.Int32).Value = authorId;
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetInt32(0));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Author ids of one book through the prepared command; an unknown book gives an empty
        /// array.
        /// </summary>
        public int[] GetAuthorsIdByBookId(int bookId)
        {
            getAuthorsIdCommand.Parameters["@book_id"].Value = bookId;
            List<int> result = new List<int>();
            using (SQLiteDataReader reader = getAuthorsIdCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(reader.GetInt32(0));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Numeric genre ids from genres.id, not the genre codes.
        /// </summary>
        public int[] GetGenresIdsByBookId(int bookId)
        {
            List<int> result = new List<int>();
            using (SQLiteCommand command = new SQLiteCommand(conn))
            {
                command.CommandText = "select genre_id from book_titleinfo_genre where book_id = @book_id;";
                command.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetInt32(0));
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Among the given books, the ids whose hash an earlier (lower) id of the same set has.
        /// </summary>
        public int[] GetDuplicatesByHash(int[] booksIds)
        {
            List<int> ids = new List<int>();
            using (SQLiteCommand command = new SQLiteCommand(conn))
            {
                command.CommandText = DuplicatesByHashCte + "select id from cte where rn > 1;";
                // The ids become a JSON array, e.g. {10, 3, 7} gives "[10,3,7]", which json_each
                // expands. If 3 and 10 share a hash, 3 gets rn 1 and 10 gets rn 2, so the result
                // is {10}.
                command.Parameters.Add("@booksIds", DbType.String).Value = "[" + String.Join(",", booksIds) + "]";
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt32(0));
                    }
                }
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Numbers the given books within each hash by id; every one after the first is a duplicate.
        /// Books with no hash are left out.
        /// </summary>
        const string DuplicatesByHashCte = @"
WITH cte AS (
	SELECT id, ROW_NUMBER() OVER (PARTITION BY hash ORDER BY id) AS rn
	FROM book
	WHERE id IN (SELECT value FROM json_each(@booksIds)) AND hash IS NOT NULL
)
";

        /// <summary>
        /// Reads a book's sequence links from bookTableName joined to sourceTableName into
        /// tbBookSequences, whose columns match the aliases. The table names go into the text, so
        /// they must be real table names; a link to a missing sequence row gives NULL name, lang
        /// and parent.
        /// </summary>
        public void GetBookSequences(int bookId, DataTable tbBookSequences, string bookTableName, string sourceTableName)
        {
            using (SQLiteCommand sequenceSelectCommand = new SQLiteCommand(conn))
            {
                sequenceSelectCommand.CommandText = $@"
SELECT {bookTableName}.sequence_id as id,
	   {sourceTableName}.name as name,
	   {bookTableName}.sequence_number as sequence_number,
	   {sourceTableName}.lang as lang,
	   {sourceTableName}.parent_id as parent_id
  FROM {bookTableName}
	   LEFT JOIN
	   {sourceTableName} ON {bookTableName}.sequence_id = {sourceTableName}.id
 WHERE {bookTableName}.book_id = @book_id;";
                sequenceSelectCommand.Parameters.Add("@book_id", DbType.Int32);
                sequenceSelectCommand.Parameters["@book_id"].Value = bookId;
                using SQLiteDataReader reader = sequenceSelectCommand.ExecuteReader();
                tbBookSequences.Load(reader);
            }
        }

        /// <summary>
        /// Loads every genre into tbGenres once, with its name in currentLang or an empty string
        /// and the number of title-info links; the LEFT JOIN keeps genres without books, counted 0
        /// because COUNT skips NULL book ids.
        /// </summary>
        public void GetGenres()
        {
            using var command = new SQLiteCommand();
            command.CommandType = CommandType.Text;
            command.Connection = conn;
            command.CommandText = $@"
SELECT
    g.id as id,
    g.genre AS genre,
    coalesce(gn.name, '') AS name,
    COUNT(bg.book_id) AS bookCount
FROM 
    genres g
LEFT JOIN 
    genre_names gn ON g.id = gn.genre_id AND gn.lang = '{currentLang}'
LEFT JOIN 
    book_titleinfo_genre bg ON g.id = bg.genre_id
GROUP BY 
    g.id, g.genre, gn.name;";
            using SQLiteDataReader reader = command.ExecuteReader();
            {
                try
                {
                    _DB.tbGenres.Load(reader);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        #region Sequences

        /// <summary>
        /// Replaces tbSequences with every sequence row; the table is cleared first, so nothing
        /// from an earlier load remains.
        /// </summary>
        public void GetSequences()
        {
            using SQLiteDataReader reader = getSequencesCommand.ExecuteReader();
            _DB.tbSequences.Clear();
            _DB.tbSequences.Load(reader);
        }

        /// <summary>
        /// Puts each stored parameter of the current user into dbSettings through its indexer, then
        /// clears settingsChanged so an immediate SaveSettings writes nothing. Parameters without a
        /// row keep whatever dbSettings already held.
        /// </summary>
        public void GetSettings(DBSettings dbSettings)
        {
            getSettingsCommand.Parameters["@userId"].Value = _DB.CurrentUser.Id;
            using SQLiteDataReader reader = getSettingsCommand.ExecuteReader();
            while (reader.Read())
            {
                string param = reader.GetString(0);
                // A NULL value is handed to the settings as an empty string.
                string value = reader["value"].GetType() != typeof(DBNull) ? reader.GetString(1) : "";
                dbSettings[param] = value;
            }
            dbSettings.settingsChanged = false;
        }

        #endregion Sequences

        /// <summary>
        /// COUNT returns an SQLite integer boxed as Int64, hence the long cast.
        /// </summary>
        public long GetBooksCount()
        {
            using var command = new SQLiteCommand();
            command.CommandType = CommandType.Text;
            command.Connection = conn;
            command.CommandText = "select count (id) from book;";
            return (long)command.ExecuteScalar();
        }

        public long GetAuthorsCount()
        {
            using var command = new SQLiteCommand();
            command.CommandType = CommandType.Text;
            command.Connection = conn;
            command.CommandText = "select count (id) from titleinfo_author;";
            return (long)command.ExecuteScalar();
        }

        /// <summary>
        /// Database size in bytes as text: page count times page size, e.g. 1000 pages of 4096
        /// bytes give "4096000".
        /// </summary>
        public string GetDBSize()
        {
            using var command = new SQLiteCommand();
            command.CommandType = CommandType.Text;
            command.Connection = conn;
            command.CommandText = "SELECT page_count * page_size as size FROM pragma_page_count(), pragma_page_size();";
            return command.ExecuteScalar().ToString();
        }

        /// <summary>
        /// Returns the binary with that id for the book; when none matches, the BinaryItem stays
        /// empty with a null Id, which GetBook checks. If several rows match, the last one read
        /// wins.
        /// </summary>
        public BinaryItem GetBinary(int bookId, string binaryId)
        {
            BinaryItem result = new BinaryItem();
            using var command = conn.CreateCommand();
            command.CommandText = "select content_type, binary_id, binary_data from binary_data where book_id = @book_id and binary_id = @binary_id;";
            command.Parameters.Add("@book_id", DbType.Int32).Value = bookId;
            command.Parameters.Add("@binary_id", DbType.String).Value = binaryId;
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.ContentType = (ContentTypeEnum)reader.GetInt32(0);
                result.Id = reader.GetString(1);
                result.BinaryData = (Byte[])reader["binary_data"];
            }
            return result;
        }

        /// <summary>
        /// Book ids, newest (highest) first; count 0 means all of them and any other count becomes
        /// a LIMIT, e.g. count 3 with ids 1 to 10 gives [10, 9, 8]. SQLite treats a negative LIMIT
        /// as no limit.
        /// </summary>
        public int[] GetBooksIds(int count)
        {
            using var command = new SQLiteCommand() { Connection = conn };
            if (count == 0)
                command.CommandText = "SELECT book.id FROM book order by id desc;";
            else
                command.CommandText = "SELECT book.id FROM book order by id desc LIMIT @count;";
            if (count != 0)
                command.Parameters.Add("@count", DbType.Int32).Value = count;
            List<int> ids = new List<int>();
            using SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                ids.Add(reader.GetInt32(0));
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Same rules as GetBooksIds, for titleinfo_author ids.
        /// </summary>
        public int[] GetAuthorsIds(int count)
        {
            List<int> ids = new List<int>();
            using var command = new SQLiteCommand() { Connection = conn };
            if (count == 0)
                command.CommandText = "select id from titleinfo_author order by id desc;";
            else
            {
                command.CommandText = "select id from titleinfo_author order by id desc LIMIT @count;";
                command.Parameters.Add("@count", DbType.Int32).Value = count;
            }
            using SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                ids.Add(reader.GetInt32(0));
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Finds a user by exact username; returns null when there is none, and a row that cannot
        /// be read gives BadDataException.
        /// </summary>
        public User GetUser(string username)
        {
            using var command = new SQLiteCommand();
            command.Connection = inserting ? insertConn : conn;
            command.CommandText = "select id, username, password_hash, rights from users where username = @username;";
            command.Parameters.Add("@username", DbType.String).Value = username;
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    try
                    {
                        return new User()
                        {
                            Id = reader.GetInt32(0),
                            Username = reader.GetString(1),
                            PasswordHash = reader.GetString(2),
                            Rights = (UserRights)reader.GetInt32(3),
                        };
                    }
                    catch (Exception ex)
                    {
                        throw new BadDataException(ex);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Joins the session with its user; for a token that is not stored, reading the empty
        /// reader fails and ends in BadDataException.
        /// </summary>
        public UserSessionData GetUserSessionData(Guid token)
        {
            UserSessionData result = new UserSessionData();
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = inserting ? insertConn : conn;
                command.CommandText = "select users.id, users.username, user_sessions.token, user_sessions.issue_date, users.rights from user_sessions left join users on users.id = user_sessions.user_id where token = @token";
                command.Parameters.Add("@token", DbType.Guid).Value = token;
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    reader.Read();
                    try
                    {
                        result.UserId = reader.GetInt32(0);
                        result.UserName = reader.GetString(1);
                        result.token = reader.GetGuid(2);
                        result.TokenIssueDate = reader.GetDateTime(3);
                        result.UserRights = (UserRights)reader.GetInt32(4);

                    }
                    catch (Exception ex)
                    {
                        throw new BadDataException(ex);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Every book id with exactly this hash, on insertConn during an import; more than one id
        /// means stored duplicates.
        /// </summary>
        public int[] GetBooksByHash(byte[] hash)
        {
            List<int> ids = new List<int>();
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = "select id from book where hash = @hash;";
                command.Parameters.Add("@hash", DbType.Binary).Value = hash;
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt32(0));
                    }
                }
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Books whose hash is NULL, e.g. every book after ClearHashes, which UpdateHash can then
        /// fill one by one.
        /// </summary>
        public int[] GetBooksWithoutHash()
        {
            List<int> ids = new List<int>();
            using (SQLiteCommand command = new SQLiteCommand())
            {
                if (_inserting)
                {
                    command.Connection = insertConn;
                }
                else
                {
                    command.Connection = conn;
                }
                command.CommandText = "select id from book where hash is null;";
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt32(0));
                    }
                }
            }
            return ids.ToArray();
        }

        #endregion GetData

        #region Update data

        /// <summary>
        /// Overwrites the description columns of one book from an FB2File; body, size and hash stay
        /// as they are. A date value of DateTime.MinValue is written as null.
        /// </summary>
        public void UpdateBookData(int bookId, ref FB2File book)
        {
            using SQLiteCommand command = new SQLiteCommand(conn);
            command.CommandText = @"update book set
										titleinfo_book_title = @titleinfo_book_title,
										titleinfo_keywords = @titleinfo_keywords,
										titleinfo_annotation = @titleinfo_annotation,
										titleinfo_date = @titleinfo_date,
										titleinfo_date_value = @titleinfo_date_value,
										titleinfo_lang = @titleinfo_lang,
										titleinfo_src_lang = @titleinfo_src_lang,
										srctitleinfo_book_title = @srctitleinfo_book_title,
										srctitleinfo_annotation = @srctitleinfo_annotation,
										srctitleinfo_keywords = @srctitleinfo_keywords,
										srctitleinfo_date = @srctitleinfo_date,
										srctitleinfo_date_value = @srctitleinfo_date_value,
										srctitleinfo_lang = @srctitleinfo_lang,
										srctitleinfo_src_lang = @srctitleinfo_src_lang,
										documentinfo_program_used = @documentinfo_program_used,
										documentinfo_date = @documentinfo_date,
										documentinfo_date_value = @documentinfo_date_value,
										documentinfo_src_ocr = @documentinfo_src_ocr,
										documentinfo_id = @documentinfo_id,
										documentinfo_version = @documentinfo_version,
										documentinfo_history = @documentinfo_history,
										publishinfo_book_name = @publishinfo_book_name,
										publishinfo_publisher = @publishinfo_publisher,
										publishinfo_city = @publishinfo_city,
										publishinfo_year = @publishinfo_year,
										publishinfo_isbn = @publishinfo_isbn
				                         where id = @bookId;";
            command.CommandType = CommandType.Text;
            command.Parameters.Add("@bookId", DbType.Int32).Value = bookId;
            command.Parameters.Add("@titleinfo_book_title", DbType.String).Value = book.TitleInfo.BookTitle;
            command.Parameters.Add("@titleinfo_keywords", DbType.String).Value = book.TitleInfo.Keywords;
            command.Parameters.Add("@titleinfo_annotation", DbType.String).Value = book.TitleInfo.Annotation?.ToXML();
            command.Parameters.Add("@titleinfo_date", DbType.String).Value = book.TitleInfo.BookDate?.Text;
            command.Parameters.Add("@titleinfo_date_value", DbType.Date).Value = book.TitleInfo.BookDate?.DateValue != DateTime.MinValue && book.TitleInfo.BookDate?.DateValue != null ? book.TitleInfo.BookDate?.DateValue : null;
            command.Parameters.Add("@titleinfo_lang", DbType.String).Value = book.TitleInfo.Language;
            command.Parameters.Add("@titleinfo_src_lang", DbType.String).Value = book.TitleInfo.SrcLanguage;

            command.Parameters.Add("@srctitleinfo_book_title", DbType.String).Value = book.SourceTitleInfo.BookTitle;
            command.Parameters.Add("@srctitleinfo_annotation", DbType.String).Value = book.SourceTitleInfo.Annotation?.ToXML();
            command.Parameters.Add("@srctitleinfo_keywords", DbType.String).Value = book.SourceTitleInfo.Keywords;
            command.Parameters.Add("@srctitleinfo_date", DbType.String).Value = book.SourceTitleInfo.BookDate?.Text;
            command.Parameters.Add("@srctitleinfo_date_value", DbType.Date).Value = book.SourceTitleInfo.BookDate?.DateValue != DateTime.MinValue && book.SourceTitleInfo.BookDate?.DateValue != null ? book.SourceTitleInfo.BookDate?.DateValue : null;
            command.Parameters.Add("@srctitleinfo_lang", DbType.String).Value = book.SourceTitleInfo.Language;
            command.Parameters.Add("@srctitleinfo_src_lang", DbType.String).Value = book.SourceTitleInfo.SrcLanguage;

            command.Parameters.Add("@documentinfo_program_used", DbType.String).Value = book.DocumentInfo.ProgramUsed2Create;
            command.Parameters.Add("@documentinfo_date", DbType.String).Value = book.DocumentInfo.DocumentDate?.Text;
            command.Parameters.Add("@documentinfo_date_value", DbType.Date).Value = book.DocumentInfo.DocumentDate?.DateValue != DateTime.MinValue && book.DocumentInfo.DocumentDate?.DateValue != null ? book.DocumentInfo.DocumentDate?.DateValue : null;
            command.Parameters.Add("@documentinfo_src_ocr", DbType.String).Value = book.DocumentInfo.SourceOCR;
            command.Parameters.Add("@documentinfo_id", DbType.String).Value = book.DocumentInfo.ID;
            command.Parameters.Add("@documentinfo_version", DbType.Double).Value = book.DocumentInfo.DocumentVersion;
            command.Parameters.Add("@documentinfo_history", DbType.String).Value = book.DocumentInfo.History?.ToXML();

            command.Parameters.Add("@publishinfo_book_name", DbType.String).Value = book.PublishInfo?.BookTitle;
            command.Parameters.Add("@publishinfo_publisher", DbType.String).Value = book.PublishInfo?.Publisher;
            command.Parameters.Add("@publishinfo_city", DbType.String).Value = book.PublishInfo?.City;
            command.Parameters.Add("@publishinfo_year", DbType.Int32).Value = book.PublishInfo?.Year;
            command.Parameters.Add("@publishinfo_isbn", DbType.String).Value = book.PublishInfo?.ISBN;
            command.ExecuteNonQuery();
        }

        public void UpdateBookBody(int bookId, byte[] bookBody)
        {
            using var command = new SQLiteCommand();
            command.CommandType = CommandType.Text;
            // During an import the body is written on insertConn, inside the open transaction when
            // there is one. GetBook inflates body with GZipStream, so bookBody must be gzip data
            // to be read back.
            command.Connection = _inserting ? insertConn : conn;
            command.CommandText = $@"update book set body=@body where id = @bookId";
            command.Transaction = _transacting ? insertTransaction : null;
            command.Parameters.Add("@body", DbType.Binary).Value = bookBody;
            command.Parameters.Add("@bookId", DbType.Int32).Value = bookId;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Replaces name, password hash and rights of the user with that id.
        /// </summary>
        public void UpdateUser(int id, string userName, string passwordHash, short rights)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = $@"update users set username = @username, password_hash = @password_hash, rights = @rights where id = {id};";
                command.Parameters.Add("@username", DbType.String).Value = userName;
                command.Parameters.Add("@password_hash", DbType.String).Value = passwordHash;
                command.Parameters.Add("@rights", DbType.Int16).Value = rights;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sets hash to NULL on every book; GetBooksWithoutHash then lists them all.
        /// </summary>
        public void ClearHashes()
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = "update book set hash = null;";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores a new hash for one book on conn.
        /// </summary>
        public void UpdateHash(int bookId, byte[] newHash)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = "update book set hash = @hash where id = @bookId;";
                command.Parameters.Add("@bookId", DbType.Int32).Value = bookId;
                command.Parameters.Add("@hash", DbType.Binary).Value = newHash;
                command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Keeps the lowest id of each hash and deletes the rest, leaving books without a hash
        /// alone. Example: books 3, 8 and 12 sharing one hash lose 8 and 12, and the result is 2,
        /// the number of rows the statement deleted.
        /// </summary>
        public int DeleteDuplicatesByHash()
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                command.CommandText = @"
delete from book
WHERE id NOT IN (
	SELECT MIN(id)
	FROM book
	where hash is not null
	GROUP BY hash)
and hash is not null";
                return command.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Same as the whole-table delete but limited to the given ids; returns the number of
        /// books deleted.
        /// </summary>
        public int DeleteDuplicatesByHash(int[] booksIds)
        {
            using (SQLiteCommand command = new SQLiteCommand())
            {
                command.Connection = conn;
                // Only the given ids are compared, so a given book whose hash matches only a book
                // outside the list is kept; given {3, 8} with 3 and 8 sharing a hash, 8 is deleted
                // and the result is 1.
                command.CommandText = DuplicatesByHashCte + "delete from book where id in (select id from cte where rn > 1);";
                command.Parameters.Add("@booksIds", DbType.String).Value = "[" + String.Join(",", booksIds) + "]";
                return command.ExecuteNonQuery();
            }
        }

        #endregion Update data
    }
}
