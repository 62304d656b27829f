/*
 * Reads library data back out of PostgreSQL. List methods load whole result sets into the
 * DataTables held by the FB2LibDB object. GetBook rebuilds an FB2File from the stored gzip body,
 * the book row's header columns and the link tables, with GetBookOptions flags choosing which
 * parts to load. Several methods reuse the commands built by InitCommands and only set their
 * parameter values, so Connect must have run first. The remaining methods return counts, ids,
 * users, sessions, binaries and hash duplicates directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Linq;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;
using FB2LibDB;
using FB2LibDB.Exceptions;
using Npgsql;
using NpgsqlTypes;

namespace FB2Lib.Postgres;

public partial class DBPostgres : IDBPlugin
{
    #region Get Methods
    /// <summary>
    /// Loads every title author into _DB.tbAuthors with a display name, a book count and the
    /// current user's mark. The name is "Last, First Middle (Nick)". It is just the first name when
    /// there is no last name, and just the nickname, or an empty string, when all three name parts
    /// are missing. For example, last "Last" and first "First" with no middle name or nickname give
    /// "Last, First " with a trailing space.
    /// </summary>
    public void GetAuthors()
    {
        using(NpgsqlCommand command = conn.CreateCommand())
        {
            command.CommandType = CommandType.Text;
            command.CommandText =
                $@"
/* 1️⃣  CTE – полностью поддерживается SQLite */
WITH AggregatedBooks AS (
    SELECT
        AUTHOR_ID,
        COUNT(BOOK_ID) AS BOOKCOUNT
    FROM BOOK_TITLEINFO_AUTHOR
    GROUP BY AUTHOR_ID
)

/* 2️⃣  Основной запрос */
SELECT
    ti.ID                                            AS ID,
    
    /* 2.1 Формируем строку с именем автора */
    CASE
        /* только имя */
        WHEN ti.FIRST_NAME IS NOT NULL AND ti.LAST_NAME IS NULL
            THEN ti.FIRST_NAME
        
        /* только никнейм (нет ни имени, ни фамилии, ни отчества) */
        WHEN ti.LAST_NAME IS NULL
         AND ti.FIRST_NAME IS NULL
         AND ti.MIDDLE_NAME IS NULL
            THEN COALESCE(ti.NICKNAME, '')
        
        /* обычный вариант «Фамилия, Имя Отчество (Ник)» */
        ELSE
            COALESCE(ti.LAST_NAME, '') || ', '
          || COALESCE(ti.FIRST_NAME, '') || ' '
          || COALESCE(ti.MIDDLE_NAME, '')
          || CASE
                WHEN ti.NICKNAME IS NULL OR ti.NICKNAME = ''
                    THEN ''
                ELSE ' (' || ti.NICKNAME || ')'
            END
    END                                            AS AUTHOR,
    
    /* 2.2 Кол‑во книг (0, если записей нет) */
    COALESCE(ab.BOOKCOUNT, 0)                       AS BOOKCOUNT,
    
    /* 2.3 Признак «отметки» пользователя.
       PostgreSQL‑овский cast ::int заменён на CASE */
    (SUM(CASE WHEN am.author_id IS NOT NULL THEN 1 ELSE 0 END) > 0) 
                                                  AS marked
FROM TITLEINFO_AUTHOR          ti
LEFT JOIN AggregatedBooks      ab ON ti.ID = ab.AUTHOR_ID
LEFT JOIN author_mark         am ON ti.ID = am.author_id
                                   AND am.user_id = {_DB.CurrentUser.Id}      -- любой из SQLite‑поддерживаемых синтаксисов параметра
/* --------------------------------------------------------------- */
/* SQLite (в отличие от PostgreSQL) требует, чтобы все поля,
   не являющиеся агрегатами, присутствовали в GROUP BY.            */
GROUP BY
    ti.ID,
    ti.FIRST_NAME,
    ti.LAST_NAME,
    ti.MIDDLE_NAME,
    ti.NICKNAME,
    ab.BOOKCOUNT
