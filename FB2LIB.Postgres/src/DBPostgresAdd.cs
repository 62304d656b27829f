/*
 * Writes parsed book data into the database. AddBookData inserts the book row and returns its id,
 * and the other methods add authors, translators, publishers, sequences, genres, covers, source
 * URLs, custom info and binaries, linking them to that id through the table the caller names.
 * Lookup rows follow a find-or-create pattern: a select first looks for an existing row and
 * returns its id, and only on a miss does an insert with RETURNING id create one. While inserting
 * is set, commands run on insertConn with insertTransaction, except those of the user, read-later,
 * mark and session methods, which choose their connection themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;
using FB2LibDB;
using Npgsql;
using NpgsqlTypes;

namespace FB2Lib.Postgres;

public partial class DBPostgres: IDBPlugin
{
    #region Add Methods
    /// <summary>
    /// Inserts one book row and returns the id the database assigned through RETURNING id. Most
    /// optional text fields are stored as NULL when null or empty. A date value equal to
    /// DateTime.MinValue is treated as no parsed date and stored as NULL. The book is passed by ref
    /// but is not reassigned here.
    /// </summary>
    public int AddBookData(ref FB2File book)
    {
        using(NpgsqlCommand command = new())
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
            command.CommandType = CommandType.Text;
            command.CommandText =
                @"INSERT INTO BOOK (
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
				 ) returning id;";

            // The title is NULL only when BookTitle is null; an empty title text is stored as is.
            command.Parameters.AddWithValue("@titleinfo_book_title", book.TitleInfo.BookTitle != null ? book.TitleInfo.BookTitle.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@titleinfo_keywords", !string.IsNullOrEmpty(book.TitleInfo.Keywords?.Text) ? book.TitleInfo.Keywords.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@titleinfo_annotation", book.TitleInfo.Annotation != null ? book.TitleInfo.Annotation.ToXML().ToString() : (object)DBNull.Value);
            command.Parameters.AddWithValue("@titleinfo_date", !string.IsNullOrEmpty(book.TitleInfo.BookDate?.Text) ? book.TitleInfo.BookDate.Text : (object)DBNull.Value);
            // The ?. chain yields null when BookDate is missing, so both a missing date and
            // DateTime.MinValue are sent as NULL.
            command.Parameters.AddWithValue("@titleinfo_date_value", book.TitleInfo.BookDate?.DateValue == DateTime.MinValue || book.TitleInfo.BookDate?.DateValue == null ? (object)DBNull.Value : book.TitleInfo.BookDate.DateValue);
            command.Parameters.AddWithValue("@titleinfo_lang", book.TitleInfo.Language != null ? book.TitleInfo.Language : (object)DBNull.Value);
            command.Parameters.AddWithValue("@titleinfo_src_lang", book.TitleInfo.SrcLanguage != null && book.TitleInfo.SrcLanguage != "" ? book.TitleInfo.SrcLanguage : (object)DBNull.Value);
            command.Parameters.AddWithValue("@srctitleinfo_book_title", !string.IsNullOrEmpty(book.SourceTitleInfo.BookTitle?.Text) ? book.SourceTitleInfo.BookTitle.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@srctitleinfo_annotation", book.SourceTitleInfo.Annotation != null ? book.SourceTitleInfo.Annotation.ToXML().ToString() : (object)DBNull.Value);
            command.Parameters.AddWithValue("@srctitleinfo_keywords", !string.IsNullOrEmpty(book.SourceTitleInfo.Keywords?.Text) ? book.SourceTitleInfo.Keywords.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@srctitleinfo_date", !string.IsNullOrEmpty(book.SourceTitleInfo.BookDate?.Text) ? book.SourceTitleInfo.BookDate.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@srctitleinfo_date_value", book.SourceTitleInfo.BookDate?.DateValue == DateTime.MinValue || book.SourceTitleInfo.BookDate?.DateValue == null ? (object)DBNull.Value : book.SourceTitleInfo.BookDate.DateValue);
            command.Parameters.AddWithValue("@srctitleinfo_lang", book.SourceTitleInfo.Language != null ? book.SourceTitleInfo.Language : (object)DBNull.Value);
            command.Parameters.AddWithValue("@srctitleinfo_src_lang", !string.IsNullOrEmpty(book.SourceTitleInfo.SrcLanguage) ? book.SourceTitleInfo.SrcLanguage : (object)DBNull.Value);
            command.Parameters.AddWithValue("@documentinfo_program_used", !string.IsNullOrEmpty(book.DocumentInfo.ProgramUsed2Create?.Text) ? book.DocumentInfo.ProgramUsed2Create.Text : (object)DBNull.Value);
            // Unlike the other text fields, a missing document date is stored as an empty string
            // rather than NULL; GetBook later builds a DateItem from this column unconditionally.
            command.Parameters.AddWithValue("@documentinfo_date", book.DocumentInfo.DocumentDate == null || book.DocumentInfo.DocumentDate.Text == null ? string.Empty : book.DocumentInfo.DocumentDate.Text);
            command.Parameters.AddWithValue("@documentinfo_date_value", book.DocumentInfo.DocumentDate?.DateValue == DateTime.MinValue || book.DocumentInfo.DocumentDate?.DateValue == null ? (object)DBNull.Value : book.DocumentInfo.DocumentDate.DateValue);
            command.Parameters.AddWithValue("@documentinfo_src_ocr", !string.IsNullOrEmpty(book.DocumentInfo.SourceOCR?.Text) ? book.DocumentInfo.SourceOCR?.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@documentinfo_id", book.DocumentInfo.ID != null ? book.DocumentInfo.ID : (object)DBNull.Value);
            // DocumentVersion is nullable; GetBook reads it back with Convert.ToSingle.
            command.Parameters.AddWithValue("@documentinfo_version", !book.DocumentInfo.DocumentVersion.HasValue ? (object)DBNull.Value : book.DocumentInfo.DocumentVersion.Value);
            command.Parameters.AddWithValue("@documentinfo_history", book.DocumentInfo.History != null ? book.DocumentInfo.History.ToXML().ToString() : (object)DBNull.Value);
            command.Parameters.AddWithValue("@publishinfo_book_name", book.PublishInfo != null && book.PublishInfo.BookTitle != null && !string.IsNullOrEmpty(book.PublishInfo?.BookTitle.Text) ? book.PublishInfo.BookTitle.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@publishinfo_publisher", book.PublishInfo != null && book.PublishInfo.Publisher != null && !string.IsNullOrEmpty(book.PublishInfo.Publisher?.Text) ? book.PublishInfo.Publisher.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@publishinfo_city", book.PublishInfo != null && !string.IsNullOrEmpty(book.PublishInfo.City?.Text) ? book.PublishInfo.City.Text : (object)DBNull.Value);
            // The ?. makes the whole expression null when PublishInfo is missing, so HasValue
            // covers both a missing block and a missing year.
            command.Parameters.AddWithValue("@publishinfo_year", !(book.PublishInfo?.Year).HasValue ? (object)DBNull.Value : book.PublishInfo.Year);
            command.Parameters.AddWithValue("@publishinfo_isbn", book.PublishInfo != null && !string.IsNullOrEmpty(book.PublishInfo.ISBN?.Text) ? book.PublishInfo.ISBN.Text : (object)DBNull.Value);
            command.Parameters.Add("@size", NpgsqlDbType.Integer).Value = book.Size;
            // The body is stored exactly as GetZippedBody produces it. GetBook reads it back
            // through a GZipStream, so the two must agree on gzip.
            command.Parameters.Add("@body", NpgsqlDbType.Bytea).Value = book.GetZippedBody();
            // GetBooksByHash and the duplicate queries compare this column.
            command.Parameters.Add("@hash", NpgsqlDbType.Bytea).Value = book.Hash;

            // RETURNING id makes ExecuteScalar yield the new key, which is cast to int.
            return (int)command.ExecuteScalar();
        }
    }

    /// <summary>
    /// Returns the id of a matching documentinfo_author row, or inserts the author and returns the
    /// new id. The search text comes from FB2LibDBUtils.GetAuthorSearchString, and the first column
    /// of the first row it returns is taken as the id.
    /// </summary>
    public int AddDocumentinfoAuthor(AuthorType author)
    {
        var searchCommand = new NpgsqlCommand
        {
            CommandType = CommandType.Text
        };

        using(searchCommand)
        {
            if(inserting)
            {
                searchCommand.Connection = insertConn;
                searchCommand.Transaction = insertTransaction;
            }
            else
            {
                searchCommand.Connection = conn;
            }
            searchCommand.CommandText = FB2LibDB.FB2LibDBUtils.GetAuthorSearchString(author, "documentinfo_author");
            // The reader is closed before the insert runs, because one Npgsql connection carries
            // only one open reader at a time.
            NpgsqlDataReader reader = searchCommand.ExecuteReader(CommandBehavior.Default);
            if(reader.Read())
            {
                int result = reader.GetInt32(0);
                reader.Close();
                return result;
            }

            reader.Close();
        }

        using(NpgsqlCommand command = new())
        {
            command.CommandType = CommandType.Text;

            if(inserting)
            {
                command.Connection = insertConn;
                command.Transaction = insertTransaction;
            }
            else
            {
                command.Connection = conn;
            }

            // Supplies the insert text, which ends in RETURNING id, and its parameters; for this
            // table no photo, info or bibliography columns are written.
            FillAuthorAddCommandParameters(command, author, "documentinfo_author");

            return (int)command.ExecuteScalar();
        }
    }

    /// <summary>
    /// Same find-or-create as AddDocumentinfoAuthor, but against titleinfo_author; inserts into
    /// this table also carry photo, info and bibliography.
    /// </summary>
    public int AddAuthor(AuthorType author)
    {
        using(NpgsqlCommand command = new())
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

            command.CommandText = FB2LibDB.FB2LibDBUtils.GetAuthorSearchString(author, "titleinfo_author");
            NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default);
            if(reader.Read())
            {
                int result = reader.GetInt32(0);
                reader.Close();
                return result;
            }

            reader.Close();
        }

        using(NpgsqlCommand command = new())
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
            command.CommandType = CommandType.Text;

            FillAuthorAddCommandParameters(command, author, "titleinfo_author");

            return (int)command.ExecuteScalar();
        }
    }

    /// <summary>
    /// Inserts the link without first looking for an existing pair, unlike AddBookTranslator.
    /// tableName goes into the SQL text as given.
    /// </summary>
    public void AddBookAuthor(int bookId, int authorId, string tableName)
    {
        using(NpgsqlCommand command = new())
        {
            command.CommandType = CommandType.Text;
            if(inserting)
            {
                command.Connection = insertConn;
                command.Transaction = insertTransaction;
            }
            else
            {
                command.Connection = conn;
            }
            command.CommandText =
                $"insert into {tableName} (book_id, author_id) values (@book_id, @author_id)";

            command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
            command.Parameters.Add("@author_id", NpgsqlDbType.Integer).Value = authorId;

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Find-or-create against srctitleinfo_author; only the base name and contact columns are
    /// written on insert.
    /// </summary>
    public int AddSrctitleinfoAuthor(AuthorType author)
    {
        using(NpgsqlCommand command = new())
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

            command.CommandText = FB2LibDB.FB2LibDBUtils.GetAuthorSearchString(author, "srctitleinfo_author");
            NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default);
            if(reader.Read())
            {
                int result = reader.GetInt32(0);
                reader.Close();
                return result;
            }

            reader.Close();
        }

        using(NpgsqlCommand command = new())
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

            FillAuthorAddCommandParameters(command, author, "srctitleinfo_author");

            return (int)command.ExecuteScalar();
        }
    }

    /// <summary>
    /// Find-or-create against the translator table, with the same base columns as the other
    /// non-title person tables.
    /// </summary>
    public int AddTranslator(AuthorType translator)
    {
        using(NpgsqlCommand command = new())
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

            command.CommandText = FB2LibDB.FB2LibDBUtils.GetAuthorSearchString(translator, "translator");
            NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default);
            if(reader.Read())
            {
                int result = reader.GetInt32(0);
                reader.Close();
                return result;
            }

            reader.Close();
        }

        using(NpgsqlCommand command = new())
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

            FillAuthorAddCommandParameters(command, translator, "translator");

            return (int)command.ExecuteScalar();
        }
    }

    /// <summary>
    /// Looks for an existing (book, translator) pair and returns without writing when one exists,
    /// so calling it twice for the same pair leaves a single link row.
    /// </summary>
    public void AddBookTranslator(int bookId, int translatorId, string tableName)
    {
        using(NpgsqlCommand command = new())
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

            command.CommandText = $"select book_id from {tableName} where book_id = @book_id and translator_id = @translator_id;";
            command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
            command.Parameters.Add("@translator_id", NpgsqlDbType.Integer).Value = translatorId;
            using(NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default))
            {
                if(reader.Read())
                {
                    reader.Close();
                    return;
                }
            }
        }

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
            command.CommandText = $"insert into {tableName} (book_id, translator_id) values (@book_id, @translator_id)";

            command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
            command.Parameters.Add("@translator_id", NpgsqlDbType.Integer).Value = translatorId;

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Finds or creates the sequence under parentId, then recurses into its subsections with the
    /// found id as their parent. The returned list holds this sequence first, followed by each
    /// subsection's list in order. Each entry pairs an id with the number from the FB2 data; for
    /// example, series A with subsection B gives [A, B], and B's row has parent_id set to A's id.
    /// </summary>
    public List<SequenceData> AddSequence(SequenceType sequence, int? parentId, string tableName)
    {
        List<SequenceData> data = [];
        int sequenceId = 0;

        bool dataRead;
        using(NpgsqlCommand command = new())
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

            // The parent is matched through the SQL text. It is written as a quoted literal that
            // the server reads as the column's type, so parentId 5 gives "parent_id = '5'". A
            // top-level sequence uses IS NULL instead, because "= NULL" never matches.
            command.CommandText = $"select id from {tableName} where name = @name and " + "parent_id " + (parentId != null ? "= '" + parentId + "'" : "IS NULL");
            command.Parameters.Add("@name", NpgsqlDbType.Varchar).Value = sequence.Name;
            command.Parameters.AddWithValue("@parent_id", (parentId == null) ? DBNull.Value : parentId);
            NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default);
            dataRead = dataReader.Read();
            if(dataRead)
            {
                sequenceId = dataReader.GetInt32(0);
                dataReader.Close();
                data.Add(new SequenceData() { SequenceId = sequenceId, SequenceNumber = sequence.Number });
            }
            dataReader.Close();
        }
        // A new row is inserted only when the select found none; its language comes from the
        // sequence and may be NULL.
        if(!dataRead)
        {
            using(NpgsqlCommand command = new())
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

                command.CommandText = $"insert into {tableName} (name, parent_id, lang) values (@name, @parent_id, @lang) returning id;";

                command.Parameters.Add("@name", NpgsqlDbType.Varchar).Value = sequence.Name;
                command.Parameters.AddWithValue("@parent_id", (parentId == null) ? DBNull.Value : parentId);
                command.Parameters.AddWithValue("@lang", sequence.Language != null ? sequence.Language : (object)DBNull.Value);

                sequenceId = (int)command.ExecuteScalar();
                data.Add(new SequenceData() { SequenceId = sequenceId, SequenceNumber = sequence.Number });
            }
        }

        // The recursion goes as deep as the SubSections nesting, and each level passes its own id
        // down as the parent.
        if(sequence.SubSections.Count > 0)
        {
            foreach(var subSequence in sequence.SubSections)
            {
                data.AddRange(AddSequence(subSequence, sequenceId, tableName));
            }
        }
        return data;
    }
    /// <summary>
    /// A null sequenceNumber is stored as NULL, for a sequence listed without a position.
    /// </summary>
    public void AddBookSequence(int bookId, int sequenceId, int? sequenceNumber, string tableName)
    {
        using(NpgsqlCommand command = new())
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

            command.CommandText = $"insert into {tableName} (book_id, sequence_id, sequence_number) values (@book_id, @sequence_id, @sequence_number)";

            command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
            command.Parameters.Add("@sequence_id", NpgsqlDbType.Integer).Value = sequenceId;
            command.Parameters.AddWithValue("@sequence_number", (sequenceNumber == null) ? DBNull.Value : sequenceNumber);

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Links a cover binary id to the book in the given table; GetBook reads these back and
    /// prefixes them with "#" to form image references.
    /// </summary>
    public void AddBookCover(int bookId, string coverId, string tableName)
    {
        using var command = new NpgsqlCommand();
        if(inserting)
        {
            command.Connection = insertConn;
            command.Transaction = insertTransaction;
        }
        else
        {
            command.Connection = conn;
        }

        command.CommandText = $"insert into {tableName} (book_id, cover_id) values (@book_id, @cover_id)";

        command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
        command.Parameters.Add("@cover_id", NpgsqlDbType.Varchar).Value = coverId;

        command.ExecuteNonQuery();
    }
    /// <summary>
    /// Skips an empty URL and writes nothing; a null URL does not match this check.
    /// </summary>
    public void AddDocumentinfoSrcUrl(int bookId, string srcUrl)
    {
        if(srcUrl == "")
        {
            return;
        }

        using var command = new NpgsqlCommand();
        if(inserting)
        {
            command.Connection = insertConn;
            command.Transaction = insertTransaction;
        }
        else
        {
            command.Connection = conn;
        }

        command.CommandText = "insert into documentinfo_src_url (book_id, url) values (@book_id, @url)";

        command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
        command.Parameters.Add("@url", NpgsqlDbType.Varchar).Value = srcUrl;

        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Finds the genre by code or creates it, then links it to the book together with the match
    /// value. A genre created here gets only its code; AddGenre adds names per language.
    /// </summary>
    public void AddBookGenre(int bookId, TitleGenreType genre, string tableName)
    {
        int genreId = 0;
        using(NpgsqlCommand searchCommand = new())
        {
            if(inserting)
            {
                searchCommand.Connection = insertConn;
                searchCommand.Transaction = insertTransaction;
            }
            else
            {
                searchCommand.Connection = conn;
            }

            searchCommand.CommandText = "select id from genres where genre = @genre;";
            searchCommand.Parameters.Add("@genre", NpgsqlDbType.Varchar).Value = genre.Genre;
            object? result = searchCommand.ExecuteScalar();
            if(result != null)
            {
                genreId = (int) result;
            }
        }
        // The id stays 0 when the lookup returned no row.
        if(genreId == 0)
        {
            using(NpgsqlCommand command = new())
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
                command.CommandText = "insert into genres (genre) values (@genre) returning id;";

                command.Parameters.Add("@genre", NpgsqlDbType.Varchar).Value = genre.Genre;

                genreId = (int)command.ExecuteScalar();
            }
        }

        using var linkCommand = new NpgsqlCommand();
        if(inserting)
        {
            linkCommand.Connection = insertConn;
            linkCommand.Transaction = insertTransaction;
        }
        else
        {
            linkCommand.Connection = conn;
        }
        linkCommand.CommandText = $"insert into {tableName} (book_id, genre_id, match) values (@book_id, @genre_id, @match)";

        linkCommand.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
        linkCommand.Parameters.Add("@genre_id", NpgsqlDbType.Integer).Value = genreId;
        linkCommand.Parameters.Add("@match", NpgsqlDbType.Integer).Value = genre.Match;
        linkCommand.ExecuteNonQuery();
    }

    /// <summary>
    /// Finds or creates the genre code, then stores its display name for lang, replacing any name
    /// already stored for that pair through the pk_genre_names constraint. Null arguments are
    /// stored as empty strings, so a null genre code creates or reuses a genre with an empty code.
    /// </summary>
    public void AddGenre(string genre, string lang, string name)
    {
        int genreId = 0;
        using(NpgsqlCommand searchCommand = new())
        {
            if(inserting)
            {
                searchCommand.Connection = insertConn;
                searchCommand.Transaction = insertTransaction;
            }
            else
            {
                searchCommand.Connection = conn;
            }

            searchCommand.CommandText = "select id from genres where genre = @genre;";
            searchCommand.Parameters.Add("@genre", NpgsqlDbType.Varchar).Value = genre ?? string.Empty;
            object? result = searchCommand.ExecuteScalar();
            if(result != null)
            {
                genreId = (int) result;
            }
        }
        if(genreId == 0)
        {
            using(NpgsqlCommand command = new())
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

                command.CommandText = "insert into genres (genre) values (@genre) returning id;";
                command.Parameters.Add("@genre", NpgsqlDbType.Varchar).Value = genre ?? string.Empty;
                genreId = (int)command.ExecuteScalar();
            }
        }
        using(NpgsqlCommand command = new())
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
            // genreId is an int, so the interpolated value is always a number.
            command.CommandText =
                $@"
insert into genre_names (genre_id, lang, name)
	values ({genreId}, @lang, @name)
	on conflict on constraint pk_genre_names 
	do update set name = @name;";
            command.Parameters.Add("@lang", NpgsqlDbType.Varchar).Value = lang ?? string.Empty;
            command.Parameters.Add("@name", NpgsqlDbType.Varchar).Value = name ?? string.Empty;

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Find-or-create against documentinfo_publisher. Returning from inside the using blocks still
    /// disposes the reader and the command.
    /// </summary>
    public int AddDocumentinfoPublisher(AuthorType publisher)
    {
        using(NpgsqlCommand searchCommand = new())
        {
            if(inserting)
            {
                searchCommand.Connection = insertConn;
                searchCommand.Transaction = insertTransaction;
            }
            else
            {
                searchCommand.Connection = conn;
            }
            searchCommand.CommandText = FB2LibDB.FB2LibDBUtils.GetAuthorSearchString(publisher, "documentinfo_publisher");
            using(NpgsqlDataReader reader = searchCommand.ExecuteReader(CommandBehavior.Default))
            {
                if(reader.Read())
                {
                    return reader.GetInt32(0);
                }
            }
        }

        using(NpgsqlCommand command = new())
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
            FillAuthorAddCommandParameters(command, publisher, "documentinfo_publisher");

            return (int)command.ExecuteScalar();
        }
    }

    /// <summary>
    /// Links a publisher id to the book; the table and column names are fixed here, unlike in the
    /// other link methods.
    /// </summary>
    public void AddBookDocumentinfoPublisher(int bookId, int publisherId)
    {
        using(NpgsqlCommand command = new())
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

            command.CommandText = "insert into book_documentinfo_publisher (book_id, documentinfo_publisher_id) values (@book_id, @publisher_id)";
            command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = bookId;
            command.Parameters.Add("@publisher_id", NpgsqlDbType.Integer).Value = publisherId;

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Stores one custom info text with its type; GetBook reads these pairs back into CustomInfo.
    /// </summary>
    public void AddCustomInfo(int newBookId, string info, string infoType)
    {
        using NpgsqlCommand command = new NpgsqlCommand();
        if(inserting)
        {
            command.Connection = insertConn;
            command.Transaction = insertTransaction;
        }
        else
        {
            command.Connection = conn;
        }

        command.CommandText =
            "insert into custom_info (book_id, info, info_type) " + "VALUES (@book_id, @info, @info_type);";

        command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = newBookId;
        command.Parameters.Add("@info", NpgsqlDbType.Varchar).Value = info;
        command.Parameters.Add("@info_type", NpgsqlDbType.Varchar).Value = infoType;

        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Stores the content type as the enum's integer value, which GetBook casts back to
    /// ContentTypeEnum. binary_id is the id that image references point to.
    /// </summary>
    public void AddBinary(int newBookId, BinaryItem item)
    {
        using (NpgsqlCommand command = new ())
        {
            if (inserting)
            {
                command.Connection = insertConn;
                command.Transaction = insertTransaction;
            }
            else
            {
                command.Connection = conn;
            }

            command.CommandText =
                "insert into binary_data (book_id, content_type, binary_id, binary_data) " +
                "values (@book_id, @content_type, @binary_id, @binary_data);";
            command.Parameters.Add("@book_id", NpgsqlDbType.Integer).Value = newBookId;
            command.Parameters.Add("@content_type", NpgsqlDbType.Integer).Value = (int)item.ContentType;
            command.Parameters.Add("@binary_id", NpgsqlDbType.Varchar).Value = item.Id;
            command.Parameters.Add("@binary_data", NpgsqlDbType.Bytea).Value = item.BinaryData;

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Always writes through conn. rights is a short, so the interpolated value is always a number;
    /// a null name or hash becomes an empty string.
    /// </summary>
    public void AddUser(string userName, string passwordHash, short rights)
    {
        using(NpgsqlCommand command = new())
        {
            command.Connection = conn;
            command.CommandText =
                $@"insert into users (username, password_hash, rights) values (@username, @password_hash, {rights});";
            command.Parameters.Add("@username", NpgsqlDbType.Varchar).Value = userName ?? string.Empty;
            command.Parameters.Add("@password_hash", NpgsqlDbType.Varchar).Value = passwordHash ?? string.Empty;

            command.ExecuteNonQuery();
        }
    }

    #region Read Later operations
    /// <summary>
    /// Marks the book for the current user; both ids are interpolated as numbers.
    /// </summary>
    public void AddBookToReadLater(int bookId)
    {
        using var command = new NpgsqlCommand()
        {
            Connection = conn,
            CommandText =
                $@"insert into read_later (user_id, book_id) values ({_DB.CurrentUser.Id}, {bookId});"
        };

        command.ExecuteNonQuery();
    }
    #endregion

    #region Author Mark operations
    /// <summary>
    /// Marks the author for the current user; GetAuthors reports the mark in its marked column.
    /// </summary>
    public void AddAuthorMark(int authorId)
    {
        using var command = new NpgsqlCommand()
        {
            Connection = conn,
            CommandText =
                $@"insert into author_mark (user_id, author_id) values ({_DB.CurrentUser.Id}, {authorId});"
        };

        command.ExecuteNonQuery();
    }
    #endregion

    #region User Session operations
    /// <summary>
    /// Uses insertConn only when conn is null, for example when only an insert session was opened.
    /// The issue date is stored as a PostgreSQL date, so the time of day is dropped and
    /// GetUserSessionData reads back midnight of that day.
    /// </summary>
    public void AddUserSession(int userId, Guid token, DateTime dateIssued)
    {
        using var command = new NpgsqlCommand()
        {
            Connection = conn == null? insertConn : conn,
            CommandText = "insert into user_sessions (user_id, token, issue_date) values (@user_id, @token, @issue_date)"
        };

        command.Parameters.Add("@user_id", NpgsqlDbType.Integer).Value = userId;
        command.Parameters.Add("@token", NpgsqlDbType.Uuid).Value = token;
        command.Parameters.Add("@issue_date", NpgsqlDbType.Date).Value = dateIssued;

        command.ExecuteNonQuery();
    }
    #endregion
    #endregion

    // private static methods:
    private static void FillAuthorAddCommandParameters(NpgsqlCommand command, AuthorType author, string tableName)
    {
        // Only titleinfo_author gets the photo, info and bibliography columns; every other table
        // gets the seven base columns. Every insert ends in RETURNING id, so ExecuteScalar yields
        // the new key. The caller sets the connection before running the command.
        if(tableName == "titleinfo_author")
        {
            command.CommandText =
                "insert into " + tableName + " (first_name, middle_name, last_name, nickname, email, home_page, photo, info, bibliographia, uid)\r\n\t\t\t\tvalues (@first_name, @middle_name, @last_name, @nickname, @email, @home_page, @photo, @info, @bibliographia, @uid) returning id;";
        }
        else
        {
            command.CommandText =
                "insert into " + tableName + " (first_name, middle_name, last_name, nickname, email, home_page, uid)\r\n\t\t\t\tvalues (@first_name, @middle_name, @last_name, @nickname, @email, @home_page, @uid) returning id;";
        }

        // Null or empty text is stored as NULL, and the author search that runs before this is
        // expected to match against those values.
        command.Parameters.Add("@first_name", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.FirstName?.Text) ? author.FirstName.Text : (object)DBNull.Value;
        command.Parameters.Add("@middle_name", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.MiddleName?.Text) ? author.MiddleName.Text : (object)DBNull.Value;
        command.Parameters.Add("@last_name", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.LastName?.Text) ? author.LastName.Text : (object)DBNull.Value;
        command.Parameters.Add("@nickname", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.NickName?.Text) ? author.NickName.Text : (object)DBNull.Value;
        command.Parameters.Add("@email", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.EMail?.Text) ? author.EMail.Text : (object)DBNull.Value;
        command.Parameters.Add("@home_page", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.HomePage?.Text) ? author.HomePage.Text : (object)DBNull.Value;
        if(tableName == "titleinfo_author")
        {
            // A photo is stored as its raw bytes; with no photo the column is NULL.
            command.Parameters.Add("@photo", NpgsqlDbType.Bytea).Value = author.Photo != null ? author.Photo.BinaryData : (object)DBNull.Value;
            command.Parameters.Add("@info", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.Info?.Text) ? author.Info.Text : (object)DBNull.Value;
            command.Parameters.Add("@bibliographia", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.Bibliographia?.Text) ? author.Bibliographia.Text : (object)DBNull.Value;
        }
        command.Parameters.Add("@uid", NpgsqlDbType.Varchar).Value = !string.IsNullOrEmpty(author.UID?.Text) ? author.UID.Text : (object)DBNull.Value;
    }
}
