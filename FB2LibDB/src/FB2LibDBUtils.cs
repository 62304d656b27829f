/*
 * Helpers for database plugins: ParseAuthor turns the current row of a DbDataReader into an
 * AuthorType, and GetAuthorSearchString builds SQL text that finds an author's row by matching all
 * seven name and contact columns. Both rely on the same column names (first_name, middle_name,
 * last_name, nickname, email, home_page, uid), so renaming a column means changing both methods.
 */
using FB2Lib.Elements;
using FB2Lib.HeaderItems;
using System.Data.Common;

namespace FB2LibDB
{

	public static class FB2LibDBUtils
	{
		// Убирает пустое имя и фамилию, если задан ник-нейм
		public static AuthorType ParseAuthor(DbDataReader reader, bool getExtraData, string ElementName)
		{
			// The reader must already be on a row whose column 0 holds the integer id and which
			// has every column named below; ElementName is stored as given.
			AuthorType result = new() { ElementName = ElementName };
			result.Id = reader.GetInt32(0);
			if (reader["first_name"].GetType() != typeof(DBNull))
			{
				result.FirstName = new TextFieldType(reader["first_name"] as string);
			}
			else
			{
				// First and last names become empty text, not null, when the column is NULL, while
				// middle name and the other fields stay null; the nickname check at the end
				// depends on this.
				result.FirstName = new TextFieldType("");
			}
			if (reader["middle_name"].GetType() != typeof(DBNull))
			{
				result.MiddleName = new TextFieldType(reader["middle_name"] as string);
			}
			if (reader["last_name"].GetType() != typeof(DBNull))
			{
				result.LastName = new TextFieldType(reader["last_name"] as string);
			}
			else
			{
				result.LastName = new TextFieldType("");
			}
			if (reader["nickname"].GetType() != typeof(DBNull))
			{
				result.NickName = new TextFieldType(reader["nickname"] as string);
			}
			if (reader["email"].GetType() != typeof(DBNull))
			{
				result.EMail = new TextFieldType(reader["email"] as string);
			}
			if (reader["home_page"].GetType() != typeof(DBNull))
			{
				result.HomePage = new TextFieldType(reader["home_page"] as string);
			}
			if (reader["uid"].GetType() != typeof(DBNull))
			{
				result.UID = new TextFieldType(reader["uid"] as string);
			}
			// The info, bibliographia and photo columns are only read when getExtraData is true,
			// so a query without those columns must pass false.
			if (getExtraData)
			{
				if (reader["info"].GetType() != typeof(DBNull))
				{
					result.Info = new TextFieldType(reader["info"] as string);
				}
				if (reader["bibliographia"].GetType() != typeof(DBNull))
				{
					result.Bibliographia = new TextFieldType(reader["bibliographia"] as string);
				}
				if (reader["photo"].GetType() != typeof(DBNull))
				{
					// The photo bytes are wrapped as a binary item with id "photo" and JPEG
					// content type, whatever format the stored bytes are in.
					result.Photo = new BinaryItem((byte[])reader["photo"], "photo", ContentTypeEnum.image_jpeg);
				}
			}
			// Example: a row with nickname "Max" and NULL first and last names gets empty texts
			// above, then both are set to null here, leaving only the nickname.
			if (result.NickName != null && !string.IsNullOrEmpty(result.NickName.Text) && result.FirstName != null && string.IsNullOrEmpty(result.FirstName.Text) && result.LastName != null && string.IsNullOrEmpty(result.LastName.Text))
			{
				result.FirstName = null;
				result.LastName = null;
			}
			return result;
		}

		public static string GetAuthorSearchString(AuthorType author, string tableName)
		{
			// Each empty or missing field becomes IS NULL and each set field an exact match with
			// single quotes doubled, so O'Hara becomes 'O''Hara'; the result is two statements,
			// this select followed by select last_insert_rowid().
			return "select id from " + tableName + " where " +
				"first_name " + (string.IsNullOrEmpty(author.FirstName?.Text) ? "IS NULL and " : "= '" + author.FirstName.Text.Replace("'", "''") + "' and ") +
				"middle_name " + (string.IsNullOrEmpty(author.MiddleName?.Text) ? "IS NULL and " : "= '" + author.MiddleName.Text.Replace("'", "''") + "' and ") +
				"last_name " + (string.IsNullOrEmpty(author.LastName?.Text) ? "IS NULL and " : "= '" + author.LastName.Text.Replace("'", "''") + "' and ") +
				"nickname " + (string.IsNullOrEmpty(author.NickName?.Text) ? "IS NULL and " : "= '" + author.NickName.Text.Replace("'", "''") + "' and ") +
				"email " + (string.IsNullOrEmpty(author.EMail?.Text) ? "IS NULL and " : "= '" + author.EMail.Text.Replace("'", "''") + "' and ") +
				"home_page " + (string.IsNullOrEmpty(author.HomePage?.Text) ? "IS NULL and " : "= '" + author.HomePage.Text.Replace("'", "''") + "' and ") +
				"uid " + (string.IsNullOrEmpty(author.UID?.Text) ? "IS NULL;" : "= '" + author.UID.Text.Replace("'", "''") + "';") +
				"select last_insert_rowid();";
		}
	}
}
