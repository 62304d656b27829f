/*
 * Runs the program end to end for one database driver. Each fact builds a fresh library with
 * Library, starts MainForm on it inside Ui.Run, drives its handlers by name with Fire, Call and
 * Key, and checks grids, labels, the data tables and the saved config. A modal form blocks the
 * handler that opens it, so each Dialogs.Answer queuing answers comes before the Fire or Call that
 * opens the dialog; the answers then run from a timer inside the modal loop, in the order the
 * dialogs appear. Ui.Run disposes every open form and resets Dialogs after its body, so checks on
 * what a closed window wrote to the config sit between two Run calls. The two subclasses at the
 * end pass the driver name, so every fact runs once on SQLite and once on Postgresql.
 */
using System.Data;
using System.Windows.Forms;
using FB2LibDB;
using FB2LibDB.Encryption;
using Xunit;

namespace NowhereLib.Tests;

/// <summary>
/// The jobs of the program, run through MainForm as Program.Main creates it, once per plug-in.
/// </summary>
public abstract partial class ProgramJobs(string driver)
{
	/// <summary>
	/// A new database of this plug-in holding the books.
	/// </summary>
	protected DBConnectionProperties Library(params string[] books)
	{
		// Support.NewDatabase makes a new place for the driver (a temp SQLite file, or a new empty
		// Postgres database) and runs FB2LibDB.Create on it, so the connection below opens an
		// existing schema.
		var props = Support.NewDatabase(driver);
		using var db = new FB2LibDB.FB2LibDB();
		db.Connect(props, false);
		// The admin credentials here are the same ones Ui.Start saves into the config, so the
		// books are added under the user the tests later log in as.
		var token = db.GetUserSession("admin", Encryptor.GetHash("admin"));
		// With no books given, the insert is still opened and closed, which leaves an empty
		// library; two of the facts below use one.
		db.BeginInsert(props, false);
		foreach (var book in books)
		{
			// Support.Read combines the name with tests/data, and Path.Combine returns a rooted
			// second path unchanged, so a full temp path such as the two-cover copy below is read
			// from where it is.
			db.AddBook(token, Support.Read(book));
		}
		db.EndInsert();
		return props;
	}

	protected static DataGridView Grid(MainForm form, string name) => form.Get<DataGridView>(name);

	/// <summary>
	/// Matches on the start of the author column, which begins with the last name. Single throws
	/// when no author or more than one author matches, so each prefix a test uses must be unique in
	/// its library.
	/// </summary>
	protected static int AuthorId(MainForm form, string lastName) => (int)form.DB.tbAuthors.AsEnumerable().Single(r => ((string)r["author"]).StartsWith(lastName))["id"];

	[Fact]
	public void StartOpensTheDefaultDatabaseAndClosingKeepsTheSelection()
	{
		// The two books bring two authors, which is the grid row count checked below.
		var props = Library("book_utf8.fb2", "book_sequence.fb2");
		int selected = 0;
		Ui.Run(() =>
		{
			// Ui.Start saves the connection as the default along with the admin's credentials, so
			// no login form needs answering.
			var form = Ui.Start(props);
			Assert.True(form.DB.Connected);
			Assert.Contains(props.Name, form.Text);
			Assert.Contains("admin", form.Text);
			var authors = Grid(form, "dgvAuthors");
			Assert.Equal(2, authors.Rows.Count);
			// selected is captured by both lambdas, so the second run, on a new thread, can
			// compare against it.
			selected = AuthorId(form, "Greaves");
			authors.Select(selected);
			// The second run depends on this close: the checks after it expect the default
			// connection name in the config file and the last selected author in the database
			// settings.
			form.Close();
		});
		Assert.Equal(props.Name, Config.Read(Ui.ConfigPath).DefaultConnectionName);
		Ui.Run(() =>
		{
			// A plain new MainForm, not Ui.Start, so the config written by the first run is used
			// unchanged.
			var form = Ui.Show(new MainForm());
			Assert.Equal(selected.ToString(), form.DB.DataBaseSettings.LastSelectedAuthor);
			Assert.Equal(selected, (int)Grid(form, "dgvAuthors").CurrentRow.Cells[0].Value);
			// Restoring the selected author also fills that author's book grid, here with one row.
			Assert.Single(Grid(form, "dgvAuthorBooks").Rows.Cast<DataGridViewRow>());
		});
	}

