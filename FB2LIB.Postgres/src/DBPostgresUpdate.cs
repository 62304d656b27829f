/*
 * Changes rows that already exist: the book's header columns, a user, a title author and the
 * stored hashes, plus two deletes that remove hash duplicates. Every command runs on conn and
 * never on insertConn, so none of them takes part in a bulk-load transaction. The hash methods
 * share the hash column with GetBooksByHash, GetBooksWithoutHash and GetDuplicatesByHash:
 * ClearHashes empties every hash and UpdateHash stores them again one book at a time.
 */
using System;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;
using FB2LibDB;
using Npgsql;
using NpgsqlTypes;

namespace FB2Lib.Postgres;

public partial class DBPostgres : IDBPlugin
{
    #region Update Methods
    /// <summary>
    /// Overwrites the book's header columns from the FB2File; the statement leaves the body, size
    /// and hash columns unchanged. It differs from AddBookData in two ways: an empty title text is
    /// stored as is, and a missing document date becomes NULL rather than an empty string. An
    /// unknown bookId changes no row.
    /// </summary>
    public void UpdateBookData(int bookId, ref FB2File book)
    {
        using NpgsqlCommand command = new()
        {
            Connection = conn,
            CommandType = System.Data.CommandType.Text,
            CommandText =
                @"update book set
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
				where id = @bookId;"
        };
        command.Parameters.AddWithValue("@bookId", bookId);
        command.Parameters.AddWithValue("@titleinfo_book_title", book.TitleInfo.BookTitle != null ? book.TitleInfo.BookTitle.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@titleinfo_keywords", book.TitleInfo.Keywords != null && book.TitleInfo.Keywords?.Text != "" ? book.TitleInfo.Keywords.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@titleinfo_annotation", book.TitleInfo.Annotation != null ? book.TitleInfo.Annotation.ToXML().ToString() : (object)DBNull.Value);
        command.Parameters.AddWithValue("@titleinfo_date", book.TitleInfo.BookDate != null && book.TitleInfo.BookDate?.Text != "" ? book.TitleInfo.BookDate.Text : (object)DBNull.Value);
        // Both a missing date and DateTime.MinValue are stored as NULL, the same as in
        // AddBookData.
        command.Parameters.AddWithValue("@titleinfo_date_value", book.TitleInfo.BookDate?.DateValue == DateTime.MinValue || book.TitleInfo.BookDate?.DateValue == null ? (object)DBNull.Value : book.TitleInfo.BookDate.DateValue);
        command.Parameters.AddWithValue("@titleinfo_lang", book.TitleInfo.Language != null ? book.TitleInfo.Language : (object)DBNull.Value);
        command.Parameters.AddWithValue("@titleinfo_src_lang", book.TitleInfo.SrcLanguage != null && book.TitleInfo.SrcLanguage != "" ? book.TitleInfo.SrcLanguage : (object)DBNull.Value);
        command.Parameters.AddWithValue("@srctitleinfo_book_title", book.SourceTitleInfo.BookTitle != null ? book.SourceTitleInfo.BookTitle.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@srctitleinfo_annotation", book.SourceTitleInfo.Annotation != null ? book.SourceTitleInfo.Annotation.ToXML().ToString() : (object)DBNull.Value);
        command.Parameters.AddWithValue("@srctitleinfo_keywords", book.SourceTitleInfo.Keywords != null && book.SourceTitleInfo.Keywords?.Text != "" ? book.SourceTitleInfo.Keywords.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@srctitleinfo_date", book.SourceTitleInfo.BookDate != null && book.SourceTitleInfo.BookDate?.Text != "" ? book.SourceTitleInfo.BookDate.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@srctitleinfo_date_value", book.SourceTitleInfo.BookDate?.DateValue == DateTime.MinValue || book.SourceTitleInfo.BookDate?.DateValue == null ? (object)DBNull.Value : book.SourceTitleInfo.BookDate.DateValue);
        command.Parameters.AddWithValue("@srctitleinfo_lang", book.SourceTitleInfo.Language != null ? book.SourceTitleInfo.Language : (object)DBNull.Value);
        command.Parameters.AddWithValue("@srctitleinfo_src_lang", book.SourceTitleInfo.SrcLanguage != null && book.SourceTitleInfo.SrcLanguage != "" ? book.SourceTitleInfo.SrcLanguage : (object)DBNull.Value);
        command.Parameters.AddWithValue("@documentinfo_program_used", book.DocumentInfo.ProgramUsed2Create != null && book.DocumentInfo.ProgramUsed2Create?.Text != "" ? book.DocumentInfo.ProgramUsed2Create.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@documentinfo_date", book.DocumentInfo.DocumentDate != null ? book.DocumentInfo.DocumentDate.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@documentinfo_date_value", book.DocumentInfo.DocumentDate?.DateValue == DateTime.MinValue || book.DocumentInfo.DocumentDate?.DateValue == null ? (object)DBNull.Value : book.DocumentInfo.DocumentDate.DateValue);
        command.Parameters.AddWithValue("@documentinfo_src_ocr", book.DocumentInfo.SourceOCR != null && book.DocumentInfo.SourceOCR?.Text != "" ? book.DocumentInfo.SourceOCR.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@documentinfo_id", book.DocumentInfo.ID != null ? book.DocumentInfo.ID : (object)DBNull.Value);
        command.Parameters.AddWithValue("@documentinfo_version", !book.DocumentInfo.DocumentVersion.HasValue ? (object)DBNull.Value : book.DocumentInfo.DocumentVersion.Value);
        command.Parameters.AddWithValue("@documentinfo_history", book.DocumentInfo.History != null ? book.DocumentInfo.History.ToXML().ToString() : (object)DBNull.Value);
        command.Parameters.AddWithValue("@publishinfo_book_name", book.PublishInfo?.BookTitle != null ? book.PublishInfo.BookTitle.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@publishinfo_publisher", book.PublishInfo?.Publisher != null && book.PublishInfo.Publisher?.Text != "" ? book.PublishInfo.Publisher.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@publishinfo_city", book.PublishInfo?.City != null && book.PublishInfo.City?.Text != "" ? book.PublishInfo.City.Text : (object)DBNull.Value);
        command.Parameters.AddWithValue("@publishinfo_year", !(book.PublishInfo?.Year).HasValue ? (object)DBNull.Value : book.PublishInfo.Year);
        command.Parameters.AddWithValue("@publishinfo_isbn", book.PublishInfo?.ISBN != null && book.PublishInfo.ISBN?.Text != "" ? book.PublishInfo.ISBN.Text : (object)DBNull.Value);
        command.Parameters.Add("@size", NpgsqlDbType.Integer).Value = book.Size;

        command.ExecuteScalar();
    }

    /// <summary>
    /// Keeps the stored password hash when passwordHash is empty or null. NULLIF turns '' into
    /// NULL, and COALESCE then falls back to the current column, so "" leaves the hash alone while
    /// "abc" replaces it. Name and rights are always overwritten.
    /// </summary>
    public void UpdateUser(int id, string userName, string passwordHash, short rights)
    {
        using(NpgsqlCommand command = new())
        {
            command.Connection = conn;
            command.CommandText = @"
update users
set username = @userName,
password_hash = COALESCE(NULLIF(:passwordHash, ''), password_hash),
rights = @rights
where id = @id;";

            command.Parameters.Add("@id", NpgsqlDbType.Integer).Value = id;
            command.Parameters.Add("@userName", NpgsqlDbType.Varchar).Value = userName;
            command.Parameters.Add("@passwordHash", NpgsqlDbType.Varchar).Value = passwordHash;
            command.Parameters.Add("@rights", NpgsqlDbType.Integer).Value = rights;

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Overwrites all ten editable columns of the title author whose id is author.Id. A null
    /// property clears its column, while an empty text is stored as an empty string rather than as
    /// the NULL that FillAuthorAddCommandParameters would write.
    /// </summary>
    public void UpdateAuthor(AuthorType author)
    {
        using(NpgsqlCommand command = new())
        {
            command.CommandType = System.Data.CommandType.Text;
            command.Connection = conn;
            command.CommandText = "UPDATE titleinfo_author SET first_name=@FIRSTNAME, middle_name=@MIDNAME, last_name=@LASTNAME, nickname=@NICKNAME, email=@EMAIL, home_page=@HOMEPAGE, photo=@PHOTO, info=@INFO, bibliographia=@BIBLIOGRAPHIA, uid=@UID WHERE id = @ID;";
            command.Parameters.AddWithValue("@FIRSTNAME", author.FirstName != null ? author.FirstName.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@MIDNAME", author.MiddleName != null ? author.MiddleName.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@LASTNAME", author.LastName != null ? author.LastName.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@NICKNAME", author.NickName != null ? author.NickName.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@EMAIL", author.EMail != null ? author.EMail.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@HOMEPAGE", author.HomePage != null ? author.HomePage.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@PHOTO", author.Photo != null ? author.Photo?.BinaryData : (object)DBNull.Value);
            command.Parameters.AddWithValue("@INFO", author.Info != null ? author.Info.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@BIBLIOGRAPHIA", author.Bibliographia != null ? author.Bibliographia.Text : (object)DBNull.Value);
            command.Parameters.AddWithValue("@UID", author.UID != null ? author.UID.Text : (object)DBNull.Value);
            command.Parameters.Add("@ID", NpgsqlDbType.Integer).Value = author.Id;
            command.ExecuteNonQuery();
        }
    }
    #region BookHashing
    /// <summary>
    /// Sets every book's hash to NULL, after which GetBooksWithoutHash lists all books.
    /// </summary>
    public void ClearHashes()
    {
        using var command = new NpgsqlCommand();
        command.Connection = conn;
        command.CommandText = "update book set hash = null;";

        command.ExecuteNonQuery();
    }

    /// <summary>
    /// A null hash is stored as NULL, which removes the book from the duplicate queries.
    /// </summary>
    public void UpdateHash(int bookId, byte[] newHash)
    {
        using var command = new NpgsqlCommand();
        command.Connection = conn;
        command.CommandText = "update book set hash = @hash where id = @bookId;";

        command.Parameters.Add("@bookId", NpgsqlDbType.Integer).Value = bookId;
        command.Parameters.Add("@hash", NpgsqlDbType.Bytea).Value = (object)newHash ?? DBNull.Value;

        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Keeps the lowest id of each hash group and deletes the rest across the whole table; books
    /// with no hash are no group. Returns the number deleted.
    /// </summary>
    public int DeleteDuplicatesByHash()
    {
        using var command = new NpgsqlCommand();
        command.Connection = conn;

        // ROW_NUMBER restarts at 1 for each hash, ordered by id, so rn > 1 marks every copy after
        // the first. For example, ids 4, 9 and 12 sharing one hash get 1, 2 and 3, and 9 and 12
        // are deleted.
        command.CommandText =
"""

WITH cte AS (
    SELECT id,
           ROW_NUMBER() OVER (PARTITION BY hash ORDER BY id) AS rn
    FROM book
    WHERE hash IS NOT NULL
)
delete
FROM book
WHERE id IN (
    SELECT id
    FROM cte
    WHERE rn > 1
);
""";
        return command.ExecuteNonQuery();
    }
    
    /// <summary>
    /// Same as the overload above, but both the grouping and the deletion are limited to booksIds.
    /// For example, with booksIds [3, 8] and books 1, 3 and 8 sharing a hash, 8 is deleted and 3 is
    /// kept, because 1 is outside the list. Returns the number of deleted rows.
    /// </summary>
    public int DeleteDuplicatesByHash(int[] booksIds)
    {
        using var command = new NpgsqlCommand();
        command.Connection = conn;

        command.CommandText =
"""

WITH cte AS (
    SELECT id,
           ROW_NUMBER() OVER (PARTITION BY hash ORDER BY id) AS rn
    FROM book
    WHERE id = ANY(@booksIds) AND hash IS NOT NULL
)
delete
FROM book
WHERE id IN (
    SELECT id
    FROM cte
    WHERE rn > 1
);
""";
        command.Parameters.Add("@booksIds", NpgsqlDbType.Array | NpgsqlDbType.Integer).Value = booksIds;
        return command.ExecuteNonQuery();
    }
    #endregion
    #endregion
}