/* --------------------------------------------------------------- */
ORDER BY AUTHOR ASC;";
            // Prepare sends the statement to the server before it runs; the current user id is
            // already part of the text at this point.
            command.Prepare();
            // Any failure here, including the BadDataException thrown for a failed Load, reaches
            // the caller wrapped in ConnectionErrorException.
            try
            {
                using NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);
                try
                {
                    _DB.tbAuthors.Load(dataReader);
                }
                catch
                {
                    throw new BadDataException();
                }
                dataReader.Close();
            }
            catch(Exception ex)
            {
                throw new ConnectionErrorException(ex);
            }
        }
    }

    /// <summary>
    /// Runs the shared author-books command and loads the rows into _DB.tbAuthorBooks, which is not
    /// cleared first; a Load failure becomes BadDataException. Unlike the search methods, it takes
    /// the user id from the caller rather than from CurrentUser.
    /// </summary>
    public void GetAuthorBooks(int authorId, int userId)
    {
        getAuthorBooksCommand.Parameters["@author_id"].Value = authorId;
        getAuthorBooksCommand.Parameters["@user_id"].Value = userId;

        using NpgsqlDataReader dataReader = getAuthorBooksCommand.ExecuteReader(CommandBehavior.Default);
        try
        {
            _DB.tbAuthorBooks.Load(dataReader);
        }
        catch(Exception ex)
        {
            throw new BadDataException(ex);
        }

        dataReader.Close();
    }

    /// <summary>
    /// Same pattern for one genre, into _DB.tbGenreBooks; these rows carry no genre names and no
    /// read_later column.
    /// </summary>
    public void GetGenreBooks(int genreId)
    {
        getGenreBooksCommand.Parameters["@genre_id"].Value = genreId;
        using NpgsqlDataReader dataReader = getGenreBooksCommand.ExecuteReader(CommandBehavior.Default);
        try
        {
            _DB.tbGenreBooks.Load(dataReader);
        }
        catch(Exception ex)
        {
            throw new BadDataException(ex);
        }

        dataReader.Close();
    }

    /// <summary>
    /// Returns the ids of the book's genres. array_agg over no rows gives NULL, which becomes an
    /// empty array. bookId is an int, so the interpolated text is a plain number.
    /// </summary>
    public int[] GetGenresIdsByBookId(int bookId)
    {
        int[]? genresIds;
        using(NpgsqlCommand command = new())
        {
            command.Connection = conn;
            command.CommandText =
                $@"
SELECT array_agg(g.id)
FROM book_titleinfo_genre bg
JOIN genres g ON bg.genre_id = g.id
WHERE bg.book_id = {bookId};";

            object? result = command.ExecuteScalar();
            if(result == DBNull.Value)
            {
                genresIds = [];
            }
            else
            {
                // Npgsql returns an integer[] column as int[], so a direct cast works.
                genresIds = (int[])result!;
            }
        }

        return genresIds;
    }
    #endregion

    #region Get Methods - User

    /// <summary>
    /// Returns the matching user, or null when the name is unknown. A row that can't be read into a
    /// User, such as one with a NULL hash, throws BadDataException. Falls back to insertConn when
    /// conn is null.
    /// </summary>
    public User GetUser(string username)
    {
        using var command = new NpgsqlCommand()
        {
            Connection = conn ?? insertConn,
            CommandText = "select id, username, password_hash, rights from users where username = @username;"
        };

        command.Parameters.Add("@username", NpgsqlDbType.Varchar).Value = username;

        using NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);

        if (dataReader.Read())
        {
            try
            {
                return new User()
                {
                    Id = dataReader.GetInt32(0),
                    Username = dataReader.GetString(1),
                    PasswordHash = dataReader.GetString(2),
                    Rights = (UserRights)dataReader.GetInt32(3)
                };
            }
            catch (Exception ex)
            {
                throw new BadDataException(ex);
            }
        }

        return null;
    }
    #endregion
    /// <summary>
    /// Returns a blank AuthorType, not null, when no row has the id. Otherwise
    /// FB2LibDBUtils.ParseAuthor builds it from the select * row, with getExtraData passed through.
    /// </summary>
    public AuthorType GetAuthor(int authorId, bool getExtraData)
    {
        var author = new AuthorType();

        using(NpgsqlCommand command = new())
        {
            command.CommandType = CommandType.Text;
            command.Connection = conn;
            command.CommandText = "select * from titleinfo_author where id = @id";
            command.Parameters.Add("@id", NpgsqlDbType.Integer).Value = authorId;
            using(NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default))
            {
                if(reader.Read())
                {
                    author = FB2LibDBUtils.ParseAuthor(reader, getExtraData, "author");
                }
            }
        }
        return author;
    }

    /// <summary>
    /// Fills an existing tbAuthors row for one author with the same display name, count and mark as
    /// GetAuthors, so one row can be refreshed without reloading the table. The author must exist:
    /// with no row, Read returns false and the first GetInt32 throws.
    /// </summary>
    public void GetAuthor(int authorId, ref DataRow tbAuthorsRow)
    {
        using NpgsqlCommand command = new()
        {
            CommandText =
                $@"
WITH AggregatedBooks AS (
    SELECT 
        AUTHOR_ID, 
        COUNT(BOOK_ID) AS BOOKCOUNT
    FROM 
        BOOK_TITLEINFO_AUTHOR
    GROUP BY 
        AUTHOR_ID
)
SELECT 
    TITLEINFO_AUTHOR.ID AS ID,
    CASE
        WHEN FIRST_NAME IS NOT NULL AND LAST_NAME IS NULL THEN FIRST_NAME
        WHEN LAST_NAME IS NULL AND FIRST_NAME IS NULL AND MIDDLE_NAME IS NULL THEN COALESCE(NICKNAME, '')
        ELSE (COALESCE(LAST_NAME, '') || ', ' || COALESCE(FIRST_NAME, '') || ' ' || COALESCE(MIDDLE_NAME, '') ||
              CASE 
                  WHEN NICKNAME = '' OR NICKNAME IS NULL THEN ''
                  ELSE ' (' || NICKNAME || ')'
              END)
    END AS AUTHOR,
    COALESCE(ab.BOOKCOUNT, 0) AS BOOKCOUNT,
    (SUM((am.author_id IS NOT NULL)::int) > 0) AS marked
FROM 
    TITLEINFO_AUTHOR
LEFT JOIN 
    AggregatedBooks ab ON TITLEINFO_AUTHOR.ID = ab.AUTHOR_ID
LEFT JOIN 
    author_mark am ON TITLEINFO_AUTHOR.ID = am.author_id AND am.user_id = {_DB.CurrentUser.Id}
where titleinfo_author.id = @author_id
GROUP BY 
    TITLEINFO_AUTHOR.ID, ab.BOOKCOUNT
ORDER BY 
    AUTHOR ASC;",
            CommandType = CommandType.Text,
            Connection = _inserting ? insertConn : conn
        };

        // AddWithValue infers an integer parameter from the int argument.
        command.Parameters.AddWithValue("@author_id", authorId);

        using NpgsqlDataReader dataReader = command.ExecuteReader();

        dataReader.Read();
        tbAuthorsRow["id"] = dataReader.GetInt32(0);
        tbAuthorsRow["author"] = dataReader.GetString(1);
        tbAuthorsRow["bookCount"] = dataReader.GetInt32(2);
        tbAuthorsRow["marked"] = dataReader.GetBoolean(3);
        dataReader.Close();
    }

    /// <summary>
    /// Builds an FB2File in stages. With the Body flag it decompresses and parses the stored
    /// document, then adds binaries, custom info, document and source authors, translators,
    /// publishers, source genres and source URLs. The header row is read on every call and replaces
    /// the book's fields. The Authors, Genres, Cover and Sequences flags each add their part. An
    /// unknown id returns a book without data rather than throwing.
    /// </summary>
    public FB2File GetBook(int bookId, GetBookOptions options)
    {
        FB2File book = new();

        if(options.HasFlag(GetBookOptions.Body))
        {
            using(NpgsqlCommand command = new())
            {
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.CommandText = "SELECT id, body FROM book WHERE id = @book_id;";
                command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
                using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                {
                    try
                    {
                        // book.Load runs with needBinary false, so binaries inside the document
                        // are skipped here; they come from the binary_data table next.
                        while(dataReader.Read())
                        {
                            using MemoryStream ms = new((byte[])dataReader["body"]);
                            using GZipStream zs = new(ms, CompressionMode.Decompress);
                            using MemoryStream zms = new();
                            zs.CopyTo(zms);
                            // Rewinds the decompressed buffer so the XML reader starts at its
                            // first byte.
                            zms.Seek(0L, SeekOrigin.Begin);
                            using var reader = XmlReader.Create(zms);
                            XDocument doc = XDocument.Load(reader);
                            book.Load(doc, needBinary: false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure to decompress or parse is reported together with the book
                        // id.
                        throw new BadDataException(bookId, ex);
                    }
                }
            }
            using(NpgsqlCommand command = conn.CreateCommand())
            {
                command.CommandText =
                    @"
select content_type, binary_id, binary_data from binary_data where book_id = @book_id order by binary_id;";

                command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;

                // Each stored binary is added to Images under its binary id, in binary_id order.
                using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                {
                    while(dataReader.Read())
                    {
                        var contentType = (ContentTypeEnum)dataReader.GetInt32(0);
                        string binaryId = dataReader.GetString(1);
                        var binaryData = (byte[])dataReader["binary_data"];
                        book.Images.Add(binaryId, new BinaryItem(binaryData, binaryId, contentType));
                    }
                }
            }

            using(NpgsqlCommand command = new())
            {
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.CommandText =
                    @"
SELECT custom_info.id AS id,
	   info,
	   info_type
  FROM custom_info
 WHERE custom_info.book_id = @book_id;";
                command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
                using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                {
                    while(dataReader.Read())
                    {
                        // info and info_type are read with GetString, so a NULL in either column
                        // throws.
                        string infoStr = dataReader.GetString(1);
                        string infoType = dataReader.GetString(2);
                        book.CustomInfo.Add(new ItemCustomInfo(infoStr, infoType));
                    }
                }
            }

            using(NpgsqlCommand command = new())
            {
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.CommandText =
                    @"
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

                command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;

                using NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);

                while(dataReader.Read())
                {
                    // ParseAuthor is asked for no extra data, because these queries select only
                    // the base columns.
                    book.DocumentInfo.DocumentAuthors.Add(FB2LibDBUtils.ParseAuthor(dataReader, false, "author"));
                }
            }

            using(NpgsqlCommand command = new())
            {
                command.CommandText =
                    @"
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
 WHERE book_srctitleinfo_author.book_id = @book_id;";

                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
                using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                {
                    while(dataReader.Read())
                    {
                        book.SourceTitleInfo.BookAuthors.Add(FB2LibDBUtils.ParseAuthor(dataReader, false, "author"));
                    }
                }
            }

            using(NpgsqlCommand command = new())
            {
                command.CommandText =
                    @"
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
 WHERE book_titleinfo_translator.book_id = @book_id;";

                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
                using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                {
                    while(dataReader.Read())
                    {
                        book.TitleInfo.Translators.Add(FB2LibDBUtils.ParseAuthor(dataReader, false, "translator"));
                    }
                }
            }

            using(NpgsqlCommand command = new())
            {
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.CommandText =
                    @"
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

                command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;

                using NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);

                while(dataReader.Read())
                {
                    book.DocumentInfo.DocumentPublishers.Add(FB2LibDBUtils.ParseAuthor(dataReader, false, "publisher"));
                }
            }

            using(NpgsqlCommand command = new())
            {
                // Same shape as the shared title-genre command, but over book_srctitleinfo_genre;
                // a genre with no name row keeps an empty name.
                command.CommandText = "SELECT g.genre AS id, gn.name AS name, bg.\"match\" as \"match\" FROM book_srctitleinfo_genre bg JOIN genres g ON bg.genre_id = g.id LEFT JOIN genre_names gn ON g.id = gn.genre_id WHERE bg.book_id = @book_id and (gn.lang = '" + currentLang + "' or gn.lang is null);";
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
                command.Parameters.Add("@lang", NpgsqlDbType.Varchar).Value = currentLang;
                using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                {
                    while(dataReader.Read())
                    {
                        string id = "";
                        string name = "";
                        int match = 0;
                        // A missing code or name becomes "", and a missing match becomes 0.
                        if(dataReader["id"].GetType() != typeof(DBNull))
                        {
                            id = dataReader["id"] as string;
                        }
                        if(dataReader["name"].GetType() != typeof(DBNull))
                        {
                            name = dataReader["name"] as string;
                        }
                        if(dataReader["match"].GetType() != typeof(DBNull))
                        {
                            // The match value is read by ordinal 2, the third selected column.
                            match = dataReader.GetInt32(2);
                        }
                        book.SourceTitleInfo.Genres.Add(new TitleGenreType(id, name, match));
                    }
                }
            }

            using(NpgsqlCommand command = new())
            {
                command.CommandText =
                    @"
SELECT url
  FROM documentinfo_src_url
 WHERE book_id = @book_id";

                command.Connection = conn;
                command.Parameters.Add("book_id", NpgsqlDbType.Integer).Value = bookId;

                using NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);

                while(dataReader.Read())
                {
                    // GetOrdinal finds the url column by name.
                    book.DocumentInfo.SourceUrLs.Add(dataReader.GetString(dataReader.GetOrdinal("url")));
                }
            }
        }

        // The header columns are read on every call, whatever the options. Each non-NULL column
        // replaces what the body supplied for the same field.
        getBookDescriptionCommand.Parameters["@book_id"].Value = bookId;

        using(NpgsqlDataReader reader = getBookDescriptionCommand.ExecuteReader(CommandBehavior.Default))
        {
            // With no matching row the book's header fields stay as constructed.
            if(reader.Read())
            {
                book.ID = reader.GetInt32(reader.GetOrdinal("id"));

                //titleinfo
                book.TitleInfo.BookTitle = new(book.TitleInfo, reader["titleinfo_book_title"] as string);
                if(reader["titleinfo_keywords"].GetType() != typeof(DBNull))
                {
                    book.TitleInfo.Keywords = new(book.TitleInfo, reader["titleinfo_keywords"] as string);
                }
                if(reader["titleinfo_annotation"].GetType() != typeof(DBNull))
                {

                    book.TitleInfo.Annotation = new AnnotationItem();
                    book.TitleInfo.Annotation.Load(XElement.Parse(reader["titleinfo_annotation"] as string));
                }
                if(reader["titleinfo_date"].GetType() != typeof(DBNull))
                {
                    book.TitleInfo.BookDate = new DateItem(reader["titleinfo_date"] as string);
                }

                // The date value is set on the DateItem created just above, so it relies on a
                // stored date text being present whenever a date value is.
                if(reader["titleinfo_date_value"].GetType() != typeof(DBNull))
                {
                    book.TitleInfo.BookDate.DateValue = reader.GetDateTime(reader.GetOrdinal("titleinfo_date_value"));
                }
                book.TitleInfo.Language = reader["titleinfo_lang"] as string;
                book.TitleInfo.SrcLanguage = reader["titleinfo_src_lang"] as string;

                //srctitleinfo
                if(reader["srctitleinfo_book_title"].GetType() != typeof(DBNull))
                {
                    // The source title is built with TitleInfo as its parent argument, and so are
                    // the source keywords.
                    book.SourceTitleInfo.BookTitle = new TextInfoType(book.TitleInfo, reader["srctitleinfo_book_title"] as string);
                }
                if(reader["srctitleinfo_annotation"].GetType() != typeof(DBNull))
                {

                    book.SourceTitleInfo.Annotation = new AnnotationItem();
                    book.SourceTitleInfo.Annotation.Load(XElement.Parse(reader["srctitleinfo_annotation"] as string));
                }
                if(reader["srctitleinfo_keywords"].GetType() != typeof(DBNull))
                {
                    book.SourceTitleInfo.Keywords = new TextInfoType(book.TitleInfo, reader["srctitleinfo_keywords"] as string);
                }
                if(reader["srctitleinfo_date"].GetType() != typeof(DBNull))
                {
                    book.SourceTitleInfo.BookDate = new DateItem(reader["srctitleinfo_date"] as string);
                }

                if(reader["srctitleinfo_date_value"].GetType() != typeof(DBNull))
                {
                    book.SourceTitleInfo.BookDate.DateValue = reader.GetDateTime(reader.GetOrdinal("srctitleinfo_date_value"));
                }
                book.SourceTitleInfo.Language = reader["srctitleinfo_lang"] as string;
                book.SourceTitleInfo.SrcLanguage = reader["srctitleinfo_src_lang"] as string;

                //documentinfo
                if(reader["documentinfo_program_used"].GetType() != typeof(DBNull))
                {
                    book.DocumentInfo.ProgramUsed2Create = new TextFieldType(reader["documentinfo_program_used"] as string);
                }
                // Created even when the column is NULL, in which case the DateItem gets a null
                // text. AddBookData stores an empty string here rather than NULL.
                book.DocumentInfo.DocumentDate = new DateItem(reader["documentinfo_date"] as string);
                if(reader["documentinfo_date_value"].GetType() != typeof(DBNull))
                {
                    book.DocumentInfo.DocumentDate.DateValue = reader.GetDateTime(reader.GetOrdinal("documentinfo_date_value"));
                }
                if(reader["documentinfo_src_ocr"].GetType() != typeof(DBNull))
                {
                    book.DocumentInfo.SourceOCR = new TextFieldType(reader["documentinfo_src_ocr"] as string);
                }
                book.DocumentInfo.ID = reader["documentinfo_id"] as string;
                if(reader["documentinfo_version"].GetType() != typeof(DBNull))
                {
                    // Convert.ToSingle accepts whatever numeric type the column returns.
                    book.DocumentInfo.DocumentVersion = Convert.ToSingle(reader["documentinfo_version"]);
                }
                if(reader["documentinfo_history"].GetType() != typeof(DBNull))
                {
                    // The history element name is set from ItemDocumentInfo before Load parses the
                    // stored XML.
                    book.DocumentInfo.History = new()
                    {
                        ElementName = ItemDocumentInfo.GetHistoryElementName()
                    };
                    book.DocumentInfo.History.Load(XElement.Parse(reader["documentinfo_history"] as string));
                }
                //publishinfo
                if(reader["publishinfo_book_name"].GetType() != typeof(DBNull)
                    || reader["publishinfo_publisher"].GetType() != typeof(DBNull)
                    || reader["publishinfo_city"].GetType() != typeof(DBNull)
                    || reader["publishinfo_year"].GetType() != typeof(DBNull)
                    || reader["publishinfo_isbn"].GetType() != typeof(DBNull))
                {
                    // PublishInfo is created only when at least one of its five columns holds a
                    // value, so a book without publishing data keeps a null PublishInfo.
                    book.PublishInfo = new ItemPublishInfo(book);
                    if(reader["publishinfo_book_name"].GetType() != typeof(DBNull))
                    {
                        book.PublishInfo.BookTitle = new TextInfoType(book.TitleInfo, reader["publishinfo_book_name"] as string);
                    }
                    if(reader["publishinfo_publisher"].GetType() != typeof(DBNull))
                    {
                        book.PublishInfo.Publisher = new TextFieldType(reader["publishinfo_publisher"] as string);
                    }
                    if(reader["publishinfo_city"].GetType() != typeof(DBNull))
                    {
                        book.PublishInfo.City = new TextFieldType(reader["publishinfo_city"] as string);
                    }
                    if(reader["publishinfo_year"].GetType() != typeof(DBNull))
                    {
                        book.PublishInfo.Year = Convert.ToInt32(reader["publishinfo_year"]);
                    }
                    if(reader["publishinfo_isbn"].GetType() != typeof(DBNull))
                    {
                        book.PublishInfo.ISBN = new TextFieldType(reader["publishinfo_isbn"] as string);
                    }
                }
            }
        }

        try
        {
            if(options.HasFlag(GetBookOptions.Authors))
            {
                // Title authors come ordered by last name. Any failure is reported as
                // BadDataException with the book id, without the inner error.
                getBookAuthorsCommand.Parameters["@book_id"].Value = bookId;
                using(NpgsqlDataReader reader = getBookAuthorsCommand.ExecuteReader(CommandBehavior.Default))
                {
                    while(reader.Read())
                    {
                        book.TitleInfo.BookAuthors.Add(FB2LibDBUtils.ParseAuthor(reader, getExtraData: false, "author"));
                    }
                }
            }
        }
        catch(Exception)
        {
            throw new BadDataException(bookId);
        }

        try
        {
            if(options.HasFlag(GetBookOptions.Genres))
            {
                // The shared command's filter limits genres to names in currentLang or genres
                // without a name row.
                getGenresCommand.Parameters["@book_id"].Value = bookId;

                using NpgsqlDataReader dataReader = getGenresCommand.ExecuteReader(CommandBehavior.Default);
                while(dataReader.Read())
                {
                    string id = "";
                    string name = "";
                    int match = 0;
                    if(dataReader["id"].GetType() != typeof(DBNull))
                    {
                        id = dataReader["id"] as string;
                    }
                    if(dataReader["name"].GetType() != typeof(DBNull))
                    {
                        name = dataReader["name"] as string;
                    }
                    if(dataReader["match"].GetType() != typeof(DBNull))
                    {
                        match = dataReader.GetInt32(2);
                    }
                    book.TitleInfo.Genres.Add(new TitleGenreType(id, name, match));
                }
            }
        }
        catch(Exception)
        {
            throw new BadDataException(bookId);
        }

        // Covers are stored as binary ids. Each becomes an inline image whose href is "#" plus
        // that id, so "cover.jpg" gives "#cover.jpg".
        if(options.HasFlag(GetBookOptions.Cover))
        {
            using(var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "select cover_id from book_titleinfo_cover where book_id = @book_id;";
                cmd.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;

                using(var reader = cmd.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        // The cover page is created with the first row, so a book without cover
                        // rows keeps a null Cover.
                        book.TitleInfo.Cover ??= new CoverPage();
                        var img = new InlineImageItem
                        {
                            HRef = $"#{reader.GetString(0)}"
                        };
                        book.TitleInfo.Cover.coverimages.Add(img);
                    }
                }
            }

            using(var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "select cover_id from book_srctitleinfo_cover where book_id = @book_id;";
                cmd.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
                using(var reader = cmd.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        book.SourceTitleInfo.Cover ??= new CoverPage();
                        var img = new InlineImageItem
                        {
                            HRef = $"#{reader.GetString(0)}"
                        };
                        book.SourceTitleInfo.Cover.coverimages.Add(img);
                    }
                }
            }

            // Without the body, no binaries were loaded, so the cover images are fetched one by
            // one here; with the body, they are already in Images.
            if(!options.HasFlag(GetBookOptions.Body))
            {
                try
                {
                    if(book.TitleInfo.Cover != null)
                    {
                        foreach(var cImg in book.TitleInfo.Cover.coverimages)
                        {
                            // The leading "#" is stripped to get the binary id, so "#cover.jpg"
                            // looks up "cover.jpg"; an href without "#" is used as is.
                            BinaryItem binaryItem = GetBinary(bookId, cImg.HRef.Substring(0, 1) == "#" ? cImg.HRef.Substring(1) : cImg.HRef);
                            // GetBinary returns an item with a null Id when nothing matched, and
                            // such items are skipped.
                            if(binaryItem.Id != null)
                            {
                                book.Images.Add(binaryItem.Id, binaryItem);
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    throw new BadDataException(bookId, ex);
                }

                try
                {
                    if(book.SourceTitleInfo.Cover != null)
                    {
                        foreach(var cImg in book.SourceTitleInfo?.Cover.coverimages)
                        {
                            BinaryItem binaryItem = GetBinary(bookId, cImg.HRef.Substring(0, 1) == "#" ? cImg.HRef.Substring(1) : cImg.HRef);
                            if(binaryItem.Id != null)
                            {
                                // Skipped when the source cover is the same binary as the title
                                // cover.
                                if(!book.Images.ContainsKey(binaryItem.Id)) book.Images.Add(binaryItem.Id, binaryItem);
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    throw new BadDataException(bookId, ex);
                }
            }
        }

        // Each of the three sequence kinds is read into the same DataTable, which is cleared
        // between them, and turned into a tree whose top-level entries become the book's list.
        if(options.HasFlag(GetBookOptions.Sequences))
        {
            DataTable tbBookSequences = new();
            GetBookSequences(bookId, tbBookSequences, "book_titleinfo_sequence", "titleinfo_sequence");
            if(tbBookSequences.Rows.Count > 0)
            {
                SequenceType seq = new();
                // LoadFromTable builds the tree under a root object, and only the root's
                // SubSections are kept.
                seq.LoadFromTable(0, tbBookSequences);
                book.TitleInfo.Sequences = seq.SubSections;
            }

            tbBookSequences.Clear();
            GetBookSequences(bookId, tbBookSequences, "book_srctitleinfo_sequence", "srctitleinfo_sequence");
            if(tbBookSequences.Rows.Count > 0)
            {
                SequenceType srcSeq = new();
                srcSeq.LoadFromTable(0, tbBookSequences);
                if(srcSeq.SubSections.Count > 0)
                {
                    book.SourceTitleInfo.Sequences = srcSeq.SubSections;
                }
            }

            tbBookSequences.Clear();
            GetBookSequences(bookId, tbBookSequences, "book_publishinfo_sequence", "publishinfo_sequence");
            if(tbBookSequences.Rows.Count > 0)
            {
                SequenceType publishSeq = new();
                publishSeq.LoadFromTable(0, tbBookSequences);
                if(publishSeq.SubSections.Count > 0)
                {
                    // Publishing sequences alone are enough to create PublishInfo.
                    if(book.PublishInfo == null)
                    {
                        book.PublishInfo = new(book);
                    }
                    book.PublishInfo.Sequences = publishSeq.SubSections;
                }
            }
        }

        return book;
    }
    
    /// <summary>
    /// Returns ids of books where the author is a title author, each once.
    /// </summary>
    public List<int> GetAuthorBooksIds(int authorId)
    {
        List<int> booksIds = new();
        using(NpgsqlCommand command = new())
        {
            command.CommandText =
                @"
SELECT DISTINCT book.id AS bookId
  FROM book
	   LEFT JOIN
	   book_titleinfo_author ON book.id = book_titleinfo_author.book_id
	   LEFT JOIN
	   book_srctitleinfo_author ON book.id = book_srctitleinfo_author.book_id
 WHERE book_titleinfo_author.author_id = @authorId;";

            command.Connection = conn;
            command.Parameters.Add("@authorId", NpgsqlDbType.Integer).Value = authorId;

            using NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);
            
            while(dataReader.Read())
            {
                booksIds.Add(dataReader.GetInt32(0));
            }
        }

        return booksIds;
    }

    /// <summary>
    /// Runs the shared command and returns an empty array for a book without title authors.
    /// </summary>
    public int[] GetAuthorsIdByBookId(int bookId)
    {
        getAuthorsIdCommand.Parameters["@book_id"].Value = bookId;
        List<int> authors = new();
        using(NpgsqlDataReader dataReader = getAuthorsIdCommand.ExecuteReader(CommandBehavior.Default))
        {
            while(dataReader.Read())
            {
                authors.Add(dataReader.GetInt32(0));
            }
        }

        return authors.ToArray();
    }

    /// <summary>
    /// Loads every genre into _DB.tbGenres with its name in currentLang, or "" when there is none,
    /// and its number of title links. A genre without books gets a count of 0, because COUNT skips
    /// the NULL book_id produced by the left join.
    /// </summary>
    public void GetGenres()
    {
        using(NpgsqlCommand command = new())
        {
            command.CommandType = CommandType.Text;
            command.Connection = conn;
            command.CommandText =
                @"
SELECT
    g.id as id,
    g.genre AS genre,
    coalesce(gn.name, '') AS name,
    COUNT(bg.book_id) AS bookCount
FROM 
    genres g
LEFT JOIN 
    genre_names gn ON g.id = gn.genre_id AND gn.lang = '" + currentLang + @"'
LEFT JOIN 
    book_titleinfo_genre bg ON g.id = bg.genre_id
GROUP BY 
    g.id, g.genre, gn.name;";
            using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
            {
                try
                {
                    _DB.tbGenres.Load(dataReader);
                }
                catch(Exception)
                {
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Appends the book's sequence links from bookTableName to the caller's DataTable, joined to
    /// sourceTableName for name, language and parent. Both names go into the SQL text as given;
    /// GetBook passes three pairs of link and sequence tables.
    /// </summary>
    public void GetBookSequences(int bookId, DataTable tbBookSequences, string bookTableName, string sourceTableName)
    {
        using(NpgsqlCommand command = conn.CreateCommand())
        {
            command.CommandText =
                $@"
SELECT {bookTableName}.sequence_id as id,
	   {sourceTableName}.name as name,
	   {bookTableName}.sequence_number as sequence_number,
	   {sourceTableName}.lang as lang,
	   {sourceTableName}.parent_id as parent_id
  FROM {bookTableName}
	   LEFT JOIN
	   {sourceTableName} ON {bookTableName}.sequence_id = {sourceTableName}.id
 WHERE {bookTableName}.book_id = @book_id;";

            command.Parameters.Add("@book_id", NpgsqlDbType.Integer);
            command.Parameters["@book_id"].Value = bookId;
            using NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);
            tbBookSequences.Load(dataReader);
        }
    }

    /// <summary>
    /// Clears _DB.tbSequences before loading, so the table holds one copy of the sequence rows.
    /// </summary>
    public void GetSequences()
    {
        _DB.tbSequences.Clear();
        using NpgsqlDataReader dataReader = getSequencesCommand.ExecuteReader(CommandBehavior.Default);
        _DB.tbSequences.Load(dataReader);
    }

    /// <summary>
    /// Fills dbSettings through its indexer with the current user's stored values, with NULL values
    /// as "". It then clears settingsChanged, so a SaveSettings call made right after loading
    /// writes nothing.
    /// </summary>
    public void GetSettings(DBSettings dbSettings)
    {
        getSettingsCommand.Parameters["@userId"].Value = _DB.CurrentUser.Id;

        using(NpgsqlDataReader dataReader = getSettingsCommand.ExecuteReader(CommandBehavior.Default))
        {
            while(dataReader.Read())
            {
                string name = dataReader.GetString(0);
                string value = dataReader[1].GetType() != typeof(DBNull) ? dataReader.GetString(1) : "";
                dbSettings[name] = value;
            }
            dbSettings.settingsChanged = false;
        }
    }

    #region Get book stats
    /// <summary>
    /// count returns bigint, which arrives as long.
    /// </summary>
    public long GetBooksCount()
    {
        using(NpgsqlCommand command = new())
        {
            command.CommandType = CommandType.Text;
            command.Connection = conn;
            command.CommandText = "select count (id) from book;";

            return (long)command.ExecuteScalar();
        }
    }

    public long GetAuthorsCount()
    {
        using(NpgsqlCommand command = new())
        {
            command.CommandType = CommandType.Text;
            command.Connection = conn;
            command.CommandText = "select count (id) from titleinfo_author;";

            return (long)command.ExecuteScalar();
        }
    }

    /// <summary>
    /// Returns the size of the database named in props as readable text from pg_size_pretty. props
    /// is only set by Connect or BeginInsert, so one of them must have run.
    /// </summary>
    public string GetDBSize()
    {
        using NpgsqlCommand command = new()
        {
            CommandType = CommandType.Text,
            Connection = conn,

            CommandText =
            "SELECT pg_size_pretty( pg_database_size(@database) );"
        };
        command.Parameters.Add("@database", NpgsqlDbType.Name).Value = props.Database;

        return (string)command.ExecuteScalar();
    }
    #endregion

    /// <summary>
    /// Returns an empty BinaryItem when no row matches, and callers detect that by its null Id. If
    /// more than one row matched, the last one read would win.
    /// </summary>
    public BinaryItem GetBinary(int bookId, string binaryId)
    {
        BinaryItem binaryItem = new ();
        using(NpgsqlCommand command = conn.CreateCommand())
        {
            command.CommandText = @"select content_type, binary_id, binary_data from binary_data where book_id = @book_id and binary_id = @binary_id;";
            command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
            command.Parameters.Add("@binary_id", NpgsqlDbType.Varchar).Value = binaryId;

            using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
            {
                while(dataReader.Read())
                {
                    binaryItem.ContentType = (ContentTypeEnum)dataReader.GetInt32(0);
                    binaryItem.Id = dataReader.GetString(1);
                    binaryItem.BinaryData = (byte[])dataReader["binary_data"];
                }
            }
        }

        return binaryItem;
    }

    /// <summary>
    /// count 0 returns every book id; otherwise at most count ids are returned. There is no ORDER
    /// BY, so which ids a limit keeps is up to the server.
    /// </summary>
    public int[] GetBooksIds(int count)
    {
        List<int> ids = new List<int>();
        using (NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            if (count == 0)
            {
                command.CommandText = "select book.id from book;";
            }
            else
            {
                command.CommandText = "SELECT book.id FROM book LIMIT @count;";
            }
            

            if(count != 0)
            {
                command.Parameters.Add("@count", NpgsqlDbType.Integer).Value = count;
            }
            using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
            {
                while (dataReader.Read()) {

                    ids.Add(dataReader.GetInt32(0));
                }
            }

            return ids.ToArray();
        }
    }

    /// <summary>
    /// Ids come newest first by id, so with ids 1 to 10 and count 3 the result is [10, 9, 8]; count
    /// 0 returns all of them.
    /// </summary>
    public int[] GetAuthorsIds(int count)
    {
        List<int> ids = [];
        using (NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            if (count == 0)
            {
                command.CommandText = "select id from titleinfo_author order by id desc;";
            }
            else
            {
                command.CommandText = "select id from titleinfo_author order by id desc LIMIT @count;";
                command.Parameters.Add("@count", NpgsqlDbType.Integer).Value = count;
            }


            using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
            {
                while (dataReader.Read()) {

                    ids.Add(dataReader.GetInt32(0));
                }
            }

            return ids.ToArray();
        }
    }
    #region Users
    /// <summary>
    /// select * relies on the users table's columns coming in the order id, username, password
    /// hash, rights. Rows are appended to _DB.tbUsers, and a row that can't be read throws
    /// BadDataException, leaving the earlier rows in the table.
    /// </summary>
    public void GetUsers()
    {
        using (NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            command.CommandText = "select * from users;";
            using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
            {
                while (dataReader.Read())
                {
                    try
                    {
                        DataRow nr = _DB.tbUsers.NewRow();
                        nr["id"] = dataReader.GetInt32(0);
                        nr["username"] = dataReader.GetString(1);
                        nr["passwordHash"] = dataReader.GetString(2);
                        nr["rights"] = dataReader.GetInt32(3);
                        _DB.tbUsers.Rows.Add(nr);
                    }
                    catch (Exception ex)
                    {
                        throw new BadDataException(ex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up a session token together with its user. An unknown token, or a session whose user
    /// row is gone, makes the reads fail, which surfaces as BadDataException. The issue date comes
    /// back as AddUserSession stored it, a date without a time.
    /// </summary>
    public UserSessionData GetUserSessionData(Guid token)
    {
        UserSessionData userData = new();
        using var command = new NpgsqlCommand()
        {
            Connection = inserting ? insertConn : conn,
            CommandText = 
                "select users.id, users.username, user_sessions.token, user_sessions.issue_date, users.rights from user_sessions " +
                    "left join users on users.id = user_sessions.user_id where token = @token"
        };

        command.Parameters.Add("@token", NpgsqlDbType.Uuid).Value = token;

        using NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);
        dataReader.Read();
        try
        {
            userData.UserId = dataReader.GetInt32(0);
            userData.UserName = dataReader.GetString(1);
            userData.token = dataReader.GetGuid(2);
            userData.TokenIssueDate = dataReader.GetDateTime(3);
            userData.UserRights = (UserRights)dataReader.GetInt32(4);
        }
        catch(Exception ex)
        {
            throw new BadDataException(ex);
        }

        return userData;
    }
    #endregion
    #region BookHashing
    /// <summary>
    /// Returns every book with exactly this hash, so more than one id means duplicates are stored.
    /// While inserting, it reads through insertTransaction and so sees rows added in the open
    /// transaction.
    /// </summary>
    public int[] GetBooksByHash(byte[] hash)
    {
        List<int> ids = [];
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

            command.CommandText = "select id from book where hash = @hash;";
            command.Parameters.Add("@hash", NpgsqlDbType.Bytea).Value = hash;
            using(NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
            {
                while (dataReader.Read())
                {
                    ids.Add(dataReader.GetInt32(0));
                }
            }

            return ids.ToArray();
        }
    }

    /// <summary>
    /// array_agg yields NULL when every book has a hash; that case becomes an empty array.
    /// </summary>
    public int[] GetBooksWithoutHash()
    {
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

            command.CommandText = "select array_agg(id) from book where hash is null;";
            return command.ExecuteScalar() as int[] ?? [];
        }
    }

    /// <summary>
    /// Among the given ids, returns every book whose hash repeats the hash of a lower id in the
    /// list; the lowest id of each group is left out. For example, ids [3, 5, 8] where 3 and 8
    /// share a hash give [8]. Books outside the list are not compared, and when there are no
    /// duplicates the result is an empty array.
    /// </summary>
    public int[] GetDuplicatesByHash(int[] booksIds)
    {
        int[] ids;
        using(NpgsqlCommand command = new NpgsqlCommand())
        {
            command.Connection = conn;
            command.CommandText =
"""

WITH cte AS (
    SELECT id,
           ROW_NUMBER() OVER (PARTITION BY hash ORDER BY id) AS rn
    FROM book
    WHERE id = ANY(@booksIds) AND hash IS NOT NULL
)
select array_agg(id)
FROM book
WHERE id IN (
    SELECT id
    FROM cte
    WHERE rn > 1
);
""";
            // The whole list is passed as one integer[] parameter.
            command.Parameters.Add("@booksIds", NpgsqlDbType.Array | NpgsqlDbType.Integer).Value = booksIds;
            var result = command.ExecuteScalar();
            // array_agg over no rows yields NULL, which arrives here as DBNull.
            if(result is DBNull)
            {
                ids = [];
            }
            else
            {
                ids = (int[]) result;
            }
        }
        return ids;
    }
    #endregion
}
