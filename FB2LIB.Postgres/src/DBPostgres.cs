/*
 * Implements the PostgreSQL side of a library database plugin through Npgsql, split over several
 * partial class declarations. Connect opens the shared connection conn and builds the reusable
 * commands that the get methods fill in and run. Disconnect disposes those commands and closes
 * conn. Bulk loading runs on a second connection: BeginInsert opens insertConn and sets the
 * inserting flag, an optional transaction is opened and closed through
 * BeginInsertTransaction/EndInsertTransaction or the transacting property, and EndInsert closes
 * insertConn again. Per-user queries take the current user id from the FB2LibDB object assigned
 * through the DB property.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;
using FB2LibDB;
using FB2LibDB.Exceptions;
using Npgsql;
using NpgsqlTypes;

namespace FB2Lib.Postgres;

public partial class DBPostgres : IDBPlugin
{
    private NpgsqlCommand getAuthorBooksCommand;

    private NpgsqlCommand getGenreBooksCommand;

    private NpgsqlCommand getBookDescriptionCommand;

    private NpgsqlCommand getBookAuthorsCommand;

    private NpgsqlCommand getSettingsCommand;

    private NpgsqlCommand getGenresCommand;

    /// <summary>
    /// Takes no parameters and reads every sequence row; GetSequences runs it.
    /// </summary>
    private NpgsqlCommand getSequencesCommand;

    private NpgsqlCommand getAuthorsIdCommand;

    /// <summary>
    /// Set through the write-only DB property. It supplies CurrentUser for per-user queries and the
    /// DataTables the get methods fill, so it must be assigned before those methods run.
    /// </summary>
    private FB2LibDB.FB2LibDB _DB;

    private DBConnectionProperties _props;

    /// <summary>
    /// True between a successful BeginInsert and the matching EndInsert. While it is set, most
    /// write methods route to insertConn instead of conn.
    /// </summary>
    private bool _inserting;

    /// <summary>
    /// True while insertTransaction is open; EndInsertTransaction refuses to run unless it is set.
    /// </summary>
    private bool _transacting;

    /// <summary>
    /// Always "ru" or "en" after construction, because it is read-only and assigned only in the
    /// constructor. Queries use it to pick the genre_names row in the matching language.
    /// </summary>
    private readonly string currentLang;

    /// <summary>
    /// Main connection, opened by Connect. Reads use it, and so do most writes outside a bulk load.
    /// </summary>
    public NpgsqlConnection conn;

    /// <summary>
    /// Second connection, opened by BeginInsert for bulk loading, so that inserts and their
    /// transaction run apart from conn.
    /// </summary>
    public NpgsqlConnection insertConn;

    /// <summary>
    /// Both Connect and BeginInsert overwrite it with the string built from the props they were
    /// given.
    /// </summary>
    private string _connString;

    /// <summary>
    /// Transaction on insertConn. Insert methods attach it to their commands while inserting is
    /// set, and EndInsertTransaction commits it or rolls it back.
    /// </summary>
    private NpgsqlTransaction insertTransaction;

    public FB2LibDB.FB2LibDB DB
    {
        set
        {
            _DB = value;
        }
    }

    public DBConnectionProperties props => _props;

    public bool inserting => _inserting;

    /// <summary>
    /// Setting true needs an open insert session, because BeginInsertTransaction throws otherwise.
    /// Setting false always commits, so a rollback has to go through EndInsertTransaction(false).
    /// Setting false with no open transaction throws before the flag changes.
    /// </summary>
    public bool transacting
    {
        get
        {
            return _transacting;
        }
        set
        {
            if(value)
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

    public string PluginName => "Postgresql";

    /// <summary>
    /// Always false; Connect copies this value into props.LocalDb.
    /// </summary>
    public bool LocalDB => false;

    #region Database Operations
    /// <summary>
    /// Takes the two-letter code of the installed UI culture. Any language other than Russian or
    /// English falls back to English; for example, "de" becomes "en".
    /// </summary>
    public DBPostgres()
    {
        currentLang = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
        if(
            currentLang != "ru" &&
            currentLang != "en"
        )
        {
            currentLang = "en";
        }
    }

    /// <summary>
    /// Opens conn first and only then builds the shared commands, because InitCommands binds them
    /// to the open connection. A failed open is rethrown as a plain Exception that carries only the
    /// message, and in that case the props are not stored.
    /// </summary>
    public void Connect(DBConnectionProperties props)
    {
        _connString = GetConnString(props);
        conn = new NpgsqlConnection(_connString);
        try
        {
            conn.Open();
        }
        catch(Exception ex)
        {
            throw new Exception(ex.Message);
        }

        InitCommands();
        _props = props;
        _props.LocalDb = LocalDB;
    }

    /// <summary>
    /// Disposes the shared commands before closing conn. Connect must have run first, because both
    /// conn and the commands are used directly.
    /// </summary>
    public void Disconnect()
    {
        DisposeCommands();
        conn.Close();
        conn.Dispose();
    }

    /// <summary>
    /// Runs the schema script embedded in the assembly under the name
    /// "FB2LIB.Postgres.Create.pgsql" as a single command on conn. Connect must already have opened
    /// a connection to the target database. The props argument is not read, and any server error
    /// reaches the caller unchanged.
    /// </summary>
    public void CreateDB(DBConnectionProperties props)
    {
        string commandText;
        using(Stream ResStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FB2LIB.Postgres.Create.pgsql"))
        using(StreamReader readStream = new StreamReader(ResStream))
        {
            commandText = readStream.ReadToEnd();
        }

        using(NpgsqlCommand command = conn.CreateCommand())
        {
            command.CommandText = commandText;
            try
            {
                command.ExecuteNonQuery();
            }
            catch(Exception)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Opens and closes a throwaway connection built with the same settings as Connect; a failed
    /// open throws to the caller. The shared conn field is not touched, since the local variable
    /// shadows it.
    /// </summary>
    public void TestConnection(DBConnectionProperties props)
    {
        using NpgsqlConnection conn = new NpgsqlConnection(GetConnString(props));
        conn.Open();
    }

    /// <summary>
    /// Opens a dedicated insert connection. A failed open is wrapped in ConnectionErrorException,
    /// and the inserting flag stays false.
    /// </summary>
    public void BeginInsert(DBConnectionProperties DBProps)
    {
        _connString = GetConnString(DBProps);
        insertConn = new NpgsqlConnection(_connString);
        try
        {
            insertConn.Open();
        }
        catch(Exception ex)
        {
            throw new ConnectionErrorException(ex);
        }

        _props = DBProps;
        // Set only once the open above has succeeded, so later insert calls pick an open insertConn.
        _inserting = true;
    }

    /// <summary>
    /// Throws unless an insert session is open. It closes and disposes insertConn and clears the
    /// inserting flag; an open insert transaction is not committed here.
    /// </summary>
    public void EndInsert()
    {
        if(!_inserting || insertConn == null)
        {
            throw new InvalidOperationException();
        }

        insertConn.Close();
        insertConn.Dispose();
        _inserting = false;
    }

    /// <summary>
    /// Starts a transaction on insertConn and throws when no insert session is open. Insert methods
    /// that run after this attach the transaction to their commands.
    /// </summary>
    public void BeginInsertTransaction()
    {
        if(!_inserting)
        {
            throw new InvalidOperationException();
        }

        insertTransaction = insertConn.BeginTransaction();
        _transacting = true;
    }

    /// <summary>
    /// Commits or rolls back the insert transaction, depending on commit, then clears the flag. It
    /// throws if no transaction is open. insertTransaction itself stays assigned.
    /// </summary>
    public void EndInsertTransaction(bool commit)
    {
        if (!_transacting)
        {
            throw new InvalidOperationException();
        }

        if(commit)
        {
            insertTransaction.Commit();
        }
        else
        {
            insertTransaction.Rollback();
        }

        _transacting = false;
    }

    /// <summary>
    /// Builds the Npgsql connection string. An empty or null port falls back to PostgreSQL's
    /// default 5432, so Port "" gives Port=5432. Include Error Detail makes the server's key values
    /// appear in PostgresException.Detail, which ChangeAuthor parses. Command Timeout allows each
    /// command up to 720 seconds.
    /// </summary>
    private string GetConnString(DBConnectionProperties props)
    {
        string port = props.Port != "" && props.Port != null ? props.Port : "5432";
        return $"Host={props.Host};Port={port};Username={props.Username};Password={props.Password};Database={props.Database};Pooling=true;Command Timeout=720;SSL Mode=Allow;Include Error Detail=true;Application Name=NowhereLib;"; 
    }
    #endregion

    #region Delete operations
    /// <summary>
    /// Deletes the book row inside its own transaction on conn. On failure the transaction is
    /// rolled back and the error is wrapped in DatabaseOperationErrorException with the book id. An
    /// id that does not exist affects no rows, and the transaction still commits.
    /// </summary>
    public void DeleteBook(int bookId)
    {
        NpgsqlTransaction transaction = conn.BeginTransaction();
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.CommandText = "delete from book where Id = @bookId;";
            command.Connection = conn;
            command.Transaction = transaction;

            command.Parameters.Add("@bookId", NpgsqlDbType.Integer).Value = bookId;
            try
            {
                command.ExecuteNonQuery();
            }
            catch(Exception e)
            {
                transaction.Rollback();
                throw new DatabaseOperationErrorException(bookId, e);
            }
            transaction.Commit();
        }
    }

    /// <summary>
    /// Deletes one author row on conn; an id that does not exist deletes nothing and does not
    /// throw.
    /// </summary>
    public void DeleteAuthor(int authorId)
    {
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.CommandText = "delete from titleinfo_author where id = @authorId";
            command.CommandType = CommandType.Text;
            command.Connection = conn;

            command.Parameters.Add("@authorId", NpgsqlDbType.Integer).Value = authorId;
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deletes every author whose id is in the array, which is passed as one integer[] parameter;
    /// an empty array matches nothing.
    /// </summary>
    public void DeleteAuthor(int[] authorsIds)
    {
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            command.CommandText = "delete from titleinfo_author where id = ANY(@authorsIds);";
            command.Parameters.Add("@authorsIds", NpgsqlDbType.Array | NpgsqlDbType.Integer).Value = authorsIds;
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// id is an int, so the interpolated text is always a plain number.
    /// </summary>
    public void DeleteUser(int id)
    {
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            command.CommandText =
                 $@"delete from users where id = {id};";

            command.ExecuteNonQuery();
        }
    }
    #endregion

    #region Update operations
    /// <summary>
    /// Stores a new body blob. During a bulk load it runs on insertConn, but without
    /// insertTransaction attached.
    /// </summary>
    public void UpdateBookBody(int bookId, byte[] bookBody)
    {
        using(NpgsqlCommand command = new NpgsqlCommand()
        {
            CommandType = CommandType.Text,
            CommandText = "update book set body=@body where id = @bookId",
            Connection = _inserting ? insertConn : conn
        })
        {
            command.Parameters.Add("@body", NpgsqlDbType.Bytea).Value = bookBody;
            command.Parameters.Add("@bookId", NpgsqlDbType.Integer).Value = bookId;

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Always runs on conn, even while inserting.
    /// </summary>
    public void UpdateBookSize(int bookId, int size)
    {
        using(NpgsqlCommand command = conn.CreateCommand())
        {
            command.CommandType = CommandType.Text;
            command.CommandText = "update book set size = @size where id = @bookId";

            command.Parameters.Add("@bookId", NpgsqlDbType.Integer).Value = bookId;
            command.Parameters.Add("@size", NpgsqlDbType.Integer).Value = size;

            command.ExecuteNonQuery();
        }
    }
    
    /// <summary>
    /// Moves every book link from any of the old author ids to newAuthor in one statement, and
    /// returns 0 when the update succeeds. If a book already links newAuthor, the unique constraint
    /// fails the whole update. The method then returns the first number of the first "(n, m)" pair
    /// in the server's detail text, so a detail containing "(12, 7)" gives 12, or -1 when no such
    /// pair parses. Other errors propagate.
    /// </summary>
    public int ChangeAuthor(int[] oldAuthors, int newAuthor)
    {
        int conflictBookId = 0;
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.CommandText = "update book_titleinfo_author set author_id = @newAuthorId where author_id = ANY(@oldAuthorIds);";
            command.CommandType = CommandType.Text;
            command.Connection = conn;

            command.Parameters.Add("@oldAuthorIds", NpgsqlDbType.Array | NpgsqlDbType.Integer).Value = oldAuthors;
            command.Parameters.Add("@newAuthorId", NpgsqlDbType.Integer).Value = newAuthor;
            try
            {
                command.ExecuteNonQuery();
            }
            catch(PostgresException ex) when(ex.SqlState == PostgresErrorCodes.UniqueViolation)
            {
                string detail = ex.Detail;
                // The column list in the detail holds names rather than digits, so this pattern
                // skips it and matches the key values.
                var pattern = @"\((\d+), (\d+)\)";
                Match match = Regex.Match(detail, pattern);
                if(!match.Success)
                {
                    conflictBookId = -1;
                }
                else
                {
                    if(!int.TryParse(match.Groups[1].Value, out conflictBookId))
                    {
                        conflictBookId = -1;
                    }
                }
                return conflictBookId;
            }
            catch(Exception)
            {
                throw;
            }
            return conflictBookId;
        }
    }
    #endregion

    #region Remove operations
    /// <summary>
    /// Removes one book–author link from the given link table on conn. tableName goes into the SQL
    /// text as given, so it must name a table with book_id and author_id columns.
    /// </summary>
    public void RemoveBookAuthor(int bookId, int authorId, string tableName)
    {
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            command.CommandText =
                $@"delete from {tableName} where book_id = {bookId} and author_id = {authorId};";

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Looks up the genre code, then deletes the link from the given table; an unknown genre code
    /// returns without deleting anything. The lookup follows the inserting flag, while the delete
    /// always runs on conn.
    /// </summary>
    public void RemoveBookGenre(int bookId, TitleGenreType genre, string tableName)
    {
        int genreId = 0;
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            if(inserting)
            {
                command.Connection = insertConn;
                command.Transaction = insertTransaction;
            }
            else
            {
                command.Connection = conn;
            }

            command.CommandText = @"select id from genres where genre = @genre;";
            command.Parameters.Add("@genre", NpgsqlDbType.Varchar).Value = genre.Genre;
            object? result = command.ExecuteScalar();
            if(result != null)
            {
                genreId = (int) result;
            }
        }
        // The id stays 0 when the lookup found no row, so a genre stored with id 0 would also be
        // treated as missing.
        if(genreId == 0)
        {
            return;
        }

        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            command.CommandText =
                $@"delete from {tableName} where book_id = {bookId} and genre_id = {genreId};";

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Same shape as RemoveBookAuthor, with sequence_id in place of author_id.
    /// </summary>
    public void RemoveBookSequence(int bookId, int sequenceId, string tableName)
    {
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            command.CommandText =
                $@"delete from {tableName} where book_id = {bookId} and sequence_id = {sequenceId};";

            command.ExecuteNonQuery();
        }
    }
    #endregion

    #region SaveSet operations
    /// <summary>
    /// Writes one row per public DBSettings property for the current user, and only when the object
    /// reports unsaved changes. ON CONFLICT turns a repeated save of the same parameter into an
    /// update, which relies on a unique key over (parameter, user_id).
    /// </summary>
    public void SaveSettings(DBSettings dbSettings)
    {
        if(dbSettings != null && dbSettings.settingsChanged)
        {
            foreach(var property in typeof(DBSettings).GetProperties())
            {
                // C# names an indexer property "Item", and an indexer has no single value to read
                // without an index.
                if(property.Name != "Item")
                {
                    using(NpgsqlCommand command = new NpgsqlCommand())
                    {
                        object? value = property.GetValue(dbSettings);

                        command.CommandText = "INSERT INTO settings(parameter, user_id, value) VALUES(@parameter, @user_id, @value) ON CONFLICT(parameter, user_id) DO UPDATE SET value = @value;";
                        command.Parameters.Add("@parameter", NpgsqlDbType.Varchar).Value = property.Name;
                        command.Parameters.Add("@user_id", NpgsqlDbType.Integer).Value = _DB.CurrentUser.Id;
                        // Every value is stored as text. A null property becomes an empty string
                        // through interpolation, and GetSettings hands the text back through the
                        // indexer.
                        command.Parameters.Add("@value", NpgsqlDbType.Varchar).Value = $"{value}";
                        command.Connection = conn;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }
    }
    #endregion

    #region Search
    /// <summary>
    /// Adds one row to _DB.tbAuthorBooks for each book whose title contains searchString, compared
    /// case-insensitively by ILIKE. The table is not cleared first, so results accumulate. % and _
    /// inside searchString keep their ILIKE wildcard meaning, so "a_c" also matches "abc".
    /// </summary>
    public void SearchBooksByTitle(string searchString)
    {
        using(NpgsqlCommand command = conn.CreateCommand())
        {
            command.CommandText =
                $@"SELECT book.id AS id,
	   book.titleinfo_book_title AS bookTitle,
	   (
		   SELECT string_agg(coalesce(name, genre), ', ')
			 FROM book_titleinfo_genre
			 join genres on book_titleinfo_genre.genre_id = genres.id
		     LEFT JOIN
			      genre_names ON genre_names.genre_id = genres.id and genre_names.lang = '{currentLang}'
			WHERE book_titleinfo_genre.book_id = book.id
	   )
	   AS genres,
	   book.size AS Size,
	   book.titleinfo_lang AS lang,
	   book.documentinfo_version AS version
  FROM book
 WHERE book.titleinfo_book_title ilike @searchString;";
            // The % on each side makes it a contains match rather than a whole-title match.
            command.Parameters.Add("@searchString", NpgsqlDbType.Varchar).Value = "%" + searchString + "%";

    using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
    {
                while(dataReader.Read())
                {
                    DataRow nr = _DB.tbAuthorBooks.NewRow();

                    nr["id"] = dataReader.GetInt32(0);
                    nr["bookTitle"] = dataReader.GetString(1);
                    // string_agg over no genre rows yields NULL, which becomes an empty string in
                    // the row.
                    if(dataReader["genres"].GetType() != typeof(DBNull))
                    {
                        nr["genres"] = dataReader.GetString(2);
                    }
                    else
                    {
                        nr["genres"] = "";
                    }
                    nr["size"] = dataReader.GetInt32(3);
                    nr["lang"] = dataReader.GetString(4);
                    nr["version"] = dataReader.GetFloat(5);
                    _DB.tbAuthorBooks.Rows.Add(nr);
                }
                dataReader.Close();
            }
        }
    }

    /// <summary>
    /// Works like SearchBooksByTitle, but for a single id and with a read_later flag for the
    /// current user. An unknown id adds no row.
    /// </summary>
    public void SearchBooksById(int bookId)
    {
        using(NpgsqlCommand command = conn.CreateCommand())
        {
            command.CommandText =
                $@"SELECT 
    book.id AS id,
    (rl.book_id IS NOT NULL) AS read_later,
    book.titleinfo_book_title AS bookTitle,
    g.genres,
    book.size AS Size,
    book.titleinfo_lang AS lang,
    book.documentinfo_version AS version
FROM book
LEFT JOIN read_later rl
    ON book.id = rl.book_id AND rl.user_id = @user_id
LEFT JOIN LATERAL (
    SELECT 
    string_agg(COALESCE(gn.name, g.genre), ', ') AS Genres
FROM 
    book_titleinfo_genre bg
JOIN 
    genres g ON bg.genre_id = g.id
LEFT JOIN 
    genre_names gn ON g.id = gn.genre_id AND gn.lang = '{currentLang}'
WHERE 
    bg.book_id = book.id
) g ON true
WHERE book.id = {bookId};";
            // Ties the read_later join to the current user, so a book that only another user
            // marked shows false.
            command.Parameters.Add("@user_id", NpgsqlDbType.Integer).Value = _DB.CurrentUser.Id;

            using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
            {
                while(dataReader.Read())
                {
                    DataRow nr = _DB.tbAuthorBooks.NewRow();
                    nr["id"] = dataReader.GetInt32(0);
                    nr["read_later"] = dataReader.GetBoolean(1);
                    nr["bookTitle"] = dataReader.GetString(2);
                    if(dataReader["genres"].GetType() != typeof(DBNull))
                    {
                        nr["genres"] = dataReader.GetString(3);
                    }
                    else
                    {
                        nr["genres"] = "";
                    }
                    nr["size"] = dataReader.GetInt32(4);
                    nr["lang"] = dataReader.GetString(5);
                    nr["version"] = dataReader.GetFloat(6);
                    _DB.tbAuthorBooks.Rows.Add(nr);
                }
                dataReader.Close();
            }
        }
    }
    #endregion

    #region Read Later operations
    /// <summary>
    /// Removes the current user's read-later mark for the book; other users' marks stay.
    /// </summary>
    public void RemoveBookFromReadLater(int bookId)
    {
        using var command = new NpgsqlCommand
        {
            Connection = conn,
            CommandText =
                $@"delete from read_later where user_id = {_DB.CurrentUser.Id} and book_id = {bookId};"
        };

        command.ExecuteNonQuery();
    }
    #endregion

    #region Author Mark operations
    /// <summary>
    /// Removes only the current user's mark on the author.
    /// </summary>
    public void RemoveAuthorMark(int authorId)
    {
        using var command = new NpgsqlCommand
        {
            Connection = conn,
            CommandText =
                $@"delete from author_mark where user_id = {_DB.CurrentUser.Id} and author_id = {authorId};"
        };

        command.ExecuteNonQuery();

    }
    #endregion

    #region User Session operations
    /// <summary>
    /// A null token is sent as NULL and matches no row, since "token = NULL" is never true in SQL.
    /// </summary>
    public void RemoveUserSessionData(Guid? token)
    {
        using var command = new NpgsqlCommand()
        {
            Connection = inserting ? insertConn : conn,
            CommandText = "delete from user_sessions where token = @token;"
        };

        command.Parameters.Add("@token", NpgsqlDbType.Uuid).Value = (object)token ?? DBNull.Value;
        command.ExecuteNonQuery();
    }
    #endregion


    #region Other operations
    /// <summary>
    /// Builds the reusable commands on the connection fields as they are at call time, so it must
    /// run after conn is opened; Connect calls it. Each parameter is declared here without a value,
    /// and the get methods set the values before every run. Genre names are filtered by
    /// currentLang, which is written into the SQL text at build time.
    /// </summary>
    public void InitCommands()
    {
        getAuthorBooksCommand = new NpgsqlCommand()
        {
            Connection = conn,
            CommandType = CommandType.Text,
            CommandText =
                $@"
SELECT 
    book.id AS id,
    (rl.book_id IS NOT NULL) AS read_later,
    book.titleinfo_book_title AS bookTitle,
    g.genres,
    book.size AS Size,
    book.titleinfo_lang AS lang,
    book.documentinfo_version AS version
FROM book
LEFT JOIN book_titleinfo_author 
    ON book.id = book_titleinfo_author.book_id
LEFT JOIN read_later rl
    ON book.id = rl.book_id AND rl.user_id = @user_id
LEFT JOIN LATERAL (
    SELECT 
    string_agg(COALESCE(gn.name, g.genre), ', ') AS Genres
FROM 
    book_titleinfo_genre bg
JOIN 
    genres g ON bg.genre_id = g.id
LEFT JOIN 
    genre_names gn ON g.id = gn.genre_id AND gn.lang = '{currentLang}'
WHERE 
    bg.book_id = book.id
) g ON true
WHERE book_titleinfo_author.author_id = @author_id;"
        };
        // Book rows come from the author link and the read-later flag from read_later for
        // @user_id. The lateral subquery joins each book's genre names into one comma-separated
        // string, using the genre code when no name exists in currentLang.
        getAuthorBooksCommand.Parameters.Add("@author_id", NpgsqlDbType.Integer);
        getAuthorBooksCommand.Parameters.Add("@user_id", NpgsqlDbType.Integer);

        getGenreBooksCommand = new NpgsqlCommand()
        {
            Connection = conn,
            CommandType = CommandType.Text,
            CommandText =
                @"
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
        getGenreBooksCommand.Parameters.Add("@genre_id", NpgsqlDbType.Integer);

        getBookDescriptionCommand = new NpgsqlCommand()
        {
            Connection = conn,
            CommandType = CommandType.Text,
            CommandText =
                @"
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
 WHERE book.id = @book_id;"
        };
        getBookDescriptionCommand.Parameters.Add("@book_id", NpgsqlDbType.Integer);

        getBookAuthorsCommand = new NpgsqlCommand(
            @"
select titleinfo_author.id as id, first_name, middle_name, last_name, nickname, email, home_page, uid
 FROM titleinfo_author
	   LEFT JOIN book_titleinfo_author ON book_titleinfo_author.author_id = titleinfo_author.id
 WHERE book_titleinfo_author.book_id = @book_id
ORDER BY last_name;", conn);
        getBookAuthorsCommand.Parameters.Add("@book_id", NpgsqlDbType.Integer);

        // Keeps genres that have a name in currentLang or no name row at all. A genre named only
        // in the other language is left out.
        getGenresCommand = new NpgsqlCommand("SELECT g.genre AS id, gn.name AS name, bg.\"match\" as \"match\" FROM book_titleinfo_genre bg JOIN genres g ON bg.genre_id = g.id LEFT JOIN genre_names gn ON g.id = gn.genre_id WHERE bg.book_id = @book_id and (gn.lang = '" + currentLang + "' or gn.lang is null);", conn);
        getGenresCommand.Parameters.Add("@book_id", NpgsqlDbType.Integer);

        getSequencesCommand = new NpgsqlCommand(
            @"
SELECT id AS SequenceId,
	   name AS Sequence,
	   parent_id AS ""ParentId""
  FROM titleinfo_sequence;", conn);

        // Returns just the ids of the book's title authors, for GetAuthorsIdByBookId.
        getAuthorsIdCommand = new NpgsqlCommand(
            @"
SELECT titleinfo_author.id
  FROM titleinfo_author
	   LEFT JOIN book_titleinfo_author ON titleinfo_author.id = book_titleinfo_author.author_id
 WHERE book_titleinfo_author.book_id = @book_id;", conn);
        getAuthorsIdCommand.Parameters.Add("@book_id", NpgsqlDbType.Integer);

        // The connection is fixed at the moment this runs, so a later change of the inserting flag
        // does not move this command to the other connection.
        getSettingsCommand = new NpgsqlCommand()
        {
            Connection = inserting ? insertConn : conn,
            CommandType = CommandType.Text,
            CommandText = "select parameter, value from settings where user_id = @userId;"
        };
        getSettingsCommand.Parameters.Add("@userId", NpgsqlDbType.Integer);
    }

    /// <summary>
    /// Disposes the shared commands one by one; Disconnect calls it before closing conn.
    /// </summary>
    private void DisposeCommands()
    {
        getSettingsCommand.Dispose();
        getAuthorsIdCommand.Dispose();
        getGenresCommand.Dispose();
        getBookAuthorsCommand.Dispose();
        getBookDescriptionCommand.Dispose();
        getGenreBooksCommand.Dispose();
        getAuthorBooksCommand.Dispose();
    }
    #endregion
}
