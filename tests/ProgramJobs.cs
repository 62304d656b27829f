using System.Data;
using System.Windows.Forms;
using FB2LibDB;
using FB2LibDB.Encryption;
using Xunit;

namespace NowhereLib.Tests;

/// <summary>
/// The jobs of the program, run through MainForm as Program.Main creates it, once per plug-in.
/// </summary>
public abstract class ProgramJobs(string driver)
{
	/// <summary>
	/// A new database of this plug-in holding the books.
	/// </summary>
	protected DBConnectionProperties Library(params string[] books)
	{
		var props = Support.NewDatabase(driver);
		using var db = new FB2LibDB.FB2LibDB();
		db.Connect(props, false);
		var token = db.GetUserSession("admin", Encryptor.GetHash("admin"));
		db.BeginInsert(props, false);
		foreach (var book in books)
		{
			db.AddBook(token, Support.Read(book));
		}
		db.EndInsert();
		return props;
	}

	protected static DataGridView Grid(MainForm form, string name) => form.Get<DataGridView>(name);

	protected static int AuthorId(MainForm form, string lastName) => (int)form.DB.tbAuthors.AsEnumerable().Single(r => ((string)r["author"]).StartsWith(lastName))["id"];

	[Fact]
	public void StartOpensTheDefaultDatabaseAndClosingKeepsTheSelection()
	{
		var props = Library("book_utf8.fb2", "book_sequence.fb2");
		int selected = 0;
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			Assert.True(form.DB.Connected);
			Assert.Contains(props.Name, form.Text);
			Assert.Contains("admin", form.Text);
			var authors = Grid(form, "dgvAuthors");
			Assert.Equal(2, authors.Rows.Count);
			selected = AuthorId(form, "Greaves");
			authors.Select(selected);
			form.Close();
		});
		Assert.Equal(props.Name, Config.Read(Ui.ConfigPath).DefaultConnectionName);
		Ui.Run(() =>
		{
			var form = Ui.Show(new MainForm());
			Assert.Equal(selected.ToString(), form.DB.DataBaseSettings.LastSelectedAuthor);
			Assert.Equal(selected, (int)Grid(form, "dgvAuthors").CurrentRow.Cells[0].Value);
			Assert.Single(Grid(form, "dgvAuthorBooks").Rows.Cast<DataGridViewRow>());
		});
	}
}

public class SQLiteProgramJobs() : ProgramJobs("SQLite");

public class PostgresProgramJobs() : ProgramJobs("Postgresql");