	/// <summary>
	/// Types a connection into the connections form as a user would.
	/// </summary>
	protected static void Type(ConnectionsForm form, DBConnectionProperties props)
	{
		// Every field is set, including those the other driver does not use, so one method serves
		// both drivers.
		form.Get<TextBox>("nameTextBox").Text = props.Name;
		form.Get<ComboBox>("driverComboBox").Text = props.DriverName;
		form.Get<TextBox>("filePathTextBox").Text = props.FilePath;
		form.Get<TextBox>("hostTextBox").Text = props.Host;
		form.Get<TextBox>("portTextBox").Text = props.Port;
		form.Get<TextBox>("databaseTextBox").Text = props.Database;
		form.Get<TextBox>("userTextBox").Text = props.Username;
		form.Get<TextBox>("passwordTextBox").Text = props.Password;
	}


	[Fact]
	public void ConnectionsFormCreatesTestsAndConnectsThroughTheLoginForm()
	{
		// The place has no library yet; createButton_Click below makes one.
		var props = Support.NewPlace(driver);
		Ui.Run(() =>
		{
			// With no connections, Ui.Start saves a config with no default name, so the form
			// starts unconnected.
			var form = Ui.Start();
			Assert.False(form.DB.Connected);
			// These are read inside the dialogs and checked only after the menu handler returns.
			string tested = null, wrongLogin = null;
			// Two answers in order: the connections form first, then the login form that follows
			// it.
			Dialogs.Answer(Dialogs.Fill<ConnectionsForm>(f =>
			{
				Type(f, props);
				f.Fire("createButton_Click");
				f.Fire("testButton_Click");
				tested = f.Get<Label>("statusLabel").Text;
				// Trace: the typed connection is added, a copy named spare is added, renamed to
				// spare2 and saved, then deleted. That leaves one entry, which the config check at
				// the end expects; index 0 is then made the default.
				f.Fire("addButton_Click");
				f.Get<TextBox>("nameTextBox").Text = "spare";
				f.Fire("addButton_Click");
				f.Get<TextBox>("nameTextBox").Text = "spare2";
				f.Fire("saveButton_Click");
				Assert.Contains(f.connectionsListBox.Items.Cast<DBConnectionProperties>(), p => p.Name == "spare2");
				f.Fire("deleteButton_Click");
				f.connectionsListBox.SelectedIndex = 0;
				f.Fire("defaultButton_Click");
			}), Dialogs.Fill<UserAuthForm>(f =>
			{
				f.Get<TextBox>("userNameTextBox").Text = "admin";
				f.Get<TextBox>("passwordTextBox").Text = "wrong";
				f.Fire("OkButton_Click");
				wrongLogin = f.Get<Label>("errorLabel").Text;
				f.Get<TextBox>("passwordTextBox").Text = "admin";
				f.Get<CheckBox>("rememberCheckBox").Checked = true;
				f.Fire("OkButton_Click");
			}));
			// This opens the connections form; the answers queued above run inside its modal loop.
			form.Fire("ConnectionsToolStripMenuItem_Click");
			Assert.Equal(GlobalStrings.ConnectionTestSuccesful, tested);
			Assert.NotEmpty(wrongLogin);
			Assert.True(form.DB.Connected);
			Assert.Contains("admin", form.Text);
			// The new library has no books, yet the genre grid holds over 100 rows, so the genres
			// come with the created database.
			Assert.True(Grid(form, "dgvGenres").Rows.Count > 100);
			form.Close();
		});
		var config = Config.Read(Ui.ConfigPath);
		// With remember checked, the login's username and hashed password are saved, while the
		// connection's own database password stays as typed.
		var saved = Assert.Single(config.dBConnections);
		Assert.Equal(props.Name, config.DefaultConnectionName);
		Assert.Equal("admin", saved.SavedUsername);
		Assert.Equal(Encryptor.GetHash("admin"), saved.SavedPassword);
		Assert.Equal(props.Password, saved.Password);
	}

	[Fact]
	public void TestingAConnectionThatCannotWorkSaysSo()
	{
		var props = Support.NewPlace(driver);
		// Each driver gets an unusable setting of its own: the file path for SQLite, the password
		// for the server.
		props.FilePath += ".missing";
		props.Password = "wrong";
		Ui.Run(() =>
		{
			var form = Ui.Start();
			string tested = null;
			Dialogs.Answer(Dialogs.Fill<ConnectionsForm>(f =>
			{
				Type(f, props);
				f.Fire("testButton_Click");
				tested = f.Get<Label>("statusLabel").Text;
			}, DialogResult.Cancel));
			form.Fire("ConnectionsToolStripMenuItem_Click");
			Assert.StartsWith(GlobalStrings.ConnectionTestFail, tested);
		});
	}

	[Fact]
	public void AConnectionOfTheMenuSwitchesTheDatabase()
	{
		// One author in the first library and two in the second, so the grid row count shows which
		// one is open.
		var first = Library("book_utf8.fb2");
		var second = Library("book_sequence.fb2", "book_1251.fb2");
		Ui.Run(() =>
		{
			// Ui.Start makes the first connection given the default, so the form opens on first.
			var form = Ui.Start(first, second);
			Assert.Single(Grid(form, "dgvAuthors").Rows.Cast<DataGridViewRow>());
			// The connections menu has an item per saved connection, whose text is the connection
			// name.
			var item = form.Get<ToolStripMenuItem>("connectionsToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == second.Name);
			form.Call("ConnectionMenuItem_Click", item, EventArgs.Empty);
			Assert.Equal(second.Name, form.DB.CurrentConnection.Name);
			Assert.Equal(2, Grid(form, "dgvAuthors").Rows.Count);
			Assert.Contains(second.Name, form.Text);

			// A wrong saved password and then a cancelled login leave the database closed and
			// the window's controls off.
			form.config.dBConnections[0].SavedPassword = Encryptor.GetHash("wrong");
			var firstItem = form.Get<ToolStripMenuItem>("connectionsToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == first.Name);
			// The first click meets the wrong saved password and answers the message box that
			// follows with OK.
			Dialogs.Answer(Dialogs.Press(DialogResult.OK));
			form.Call("ConnectionMenuItem_Click", firstItem, EventArgs.Empty);
			Assert.False(form.Get<ToolStripMenuItem>("databaseInformationToolStripMenuItem").Enabled);
			// The second click expects a login form rather than the message; cancelling it leaves
			// the database closed.
			Dialogs.Answer(Dialogs.Fill<UserAuthForm>(f => { }, DialogResult.Cancel));
			form.Call("ConnectionMenuItem_Click", firstItem, EventArgs.Empty);
			Assert.False(form.DB.Connected);
			Assert.False(form.Get<TabControl>("tabControlMain").Enabled);
		});
	}

	[Fact]
	public void AWrongSavedPasswordIsForgotten()
	{
		var props = Library();
		Ui.Run(() =>
		{
			// Queued before the form exists, since showing the form already brings up the message
			// box.
			Dialogs.Answer(Dialogs.Press(DialogResult.OK));
			// The config is written by hand because Ui.Start would save the right password.
			var config = new Config { DefaultConnectionName = props.Name };
			props.SavedUsername = "admin";
			props.SavedPassword = Encryptor.GetHash("wrong");
			config.dBConnections.Add(props);
			config.Save(Ui.ConfigPath);
			var form = Ui.Show(new MainForm());
			Assert.False(form.DB.Connected);
			Assert.Equal("Сохраненный пароль неверен!", Assert.Single(Dialogs.Messages));
			form.Close();
		});
		// The ?? "" lets a removed username pass as well as an empty one.
		Assert.Empty(Config.Read(Ui.ConfigPath).dBConnections[0].SavedUsername ?? "");
		// The next start asks for a login; a cancelled one opens the window on no database.
		Ui.Run(() =>
		{
			Dialogs.Answer(Dialogs.Fill<UserAuthForm>(f => { }, DialogResult.Cancel));
			var form = Ui.Show(new MainForm());
			Assert.False(form.DB.Connected);
			Assert.False(form.Get<TabControl>("tabControlMain").Enabled);
		});
	}

	[Fact]
	public void AuthorsAreBrowsedByLetterAndFilter()
	{
		var props = Library("book_utf8.fb2", "book_sequence.fb2", "book_1251.fb2");
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			var authors = Grid(form, "dgvAuthors");
			var panel = form.Get<Panel>("alphabetSelectorPanel");
			// The alphabet panel is filled with letter buttons; G matches one author's last name.
			form.Call("LatinLettersButton_Click", form.Get<Button>("latinLettersButton"), EventArgs.Empty);
			var g = panel.Controls.OfType<Button>().Single(b => b.Text == "G");
			form.Call("OnLetterButtonClick", g, EventArgs.Empty);
			Assert.Single(authors.Rows.Cast<DataGridViewRow>());
			// The same handler serves both alphabet buttons and acts on the sender, so passing the
			// Russian button shows Cyrillic letters; the grid is back to all three authors.
			form.Call("LatinLettersButton_Click", form.Get<Button>("russianLettersButton"), EventArgs.Empty);
			Assert.Equal(3, authors.Rows.Count);
			var z = panel.Controls.OfType<Button>().Single(b => b.Text == "З");
			form.Call("OnLetterButtonClick", z, EventArgs.Empty);
			Assert.Equal("Звездина, Анна Сергеевна", authors.Rows[0].Cells[1].Value);
			// Clicking the same letter a second time lifts the letter filter again.
			form.Call("OnLetterButtonClick", z, EventArgs.Empty);
			Assert.Equal(3, authors.Rows.Count);

			// The filter matches inside the name, not only at its start: "есн" finds Лесной.
			form.Get<ToolStripTextBox>("authorsFilterToolStripTextBox").Text = "есн";
			Assert.Equal("Лесной, Пётр Ильич", Assert.Single(authors.Rows.Cast<DataGridViewRow>()).Cells[1].Value);
			authors.Select(AuthorId(form, "Лесной"));
			// Clearing the filter shows all three rows again and keeps the filtered author
			// current.
			form.Fire("ClearFilterButton_Click");
			Assert.Equal(3, authors.Rows.Count);
			Assert.Equal(AuthorId(form, "Лесной"), (int)authors.CurrentRow.Cells[0].Value);

			form.Fire("authorsDataGridView_Click");
			Assert.True(form.Get<AuthorPane>("authorPane").Visible);
			Assert.Equal("Лесной Пётр Ильич", form.Get<AuthorPane>("authorPane").Get<Label>("nameLabel").Text);
			Assert.Equal("Старая мельница", Assert.Single(Grid(form, "dgvAuthorBooks").Rows.Cast<DataGridViewRow>()).Cells[2].Value);

			// A second connection adds an author outside the form; the grid shows it only after
			// ReloadAuthorsButton_Click.
			using (var other = new FB2LibDB.FB2LibDB())
			{
				other.Connect(props, false);
				other.AddAuthor(other.GetUserSession("admin", Encryptor.GetHash("admin")), new FB2Lib.HeaderItems.AuthorType { LastName = new FB2Lib.Elements.TextFieldType("Новиков") });
			}
			form.Fire("ReloadAuthorsButton_Click");
			Assert.Equal(4, authors.Rows.Count);
		});
	}

	[Fact]
	public void TheBookPaneShowsTheBookAndFollowsItsLinks()
	{
		string twoCovers = Path.Combine(Support.NewFolder(), "book_utf8.fb2");
		// The copy adds a second image reference right after the cover's, giving the book two
		// covers, and keeps the file name so the book reads as before.
		File.WriteAllText(twoCovers, File.ReadAllText(Path.Combine(Support.DataDir, "book_utf8.fb2")).Replace("<image l:href=\"#cover.jpg\"/>", "<image l:href=\"#cover.jpg\"/><image l:href=\"#pic.png\"/>"));
		var props = Library(twoCovers, "book_sequence.fb2");
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			Grid(form, "dgvAuthors").Select(AuthorId(form, "Звездина"));
			form.Fire("authorsDataGridView_Click");
			var books = Grid(form, "dgvAuthorBooks");
			books.Select((int)books.Rows[0].Cells[0].Value);
			form.Fire("booksDataGridView_Click");
			var pane = form.Get<BookPane>("bookPane");
			Assert.True(pane.Visible);
			Assert.False(form.Get<AuthorPane>("authorPane").Visible);
			Assert.Equal("Огни над рекой", pane.Get<Label>("titleLabel").Text);
			var authorsLabel = pane.Get<LinkLabel>("authorsLabel");
			Assert.Equal("Звездина А. С.", authorsLabel.Text);
			Assert.NotNull(pane.Get<PictureBox>("coverPictureBox").Image);
			Assert.Contains("далёкой", pane.Get<RichTextBox>("richTextBoxAnnotation").Text);
			// The second cover, then no book: the cover buttons go with it.
			pane.Fire("nextCoverButton_Click");
			// The second image is one pixel wide, which tells it apart from the first cover.
			Assert.Equal(1, pane.Get<PictureBox>("coverPictureBox").Image.Width);
			Assert.True(pane.Get<Button>("previousCoverButton").Visible);
			Assert.False(pane.Get<Button>("nextCoverButton").Visible);
			// A null book clears the pane, hiding the cover buttons and emptying the annotation
			// label.
			pane.UpdateBookPane(null);
			Assert.False(pane.Get<Button>("previousCoverButton").Visible);
			Assert.Equal("", pane.Get<Label>("annotationLabel").Text);
			// Clicking the grid again puts the book back, so the links below exist.
			form.Fire("booksDataGridView_Click");

			var genresLabel = pane.Get<LinkLabel>("genresLabel");
			pane.Call("genresLabel_LinkClicked", genresLabel, new LinkLabelLinkClickedEventArgs(genresLabel.Links[0]));
			Assert.Same(form.Get<TabPage>("tabPageGenres"), form.Get<TabControl>("tabControlMain").SelectedTab);
			Assert.Equal("sf", Grid(form, "dgvGenres").CurrentRow.Cells[1].Value);

			// Another author is selected first, so following the link visibly moves the selection
			// back.
			Grid(form, "dgvAuthors").Select(AuthorId(form, "Greaves"));
			pane.Call("authorsLabel_LinkClicked", authorsLabel, new LinkLabelLinkClickedEventArgs(authorsLabel.Links[0]));
			Assert.Equal(AuthorId(form, "Звездина"), (int)Grid(form, "dgvAuthors").CurrentRow.Cells[0].Value);
		});
	}

	/// <summary>
	/// Starts the program on a library, with an author selected and its books listed.
	/// </summary>
	protected static MainForm StartAt(DBConnectionProperties props, string lastName)
	{
		var form = Ui.Start(props);
		Grid(form, "dgvAuthors").Select(AuthorId(form, lastName));
		form.Fire("authorsDataGridView_Click");
		return form;
	}

	[Fact]
	public void EditingABookChangesItsTitleAuthorsAndGenres()
	{
		var props = Library("book_utf8.fb2", "book_sequence.fb2");
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			var books = Grid(form, "dgvAuthorBooks");
			// The first book listed is the one the edit form opens on.
			int bookId = (int)books.Rows[0].Cells[0].Value;
			books.Select(bookId);
			Dialogs.Answer(Dialogs.Fill<BookEditForm>(f =>
			{
				f.titleTextBox.Text = "Огни над морем";
				f.AddAuthor(AuthorId(form, "Greaves"));
				f.RemoveGenre("sf");
				f.AddGenre("detective");
				f.okButton.PerformClick();
			}));
			form.Fire("EditBookToolStripMenuItem_Click");
			Assert.Equal("Огни над морем", books.CurrentRow.Cells[2].Value);
			Assert.Equal("Огни над морем", form.Get<BookPane>("bookPane").Get<Label>("titleLabel").Text);
			// Greaves's count is two at once: his own book plus the edited one.
			Assert.Equal(2, (int)form.DB.tbAuthors.Select("id=" + AuthorId(form, "Greaves"))[0]["bookCount"]);
			form.Fire("ReloadAuthorsButton_Click");
			// sf drops to 0 and detective rises to 2, the other book's genre plus this one.
			Assert.Equal(0, (int)form.DB.tbGenres.Select("genre='sf'")[0]["bookCount"]);
			Assert.Equal(2, (int)form.DB.tbGenres.Select("genre='detective'")[0]["bookCount"]);
		});
	}

	[Fact]
	public void EditingAnAuthorChangesItsNamesAndShiftEGivesANewUid()
	{
		var props = Library("book_utf8.fb2");
		Ui.Run(() =>
		{
			var form = StartAt(props, "Звездина");
			Dialogs.Answer(Dialogs.Fill<AuthorEditForm>(f =>
			{
				f.lastNameTextBox.Text = "Светлова";
				f.emailTextBox.Text = "anna@example.org";
				f.OkButton.PerformClick();
			}));
			// Cell (1, 0) is the first author row, the only one in this library; the double-click
			// opens the edit form.
			form.Call("dgvAuthors_CellDoubleClick", form, new DataGridViewCellEventArgs(1, 0));
			Assert.Equal("Светлова, Анна Сергеевна", Grid(form, "dgvAuthors").Rows[0].Cells[1].Value);
			var pane = form.Get<AuthorPane>("authorPane");
			Assert.Equal("anna@example.org", pane.Get<Label>("emailLabel").Text);
			Assert.Equal("", pane.Get<Label>("uidLabel").Text);
			// Key holds Shift in the X11 key state, since the handler reads it from
			// Control.ModifierKeys.
			form.Key("authorsDataGridView_KeyDown", Keys.Shift | Keys.E);
			Assert.True(Guid.TryParse(pane.Get<Label>("uidLabel").Text, out _));
		});
	}

	[Fact]
	public void SettingsAddEditAndDeleteUsers()
	{
		var props = Library();
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			// This answer queues its own answers for the user edit forms before firing each
			// button; each Answer has its own timer.
			Dialogs.Answer(Dialogs.Fill<SettingsForm>(settings =>
			{
				Assert.True(settings.Get<Button>("editUserButton").Enabled);
				// No OK is pressed here; Fill closes the still-visible form with OK.
				Dialogs.Answer(Dialogs.Fill<UserEditForm>(f =>
				{
					f.userNameTextBox.Text = "reader";
					f.passwordTextBox.Text = "secret";
					f.cbUserRights.SelectedValue = UserRights.Read;
				}));
				settings.Fire("addUserButton_Click");
				var list = settings.Get<ListBox>("usersListBox");
				list.SelectedIndex = list.Items.Cast<DataRowView>().ToList().FindIndex(r => (string)r["username"] == "reader");
				Dialogs.Answer(Dialogs.Fill<UserEditForm>(f =>
				{
					Assert.Equal("reader", f.userNameTextBox.Text);
					f.passwordTextBox.Text = "changed";
					f.cbUserRights.SelectedValue = UserRights.Read | UserRights.Write;
				}));
				settings.Fire("editUserButton_Click");
				// An edit with the password box left empty keeps the password.
				Dialogs.Answer(Dialogs.Fill<UserEditForm>(f =>
				{
					// OK closes the form itself, so Fill sets no result; the check shows OK gave
					// it.
					f.OkButton.PerformClick();
					Assert.Equal(DialogResult.OK, f.DialogResult);
				}));
				settings.Fire("editUserButton_Click");
			}));
			form.Fire("settingsToolStripMenuItem_Click");
			var reader = form.DB.tbUsers.Select("username='reader'").Single();
			Assert.Equal((int)(UserRights.Read | UserRights.Write), Convert.ToInt32(reader["rights"]));
			// Only the changed password opens a session; the old one gives null.
			Assert.Null(form.DB.GetUserSession("reader", Encryptor.GetHash("secret")));
			Assert.NotNull(form.DB.GetUserSession("reader", Encryptor.GetHash("changed")));

			// Logged in as the reader, Edit follows the reader's own row only.
			void LogIn(string user, string password)
			{
				form.config.dBConnections[0].SavedUsername = user;
				form.config.dBConnections[0].SavedPassword = Encryptor.GetHash(password);
				form.Call("ConnectionMenuItem_Click", form.Get<ToolStripMenuItem>("connectionsToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == props.Name), EventArgs.Empty);
			}
			LogIn("reader", "changed");
			Dialogs.Answer(Dialogs.Fill<SettingsForm>(settings =>
			{
				var list = settings.Get<ListBox>("usersListBox");
				var rows = list.Items.Cast<DataRowView>().ToList();
				list.SelectedIndex = rows.FindIndex(r => (string)r["username"] == "reader");
				// The reader can edit its own row but not the admin's.
				Assert.True(settings.Get<Button>("editUserButton").Enabled);
				list.SelectedIndex = rows.FindIndex(r => (string)r["username"] == "admin");
				Assert.False(settings.Get<Button>("editUserButton").Enabled);
			}));
			form.Fire("settingsToolStripMenuItem_Click");
			LogIn("admin", "admin");

			Dialogs.Answer(Dialogs.Fill<SettingsForm>(settings =>
			{
				var list = settings.Get<ListBox>("usersListBox");
				list.SelectedIndex = list.Items.Cast<DataRowView>().ToList().FindIndex(r => (string)r["username"] == "reader");
				// The delete asks for confirmation, answered Yes.
				Dialogs.Answer(Dialogs.Press(DialogResult.Yes));
				settings.Fire("delUserButton_Click");
			}));
			form.Fire("settingsToolStripMenuItem_Click");
			Assert.Empty(form.DB.tbUsers.Select("username='reader'"));
		});
	}

	[Fact]
	public void DatabaseInformationShowsTheLibrarysFigures()
	{
		var props = Library("book_utf8.fb2", "book_sequence.fb2");
		Ui.Run(() =>
		{
			var form = Ui.Start(props);
			string books = null, authors = null, size = null, place = null;
			Dialogs.Answer(Dialogs.Fill<DatabaseInformationForm>(f =>
			{
				books = f.Get<Label>("booksCountValueLabel").Text;
				authors = f.Get<Label>("authorsCountValueLabel").Text;
				size = f.Get<Label>("dbSizeValueLabel").Text;
				place = f.Get<Label>("placeValueLabel").Text;
			}));
			form.Fire("databaseInformationToolStripMenuItem_Click");
			Assert.Equal("2", books);
			Assert.Equal("2", authors);
			// Only the number before the first space of the size text is compared; the session
			// token is the form's private _token field.
			Assert.Contains(form.DB.GetDBSize(form.Get<Guid?>("_token")).Split(' ')[0], size);
			// A SQLite place shows its file path, a server place its database name.
			Assert.Contains(driver == "SQLite" ? props.FilePath : props.Database, place);
		});
	}
}

/// <summary>
/// Runs every fact on SQLite.
/// </summary>
public class SQLiteProgramJobs() : ProgramJobs("SQLite");

/// <summary>
/// Runs every fact on a Postgres server set by the NOWHERELIB_PG_* environment settings.
/// </summary>
public class PostgresProgramJobs() : ProgramJobs("Postgresql");
