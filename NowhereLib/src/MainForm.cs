/*
 * A Windows Forms front end for a library of FB2 books. The constructor reads the config, creates
 * an FB2LibDB object and binds its author, book, genre and genre-book tables to grids through
 * DataViews and BindingSources, then connects to the default database. ConnectToDB logs in and
 * stores a session token in _token and the connection properties in _props; the later database
 * calls pass that token. Long loops on the UI thread call EnableProgressBar first, then
 * IncrementProgress and Application.DoEvents for each item, check stopOperations, and call
 * DisableProgressBar at the end. File import runs on a BackgroundWorker that works on a copy of
 * the import list and reports each row back to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Taskbar;
using System.IO.Compression;
using FB2Lib;
using System.Globalization;
using System.Configuration;
using DiffPlex;
using DiffPlex.DiffBuilder;
using System.Diagnostics;

namespace NowhereLib
{
    public class MainForm : Form
    {
        /// <summary>
        /// Set in the constructor: the config file beside the executable when one exists there,
        /// else the one in the user profile folder. The config is saved back to this same path
        /// after the Connections dialog is confirmed and when the form closes.
        /// </summary>
        public string configPath;
        public Config config;
        /// <summary>
        /// Records which alphabet's letter buttons are in the panel now. It starts as none, so the
        /// first click on either alphabet button always puts its letter buttons in.
        /// </summary>
        private enum ButtonsMode
        {
            none,
            latin,
            russian
        }
        /// <summary>
        /// The main database object. The author, book, genre and genre-book grids are bound to its
        /// tables in the constructor. The return values of GetAuthorBooks, GetGenreBooks and the
        /// search calls are never used, so the form sees their results only through those bound
        /// tables.
        /// </summary>
        public FB2LibDB.FB2LibDB DB;
        /// <summary>
        /// Properties of the current connection. The import folder, the Bad and Sources folders and
        /// the last save folder are read from and written to this object. It stays null until
        /// ConnectToDB gets past its login steps or the Connections dialog assigns it.
        /// </summary>
        private FB2LibDB.DBConnectionProperties _props;
        public List<FB2LibDB.DBDriverProperties> availablePlugins;
        private List<Button> latinButtons;
        private List<Button> russianButtons;
        private ButtonsMode buttonsMode;
        public string appPath;
        /// <summary>
        /// The letter button that is currently highlighted, together with the back color it had
        /// before it was highlighted. A single oldColor is kept, so only one button can be green at
        /// a time.
        /// </summary>
        private Button selectedButton;
        private Color oldColor;
        private DataView dvAuthors;
        private DataView dvGenres;
        private DataView dvGenreBooks;
        private BindingSource bsAuthors;
        private BindingSource bsBooks;
        private BindingSource bsGenres;
        private BindingSource bsGenreBooks;
        /// <summary>
        /// Readonly because the import grid stays bound to this one table. The background import
        /// reads a Copy of it, and its rows are updated in place as progress comes in.
        /// </summary>
        private readonly DataTable tbImport;
        private BackgroundWorker _backgroundWorker;
        private XmlLoadSettings loadSettings;
        /// <summary>
        /// Reset by EnableProgressBar and set by the status bar's split button. Loops test it only
        /// after an item is done, so the current book always finishes before the loop stops.
        /// </summary>
        private bool stopOperations;
        private bool tabGenresInitialised;
        /// <summary>
        /// Count and upper bound for IncrementProgress and UpdateProgress, set by
        /// EnableProgressBar.
        /// </summary>
        private int ProgressCounter;
        private int ProgressMaximum;
        private AuthorPane authorPane;
        private BookPane bookPane;
        private BookPane genresBookPane;
        /// <summary>
        /// Session token from GetUserSession or the login dialog. It is passed to every call on DB
        /// and to the import database.
        /// </summary>
        private Guid? _token;
        /// <summary>
        /// Created on the first merge of authors and reused afterwards through FillForm.
        /// </summary>
        private CombineAuthorForm CombineAuthorForm;
        BookEditForm bookEditForm;
        
        private int currentAuthorRowIndex;
        /// <summary>
        /// Id of the author to select again after the authors grid is sorted. Set by clicks on the
        /// grid and by mouse-downs on column headers.
        /// </summary>
        private int currentAuthorId;

        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem файлToolStripMenuItem;
        private StatusStrip statusStrip1;
        private ToolStripMenuItem выходToolStripMenuItem;
        private TabControl tabControlMain;
        private TabPage tabPageAuthors;
        private TabPage tabPageGenres;
        private ToolStripMenuItem connectionsToolStripMenuItem;
        private DataGridView dgvAuthors;
        private SplitContainer genresMainSplitContainer;
        private SplitContainer genresChildSplitContainer;
        private DataGridView dgvAuthorBooks;
        private ContextMenuStrip booksContextMenuStrip;
        private ToolStripMenuItem DelBookToolStripMenuItem;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private SplitContainer authorsMainSplitContainer;
        private SplitContainer authorsChildSplitContainer;
        private Panel alphabetSelectorPanel;
        private ToolStrip toolStrip1;
        private ToolStripTextBox authorsFilterToolStripTextBox;
        private Button russianLettersButton;
        private Button latinLettersButton;
        private ContextMenuStrip authorsContextMenuStrip;
        private ToolStripMenuItem editAuthorToolStripMenuItem;
        private ToolStripMenuItem editBookToolStripMenuItem;
        private ToolStripMenuItem saveBookToDiskToolStripMenuItem;
        private ToolStripProgressBar toolStripProgressBar;
        private TabPage tabPageImport;
        private SplitContainer splitContainer1;
        private ToolStrip toolStripImport;
        private ToolStripButton toolStripButtonAddFiles;
        private ToolStripButton toolStripButtonAddFolder;
        private DataGridView importDataGridView;
        private ToolStripMenuItem CombineAuthorToolStripMenuItem;
        private ToolStripMenuItem deleteAuthorToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripStatusLabel LabelAuthorId;
        private ToolStripStatusLabel LabelBookId;
        private ToolStripButton toolStripButtonStartImport;
        private ContextMenuStrip importContextMenuStrip;
        private ToolStripMenuItem clearListToolStripMenuItem;
        private ToolStripStatusLabel LabelOperation;
        private ToolStripButton toolStripButtonStopImport;
        private DataGridViewTextBoxColumn impColID;
        private DataGridViewTextBoxColumn impColFileName;
        private DataGridViewTextBoxColumn impColFilePath;
        private DataGridViewTextBoxColumn impColFileSize;
        private DataGridViewTextBoxColumn impColResult;
        private ToolStripButton ClearFilterButton;
        private ToolStripButton ReloadAuthorsButton;
        private ToolStripMenuItem compareBooksToolStripMenuItem;
        private ToolStripMenuItem databaseInformationToolStripMenuItem;
        private ToolStripMenuItem viewBookSourceToolStripMenuItem;
        private ToolStripStatusLabel labelTest;
        private ToolStripSplitButton toolStripSplitButton1;
        private ToolStripMenuItem moveBooksToAnotherDatabaseToolStripMenuItem;
        private TextBox bookSearchTextBox;
        private Button bookSearchButton;
        private ToolStripMenuItem readLaterToolStripMenuItem;
        private ToolStripStatusLabel LabelSelected;
        private ToolStripStatusLabel LabelAuthorsCount;
        private ToolStripStatusLabel LabelBooksCount;
        private ToolStripMenuItem markAuthorToolStripMenuItem;
        private DataGridViewTextBoxColumn dgvAuthorsColId;
        private DataGridViewTextBoxColumn dgvAuthorsColAuthor;
        private DataGridViewTextBoxColumn dgvAuthorsColBookCount;
        private DataGridViewTextBoxColumn dgvAuthorsColMarked;
        private DataGridView dgvGenreBooks;
        private ContextMenuStrip GBDGVcontextMenuStrip;
        private ToolStripMenuItem GBDGVEditBookDataToolStripMenuItem;
        private ToolStripMenuItem viewBookSourceToolStripMenuItem1;
        private DataGridViewCheckBoxColumn dgvAuthorBooksColReadLater;
        private DataGridViewTextBoxColumn dgvAuthorBooksColID;
        private DataGridViewTextBoxColumn dgvAuthorBooksColTitle;
        private DataGridViewTextBoxColumn dgvAuthorBooksColSize;
        private DataGridViewTextBoxColumn dgvAuthorBooksColGenres;
        private DataGridViewTextBoxColumn dgvAuthorBooksColLang;
        private DataGridViewTextBoxColumn dgvAuthorBooksColVersion;
        private ToolStripMenuItem GBDGVComparetoolStripMenuItem;
        private DataGridView dgvGenres;
        private DataGridViewTextBoxColumn dgvGenresColId;
        private DataGridViewTextBoxColumn dgvGenresColGenre;
        private DataGridViewTextBoxColumn dgvGenresColName;
        private DataGridViewTextBoxColumn dgvGenresColBookCount;
        private DataGridViewTextBoxColumn dgvGenreBooksColId;
        private DataGridViewTextBoxColumn dgvGenreBooksColTitle;
        private DataGridViewTextBoxColumn dgvGenreBooksColSize;
        private DataGridViewTextBoxColumn dgvGenreBooksColLang;
        private DataGridViewTextBoxColumn dgvGenreBooksColVersion;

        /// <summary>
        /// The order of steps matters. The config comes first because the window state, cache flag
        /// and connection list are taken from it. InitializeComponent must run before anything
        /// touches a control, including UpdateConnectionsMenu and the bindings. The panes must
        /// exist before the default connection, which may restore a selection into them.
        /// </summary>
        public MainForm()
        {
            appPath = Path.GetDirectoryName(Application.ExecutablePath);
            if (File.Exists(Path.Combine(appPath, "NowhereLib.config")))
            {
                configPath = Path.Combine(appPath, "NowhereLib.config");
            }
            else
            {
                configPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "NowhereLib.config");
            }
            
            // Every later setting is read from here: window state, cache use, WinMerge path,
            // reader path, the connection list and the default connection name.
            config = Config.Read(configPath);
            WindowState = config.FormWindowState;
            buttonsMode = ButtonsMode.none;
            GenerateButtons();
            DB = new FB2LibDB.FB2LibDB()
            {
                UseCache = config.UseCache
            };
            availablePlugins = DB.GetPlugins();
            InitializeComponent();
            // The registry is searched only when the config has no WinMerge path. The search
            // throws when nothing is found, so failure leaves the path empty, and CompareBooks
            // then reports it if WinMerge use is on.
            if (string.IsNullOrEmpty(config.WinMergePath))
            {
                try
                {
                    config.WinMergePath = GetWinMergeFullPathFromRegistryEx();
                }
                catch
                {
                    //Глотаем ошибку
                }
            }
            // This must run after InitializeComponent, since it fills the menu items that
            // InitializeComponent creates.
            UpdateConnectionsMenu();

            // Authors and genres go through a DataView so that RowFilter can narrow what the grid
            // shows without changing DB.tbAuthors. The BindingSource on top of it gives GoToAuthor
            // and GoToGenre their Find and Position.
            dvAuthors = new DataView(DB.tbAuthors);
            bsAuthors = new BindingSource
            {
                DataSource = dvAuthors
            };
            dgvAuthors.DataSource = bsAuthors;

            // Author books are bound to the table directly, with no view, so no filter ever
            // applies to them.
            bsBooks = new BindingSource
            {
                DataSource = DB.tbAuthorBooks
            };
            dgvAuthorBooks.DataSource = bsBooks;

            dvGenres = new DataView(DB.tbGenres);
            bsGenres = new BindingSource
            {
                DataSource = dvGenres
            };
            dgvGenres.DataSource = bsGenres;

            dvGenreBooks = new DataView(DB.tbGenreBooks);
            bsGenreBooks = new BindingSource
            {
                DataSource = dvGenreBooks
            };
            dgvGenreBooks.DataSource = bsGenreBooks;

            // Создаем таблицу отобранных для импорта книг
            tbImport = new DataTable("tbImport");
            // AddFileList fills only filePath, fileName and fileSize. The id column stays DBNull,
            // and result stays empty until the import reports the row.
            tbImport.Columns.Add(new System.Data.DataColumn("id", typeof(int)));
            tbImport.Columns.Add(new System.Data.DataColumn("filePath", typeof(string)));
            tbImport.Columns.Add(new System.Data.DataColumn("fileName", typeof(string)));
            tbImport.Columns.Add(new System.Data.DataColumn("fileSize", typeof(int)));
            tbImport.Columns.Add(new System.Data.DataColumn("result", typeof(ImportResult)));

            // DB raises this event at the start and end of a table refresh. Binding on authors and
            // books is suspended in between, and the two events must come in pairs or the grids
            // stay detached.
            DB.TableRefreshEvent += new FB2LibDB.FB2LibDB.TableRefreshEventHandler(TableRefreshEventHandler);
            // Used by FB2Reader in AddBookStream: a DTD in a book file is ignored instead of
            // processed, and whitespace is kept as it is in the file.
            var settings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore };
            loadSettings = new XmlLoadSettings(settings, System.Xml.Linq.LoadOptions.PreserveWhitespace);
            #region Check Available Plugins
            // Returning here skips the grid setup, the panes and the default connection, so the
            // form opens with only the controls InitializeComponent built.
            if (availablePlugins.Count == 0)
            {
                MessageBox.Show("Не найдены плагины! Проверьте установку!");
                return;
            }
            #endregion

            // The grids' built-in copy is off. Ctrl+C is handled in their KeyDown handlers
            // instead, which put just one author name or book title on the clipboard.
            dgvAuthors.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            dgvAuthorBooks.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            // With the invariant culture, a numeric version is shown with a dot as decimal
            // separator whatever the user's locale.
            dgvAuthorBooks.Columns["dgvAuthorBooksColVersion"].DefaultCellStyle.FormatProvider = CultureInfo.InvariantCulture;
            dgvGenreBooks.Columns["dgvGenreBooksColVersion"].DefaultCellStyle.FormatProvider = CultureInfo.InvariantCulture;

            // Данные формы импорта файлов
            importDataGridView.DataSource = tbImport;

            // Author's info form
            authorPane = new AuthorPane();
            // The author pane and the book pane share the same panel and both fill it.
            // UpdateAuthorPane makes the author pane visible, and UpdateBookPane hides it and
            // shows the book pane.
            authorsChildSplitContainer.Panel2.Controls.Add(authorPane);
            authorPane.Dock = DockStyle.Fill;
            authorPane.Visible = false;

            bookPane = new BookPane();
            authorsChildSplitContainer.Panel2.Controls.Add(bookPane);
            bookPane.Dock = DockStyle.Fill;
            bookPane.Visible = false;
            // A click on an author link in the preview selects that author in the authors grid. A
            // click on a genre link switches to the Genres tab.
            bookPane.AuthorsLabelClickEvent += new BookPane.AuthorsLabelClickHandler(AuthorsLabel_LinkClicked);
            bookPane.GenresLabelClickEvent += new BookPane.GenresLabelClickHandler(BookPaneGenreClick);
            
            genresBookPane = new BookPane();
            genresChildSplitContainer.Panel2.Controls.Add(genresBookPane);
            genresBookPane.Dock = DockStyle.Fill;
            genresBookPane.Visible = false;
            // The genre tab's preview works the other way round: an author link switches to the
            // Authors tab, and a genre link stays on the Genres tab.
            genresBookPane.AuthorsLabelClickEvent += new BookPane.AuthorsLabelClickHandler(GenresBookPaneAuthorClick);
            genresBookPane.GenresLabelClickEvent += new BookPane.GenresLabelClickHandler(GenresBookPane_GenresLabelClickEvent);

            // Connecting restores the last selection into the panes, so it comes after they exist.
            if (!string.IsNullOrEmpty(config.DefaultConnectionName))
            {
                // SingleOrDefault gives null when no saved connection has the default name, and
                // throws if two connections share it.
                ConnectToDB(config.dBConnections.SingleOrDefault(p => p.Name == config.DefaultConnectionName));
            }
        }

        private void TableRefreshEventHandler(object sender, FB2LibDB.TableRefreshEventArgs e)
        {
            if (e.Start)
            {
                bsAuthors.SuspendBinding();
                bsBooks.SuspendBinding();
            }
            else
            {
                bsAuthors.ResumeBinding();
                bsBooks.ResumeBinding();
            }
        }

        /// <summary>
        /// Creates the buttons without showing them; LatinLettersButton_Click adds one set to the
        /// panel. There are 26 Latin letters (code points 65 to 90) and 32 Cyrillic capitals
        /// starting at U+0410. Each set starts at x = 111 and steps 22 pixels, so the third button
        /// sits at 111 + 2·22 = 155 and the last Latin one at 661.
        /// </summary>
        private void GenerateButtons()
        {
            latinButtons = new List<Button>();
            russianButtons = new List<Button>();

            char[] latinCharacters = Enumerable.Range(65, 26).Select(i => (char)i).ToArray();
            char[] russianCharacters = Enumerable.Range(1040, 32).Select(i => (char)i).ToArray();
            int left = 111;
            foreach (var ch in latinCharacters)
            {
                // The "letterButton" tag is how LatinLettersButton_Click later finds these buttons
                // among the panel's other controls to remove them.
                var button = new Button()
                {
                    Location = new System.Drawing.Point(left, 5),
                    Size = new System.Drawing.Size(20, 21),
                    Text = ch.ToString(),
                    Tag = "letterButton"
                };
                button.Click += new EventHandler(OnLetterButtonClick);
                latinButtons.Add(button);
                left += 22;
            }
            left = 111;
            foreach (var ch in russianCharacters)
            {
                var button = new Button()
                {
                    Location = new System.Drawing.Point(left, 5),
                    Size = new System.Drawing.Size(20, 20),
                    Text = ch.ToString(),
                    Tag = "letterButton"
                };
                button.Click += new EventHandler(OnLetterButtonClick);
                russianButtons.Add(button);
                left += 22;
            }
        }
        /// <summary>
        /// Both menus are rebuilt from config.dBConnections each time, so they follow any change
        /// made in the Connections dialog. ConnectToDB then hides the move entry of the database
        /// that is open.
        /// </summary>
        private void UpdateConnectionsMenu()
        {
            connectionsToolStripMenuItem.DropDownItems.Clear();
            moveBooksToAnotherDatabaseToolStripMenuItem.DropDownItems.Clear();
            if (config.dBConnections.Count != 0)
            {
                foreach (FB2LibDB.DBConnectionProperties p in config.dBConnections)
                {
                    ToolStripMenuItem connectionItem = new ToolStripMenuItem(p.Name)
                    {
                        Checked = true
                    };
                    connectionItem.Click += new EventHandler(ConnectionMenuItem_Click);
                    connectionsToolStripMenuItem.DropDownItems.Add(connectionItem);
                    if (p.Name == config.DefaultConnectionName)
                    {
                        // After this, only the item whose name is the default connection ends up
                        // checked; the true set in the initializer is always overwritten.
                        connectionItem.Checked = true;
                    }
                    else
                    {
                        connectionItem.Checked = false;
                    }

                    // перенос книг
                    ToolStripMenuItem moveItem = new ToolStripMenuItem(p.Name)
                    {
                        Name = p.Name
                    };
                    moveItem.Click += new EventHandler(bookMove_Click);
                    moveBooksToAnotherDatabaseToolStripMenuItem.DropDownItems.Add(moveItem);
                }
            }
        }
        /// <summary>
        /// Moves the selected books into the database named by the clicked menu item. It opens a
        /// separate FB2LibDB in insert mode, gets a session there from the saved credentials or the
        /// login dialog, and copies and deletes each book through MoveBooks. Every way out calls
        /// EndInsert on the target and enables the window again.
        /// </summary>
        private void bookMove_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (dgvAuthorBooks.SelectedRows.Count < 1) return;
            Cursor.Current = Cursors.WaitCursor;
            EnableControls(false);
            EnableProgressBar("Перенос книг в другую базу", 0, dgvAuthorBooks.SelectedRows.Count);
            using (FB2LibDB.FB2LibDB TargetDb = new FB2LibDB.FB2LibDB())
            {
                // Cells[0] is the id because the id column is the first one added to this grid in
                // InitializeComponent.
                int[] ids = new int[dgvAuthorBooks.SelectedRows.Count];
                for (int i = 0; i < dgvAuthorBooks.SelectedRows.Count; i++)
                {
                    ids[i] = (int)dgvAuthorBooks.SelectedRows[i].Cells[0].Value;
                }
                // The ids are already in the array, so the selection can be cleared before the
                // books start disappearing from the grid.
                dgvAuthorBooks.ClearSelection();
                Application.DoEvents();
                FB2LibDB.DBConnectionProperties props = config.dBConnections[config.dBConnections.Find("name", menuItem.Text)];
                TargetDb.BeginInsert(props, false);
                Guid? token = null;
                // With a saved user name and password, the session is opened without asking. A
                // wrong password ends the move before any book is touched.
                if (!string.IsNullOrEmpty(props.SavedUsername) && !string.IsNullOrEmpty(props.SavedPassword))
                {
                    token = TargetDb.GetUserSession(TargetDb.CurrentConnection.SavedUsername, TargetDb.CurrentConnection.SavedPassword);
                    if (!token.HasValue)
                    {
                        MessageBox.Show("Сохраненный пароль неверен!", "Невозможно подключиться.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // EndInsert is called on every way out, so the target's insert session is
                        // always closed, and the window is given back.
                        TargetDb.EndInsert();
                        DisableProgressBar();
                        EnableControls(true);
                        return;
                    }
                    try
                    {
                        MoveBooks(ids, TargetDb, token);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, GlobalStrings.ConnectionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        TargetDb.EndInsert();
                        DisableProgressBar();
                        EnableControls(true);
                        return;
                    }
                }
                else
                {
                    // Without saved credentials the user logs in. If the dialog is cancelled,
                    // nothing is moved, but EndInsert below still closes the insert session.
                    UserAuthForm userAuthForm = new UserAuthForm(TargetDb);
                    if (userAuthForm.ShowDialog() == DialogResult.OK)
                    {
                        token = userAuthForm.token;
                        MoveBooks(ids, TargetDb, token);
                    }
                }
                Application.DoEvents();
                TargetDb.EndInsert();
            }
            DisableProgressBar();
            EnableControls(true);
            Cursor.Current = Cursors.Default;
            dgvAuthorBooks.Focus();
        }
        /// <summary>
        /// Each book is read in full from the main database, added to the target, and only then
        /// deleted from the source, so a failed add never loses a book. The first exception is
        /// shown and stops the loop, and the books already moved stay moved. DoEvents lets a click
        /// on the stop button be seen between books.
        /// </summary>
        private void MoveBooks(int[] bookIds, FB2LibDB.FB2LibDB TargetDB, Guid? TargetToken)
        {
            foreach (int bookId in bookIds)
            {
                IncrementProgress();
                Application.DoEvents();
                try
                {
                    FB2File book = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.All);
                    TargetDB.AddBook(TargetToken, book);
                    DB.DeleteBook(_token, bookId);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    break;
                }
                if (stopOperations) break;
            }
        }
        private void ВыходToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// The menus are rebuilt even when the dialog is cancelled, because the dialog was given
        /// the config and may have changed its connection list. Only OK saves the config and
        /// connects to the connection selected in the dialog.
        /// </summary>
        private void ConnectionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var connectionsForm = new ConnectionsForm(config, availablePlugins);
            DialogResult dr = connectionsForm.ShowDialog();
            UpdateConnectionsMenu();
            if (dr == DialogResult.OK)
            {
                config.Save(configPath);
                if (config.dBConnections.Count != 0)
                {
                    if (connectionsForm.connectionsListBox.SelectedItem != null)
                    {
                        FB2LibDB.DBConnectionProperties props = (FB2LibDB.DBConnectionProperties)connectionsForm.connectionsListBox.SelectedItem;
                        ConnectToDB(props);
                        _props = props;
                    }
                }
            }
        }

        /// <summary>
        /// Logs in to the given connection and loads the tables with the token it gets. Saved user
        /// and password open a session without asking. A saved user alone, or no saved user, opens
        /// the login dialog, and cancelling it disconnects. On success the default folders, last
        /// selection, title, author count and menus are set.
        /// </summary>
        private void ConnectToDB(FB2LibDB.DBConnectionProperties props)
        {
            Application.DoEvents();
            // Every way out before the end leaves the window as at a start with no connection.
            EnableControls(false);
            try
            {
                DB.Connect(props, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, GlobalStrings.ConnectionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!string.IsNullOrEmpty(DB.CurrentConnection?.SavedUsername))
            {
                if (!string.IsNullOrEmpty(DB.CurrentConnection?.SavedPassword))
                {
                    _token = DB.GetUserSession(DB.CurrentConnection.SavedUsername, DB.CurrentConnection.SavedPassword);
                    if (!_token.HasValue)
                    {
                        MessageBox.Show("Сохраненный пароль неверен!", "Невозможно подключиться.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Clearing both fields means that a later ConnectToDB given these same
                        // properties goes to the login-dialog branch instead of retrying the
                        // rejected password.
                        props.SavedPassword = null;
                        props.SavedUsername = null;
                        DB.Disconnect();
                        return;
                    }
                    else
                    {
                        try
                        {
                            DB.FillTables(_token);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, GlobalStrings.ConnectionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            DB.Disconnect();
                            return;
                        }
                    }
                }
                else
                {
                    UserAuthForm userAuthForm = new UserAuthForm(DB);
                    if (userAuthForm.ShowDialog() == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        _token = userAuthForm.token;
                        DB.FillTables(_token);
                        Cursor.Current = Cursors.Default;
                    }
                    else
                    {
                        DB.Disconnect();
                        return;
                    }
                }
            }
            else
            {
                UserAuthForm userAuthForm = new UserAuthForm(DB);
                if (userAuthForm.ShowDialog() == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    _token = userAuthForm.token;
                    DB.FillTables(_token);
                    Cursor.Current = Cursors.Default;
                }
                else
                {
                    DB.Disconnect();
                    return;
                }
            }
            
            _props = props;
            if (DB.CurrentConnection.LocalDb)
            {
                // Only an empty string counts as unset here, not null. For example, a FilePath of
                // C:\Lib\books.db gives C:\Lib\Bad and C:\Lib\Sources.
                if (_props.BadFilesPath == "") _props.BadFilesPath = Path.Combine(Path.GetDirectoryName(_props.FilePath), "Bad");
                if (_props.SourceFilesPath == "") _props.SourceFilesPath = Path.Combine(Path.GetDirectoryName(_props.FilePath), "Sources");
            }
            // GoToAuthor and UpdateAuthorPane must run before GoToBook. UpdateAuthorPane loads
            // that author's books into the books grid, and only then can GoToBook find the saved
            // book id among its rows. An id that is not a number is skipped.
            if(!(DB.DataBaseSettings is null))
            {
                if(int.TryParse(DB.DataBaseSettings.LastSelectedAuthor, out int lastAuthorId))
                {
                   
                   GoToAuthor(lastAuthorId);
                    UpdateAuthorPane(lastAuthorId);
                }
                if(int.TryParse(DB.DataBaseSettings.LastSelectedBookId, out int lastBookId))
                {
                    GoToBook(lastBookId);
                }
            }
            EnableControls(DB.Connected);
            Text = string.Format(GlobalStrings.FormTitleConnected, props.Name, DB.CurrentUser.Username);
            LabelAuthorsCount.Text = $"Авторов: {DB.tbAuthors.Rows.Count}";
            // Rebuilding the menu makes every move item visible again before the current
            // database's item is hidden. Only move items have Name set, so searching by name with
            // searchAllChildren false matches only the move item.
            UpdateConnectionsMenu();
            // Скрываем кнопку текущей базы в меню перенса книг
            foreach (ToolStripItem item in moveBooksToAnotherDatabaseToolStripMenuItem.DropDownItems.Find(DB.CurrentConnection.Name, false))
            {
                item.Visible = false;
            }
        }

        /// <summary>
        /// Switches off the controls that need a live connection. The controls are switched off
        /// while long operations run and stay off after a failed connect.
        /// </summary>
        private void EnableControls(bool enable)
        {
            settingsToolStripMenuItem.Enabled = enable;
            tabControlMain.Enabled = enable;
            databaseInformationToolStripMenuItem.Enabled = enable;
            dgvAuthors.Enabled = enable;
            dgvAuthorBooks.Enabled = enable;
        }

        /// <summary>
        /// The selected author and book ids are written into DataBaseSettings before Disconnect,
        /// and the next ConnectToDB for this database reads them back. The config is saved even
        /// when no database is open, so the window state is always kept.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            config.FormWindowState = WindowState;
            if (DB.Connected)
            {
                if(dgvAuthors.SelectedRows.Count > 0)
                {
                    DB.DataBaseSettings.LastSelectedAuthor = dgvAuthors.SelectedRows[0].Cells[0].Value.ToString();
                }
                if(dgvAuthorBooks.SelectedRows.Count > 0)
                {
                    DB.DataBaseSettings.LastSelectedBookId = dgvAuthorBooks.SelectedRows[0].Cells[0].Value.ToString();
                }
                DB.RemoveUserSession(_token);
                DB.Disconnect();
            }
            config.Save(configPath);
        }

        /// <summary>
        /// Before switching, the old database records its selected author, and its session is
        /// removed and closed. ConnectToDB then logs in to the chosen one.
        /// </summary>
        private void ConnectionMenuItem_Click(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            var props = config.dBConnections[config.dBConnections.Find("Name", menuItem.Text)];
            if (DB.Connected)
            {
                if (dgvAuthors.SelectedRows.Count > 0)
                    DB.DataBaseSettings.LastSelectedAuthor = dgvAuthors.SelectedRows[0].Cells[0].Value.ToString();
                DB.RemoveUserSession(_token);
                DB.Disconnect();
            }
            ConnectToDB(props);
        }

        private void DelBookToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteBook(dgvAuthorBooks);
        }

        /// <summary>
        /// Escapes the text for a DataView LIKE filter. Square brackets are dropped because they
        /// are the escape syntax, % and * are wrapped to match literally, and quotes are doubled.
        /// For example, O'Br* becomes author like '%O''Br[*]%'. An empty box gives author like
        /// '%%', which matches every author.
        /// </summary>
        private void AuthorsFilterToolStripTextBox_TextChanged(object sender, EventArgs e)
        {
            string txBoxString = authorsFilterToolStripTextBox.Text;
            txBoxString = txBoxString.Replace("[", "");
            txBoxString = txBoxString.Replace("]", "");
            txBoxString = txBoxString.Replace("%", "[%]");
            txBoxString = txBoxString.Replace("'", "''");
            txBoxString = txBoxString.Replace("*", "[*]");
            dvAuthors.RowFilter = string.Format("author like '%{0}%'", txBoxString);
        }

        /// <summary>
        /// Both alphabet buttons use this handler; their Tag says which set is wanted. Any letter
        /// highlight and the author filter are cleared on every click. The letter buttons are
        /// swapped only when the alphabet actually changes.
        /// </summary>
        private void LatinLettersButton_Click(object sender, EventArgs e)
        {
            if (selectedButton != null)
            {
                selectedButton.BackColor = oldColor;
                selectedButton = null;
            }
            dvAuthors.RowFilter = "";
            List<Button> letterButtons = new List<Button>();
            ButtonsMode newMode = buttonsMode;
            Button alphabetButton = (Button)sender;
            if (alphabetButton.Tag.ToString() == "latin")
            {
                letterButtons = latinButtons;
                newMode = ButtonsMode.latin;
            }
            else if (alphabetButton.Tag.ToString() == "russian")
            {
                letterButtons = russianButtons;
                newMode = ButtonsMode.russian;
            }

            if (buttonsMode != newMode)
            {
                // Reverse buffers the matching buttons before the loop starts, so removing them
                // from Controls does not change the sequence while it is being enumerated.
                foreach (Button c in alphabetSelectorPanel.Controls.OfType<Button>().Reverse())
                {
                    if (c.Tag != null && c.Tag.ToString() == "letterButton")
                    {
                        alphabetSelectorPanel.Controls.Remove(c);
                    }
                }

                foreach (var btn in letterButtons)
                {
                    alphabetSelectorPanel.Controls.Add(btn);
                }
                buttonsMode = newMode;
            }
        }
        /// <summary>
        /// A second click on the lit button removes the filter and selects again the author that
        /// was selected. A click on another letter restores the old button's color and filters to
        /// authors starting with that letter, for example author like 'K%'. This replaces any text
        /// filter.
        /// </summary>
        private void OnLetterButtonClick(object sender, EventArgs e)
        {
            // Сброс
            if (selectedButton == (Button)sender)
            {
                selectedButton.BackColor = oldColor;
                selectedButton = null;
                int oldId = (int)dgvAuthors.SelectedRows[0].Cells["dgvAuthorsColId"].Value;
                dvAuthors.RowFilter = "";
                GoToAuthor(oldId);
                return;
            }
            // Undo
            if (selectedButton != null)
            {
                selectedButton.BackColor = oldColor;
            }

            Button clickedButton = (Button)sender;
            oldColor = clickedButton.BackColor;
            clickedButton.BackColor = Color.Green;
            dvAuthors.RowFilter = string.Format("author like '{0}%'", clickedButton.Text);
            selectedButton = clickedButton;
        }
        private void EditAuthorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditAuthor();
        }
        /// <summary>
        /// Loads the book in its editing form and refreshes the preview afterwards, whether the
        /// dialog was confirmed or cancelled. The form is kept in a field until the next edit
        /// replaces it.
        /// </summary>
        private DialogResult EditBook(int bookId)
        {
            FB2File book = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.ForEditing);
            bookEditForm = new BookEditForm(_token, book, DB);
            bookEditForm.SetUpForm(book);
            var result = bookEditForm.ShowDialog();
            UpdateBookPane();
            return result;
        }
        /// <summary>
        /// Jumps straight to the author when no filter narrows the list, that is, an empty filter
        /// or the filter left by an empty text box. When ResetFilterOnAuthorSelect is set, the
        /// filter and letter highlight are cleared first so the author can be found. With a filter
        /// on and the option off, the selection stays where it is.
        /// </summary>
        public void AuthorsLabel_LinkClicked(object sender, AuthorsLabelClickEventArgs e)
        {
            if (dvAuthors.RowFilter == "" || dvAuthors.RowFilter == "author like '%%'")
            {
                GoToAuthor(e.AuthorId);
            }
            if (config.ResetFilterOnAuthorSelect)
            {
                dvAuthors.RowFilter = "";
                if (selectedButton != null)
                {
                    selectedButton.BackColor = oldColor;
                    selectedButton = null;
                }
                GoToAuthor(e.AuthorId);
            }
        }

        private void GenresLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show(e.Link.LinkData.ToString(), "Link clicked!");
        }

        private void SaveBookToDiskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Ids are read from the id column of each selected row in the order SelectedRows gives
            // them.
            int[] ids = new int[dgvAuthorBooks.SelectedRows.Count];
            int i = 0;
            foreach (DataGridViewRow row in dgvAuthorBooks.SelectedRows)
            {
                ids[i] = (int)row.Cells[0].Value;
                i++;
            }

            // Holding Shift at the click turns saving into moving, which matches the menu text
            // that the Opening handler sets when Shift is held.
            SaveBook(ids, ModifierKeys == Keys.Shift);
        }

        /// <summary>
        /// Invalid file name characters for the current platform go into a regex character class.
        /// The first alternative replaces a final run of invalid characters followed by trailing
        /// dots, the second replaces each other run with one underscore. For example, A:B?. becomes
        /// A_B_.
        /// </summary>
        private static string MakeValidFileName(string name)
        {
            string invalidRegStr = System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            string regexSearch = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidRegStr);
            return System.Text.RegularExpressions.Regex.Replace(name, regexSearch, "_");
        }

        /// <summary>
        /// The dialog opens in the last import folder if it still exists. The folder of the first
        /// chosen file is remembered for next time in the connection properties.
        /// </summary>
        private void toolStripButtonAddFiles_Click(object sender, EventArgs e)
        {
            // Открыть диалог выбора файлов
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = "Book files (*.zip, *.fb2)|*.zip;*.fb2",
                InitialDirectory = Directory.Exists(_props.LastImportPath) ? _props.LastImportPath : "",
                Multiselect = true
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                AddFileList(dialog.FileNames);
                _props.LastImportPath = Path.GetDirectoryName(dialog.FileNames[0]);
            }
        }
        /// <summary>
        /// Adds one row per file to the import list; files are not checked or deduplicated, so
        /// choosing a file twice lists it twice.
        /// </summary>
        private void AddFileList(string[] files)
        {
            foreach (string book in files)
            {
                string bookName = Path.GetFileName(book);
                long fileSize = new FileInfo(book).Length;

                DataRow row = tbImport.NewRow();
                row["fileName"] = bookName;
                row["filePath"] = book;
                row["fileSize"] = fileSize;
                tbImport.Rows.Add(row);
            }
        }
        private void toolStripButtonAddFolder_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Это будет позже!");
        }

        /// <summary>
        /// Merges the selected authors through the reusable CombineAuthorForm and DB.ChangeAuthor.
        /// A result of 0, or a cancelled dialog, restores the selection. A result of -1 reports a
        /// database error. Any other value is taken as an author id named in the DoubleAuthorsError
        /// message, and Yes runs SearchBooksById with it.
        /// </summary>
        private void CombineAuthorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(dgvAuthors.SelectedRows.Count > 0)
            {
                int firstRow = dgvAuthors.FirstDisplayedScrollingRowIndex;
                Cursor = Cursors.WaitCursor;
                int[] ids = new int[dgvAuthors.SelectedRows.Count];
                for (int i = 0; i < dgvAuthors.SelectedRows.Count; i++)
                {
                    ids[i] = (int)dgvAuthors.SelectedRows[i].Cells[0].Value;
                }
                int currentRow = dgvAuthors.SelectedRows[0].Index;
                if (CombineAuthorForm is null)
                {
                    CombineAuthorForm = new CombineAuthorForm(_token, DB, ids);
                }
                else
                {
                    CombineAuthorForm.FillForm(_token, ids);
                }
                DialogResult dr = CombineAuthorForm.ShowDialog();
                int newId = 0;
                if (dr == DialogResult.OK)
                {
                    newId = DB.ChangeAuthor(_token, ids, CombineAuthorForm.newAuthorId);
                }
                if (newId == 0)
                {
                    // Column 1 is the author column. For example, with the selection on row 7: if
                    // 8 rows remain it stays on row 7, if 7 remain it moves to row 6, and in any
                    // other case it goes to row 0.
                    if(currentRow > 0 && dgvAuthors.Rows.Count > 1 && currentRow < dgvAuthors.RowCount)
                    {
                        dgvAuthors.CurrentCell = dgvAuthors[1, currentRow];
                    }
                    else if(currentRow == dgvAuthors.RowCount)
                    {
                        dgvAuthors.CurrentCell = dgvAuthors[1, currentRow - 1];
                    }
                    else
                    {
                        dgvAuthors.CurrentCell = dgvAuthors[1, 0];
                    }
                    dgvAuthors.FirstDisplayedScrollingRowIndex = firstRow;
                }
                else if (newId == -1)
                {
                    MessageBox.Show(GlobalStrings.DatabaseOperationError, GlobalStrings.CombineAuthorsError);
                }
                else
                {
                    DialogResult result = MessageBox.Show(string.Format(GlobalStrings.DoubleAuthorsError, newId), GlobalStrings.CombineAuthorsError, MessageBoxButtons.YesNo);
                    if (result == DialogResult.Yes)
                    {
                        DB.SearchBooksById(_token, newId);
                    }
                }
                Cursor = Cursors.Default;
            }
        }

        private void deleteAuthorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteAuthor();
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SettingsForm settingsForm = new SettingsForm(_token, config, DB, _props);
            settingsForm.ShowDialog();
        }

        /// <summary>
        /// Both the Bad and Sources folders must be set before the import starts, and they are
        /// created if missing. The worker is created fresh for each run with its three handlers. It
        /// receives a copy of the list, so the bound tbImport is only written from the UI thread.
        /// </summary>
        private void toolStripButtonStartImport_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(_props.BadFilesPath) || String.IsNullOrEmpty(_props.SourceFilesPath))
            {
                MessageBox.Show(GlobalStrings.DirectoriesIsNotSet, GlobalStrings.CannotStartImport, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            FB2Lib.FB2Validator.ValidatorInit();

            if (!String.IsNullOrEmpty(_props.BadFilesPath))
            {
                if (!Directory.Exists(_props.BadFilesPath))
                {
                    Directory.CreateDirectory(_props.BadFilesPath);
                }
            }
            if (!String.IsNullOrEmpty(_props.SourceFilesPath))
            {
                if (!Directory.Exists(_props.SourceFilesPath))
                {
                    Directory.CreateDirectory(_props.SourceFilesPath);
                }
            }
          
            EnableProgressBar(GlobalStrings.ImportingBooks, 0, 100);
            toolStripButtonStartImport.Enabled = false;
            toolStripButtonStopImport.Enabled = true;
            // The list keeps its rows while the import reports into them.
            clearListToolStripMenuItem.Enabled = false;
            _backgroundWorker = new BackgroundWorker()
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            _backgroundWorker.DoWork += ImportBooksFromTable;
            _backgroundWorker.ProgressChanged += ImportProgressChanged;
            _backgroundWorker.RunWorkerCompleted += ImportCompleted;
            // Each run gets a new worker, so IsBusy is false here and the worker always starts.
            if (!_backgroundWorker.IsBusy) _backgroundWorker.RunWorkerAsync(tbImport.Copy());
        }
        /// <summary>
        /// This runs on the BackgroundWorker thread and changes no table that a grid shows: the
        /// results go into a copy of the list, and each row goes out with its progress through
        /// ReportProgress, whose ProgressChanged handler runs on the UI thread.
        /// </summary>
        private void ImportBooksFromTable(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker == null) return;

            DataTable importList = (DataTable)e.Argument;
            float progress = 0f;
            // For example, 8 files give steps of 12.5, so after 3 files the reported percent is
            // (int)37.5 = 37. With an empty list the float division gives infinity instead of
            // throwing, and the loop body never runs.
            float step = 100f / importList.Rows.Count;
            // Every AddBook call in the loop happens between BeginInsert and EndInsert on a
            // database object of the import's own, as bookMove_Click moves books, so the main one
            // is neither changed nor in insert mode on this thread; ImportCompleted reloads it.
            using FB2LibDB.FB2LibDB importDB = new FB2LibDB.FB2LibDB();
            importDB.BeginInsert(_props, false);
            foreach (DataRow row in importList.Rows)
            {
                progress += step;
                string filePath = row["filePath"].ToString();
                string extension = Path.GetExtension(filePath);
                // The comparison is exact, so only lowercase .fb2 and .zip take a branch. Any
                // other file is reported with its result left empty.
                if (extension == ".fb2")
                {
                    Stream bookStream = null;
                    try
                    {
                        bookStream = File.OpenRead(filePath);
                        bool added = AddBookStream(bookStream, filePath, importDB);
                        // The stream is closed before File.Move, because the file has to be closed
                        // before it can be moved.
                        bookStream.Close();
                        if (added)
                        {
                            File.Move(filePath, Path.Combine(_props.SourceFilesPath, Path.GetFileName(filePath)));
                            row["result"] = ImportResult.Ok;
                        }
                        else
                        {
                            // A book that fails validation keeps its name with a marker before the
                            // extension: book.fb2 becomes book.bad.fb2 in the Bad folder. Its
                            // .err.txt was already written by AddBookStream.
                            File.Move(filePath, Path.Combine(_props.BadFilesPath, Path.GetFileNameWithoutExtension(filePath) + ".bad" + Path.GetExtension(filePath)));
                            row["result"] = ImportResult.ValidationError;
                        }
                    }
                    catch (Exception) when (bookStream == null)
                    {
                        // The file could not be opened, so it cannot be moved either: it stays
                        // where it is.
                        row["result"] = ImportResult.Bug;
                    }
                    catch (Exception ex)
                    {
                        bookStream.Close();
                        // The exact message text "Duplicate book." from AddBook is what sorts a
                        // file into book.duplicate.fb2. Any other failure gives book.bug.fb2.
                        if (ex.Message == "Duplicate book.")
                        {
                            File.Move(filePath, Path.Combine(_props.BadFilesPath, Path.GetFileNameWithoutExtension(filePath) + ".duplicate" + Path.GetExtension(filePath)));
                            row["result"] = ImportResult.Duplicate;
                        }
                        else
                        {
                            File.Move(filePath, Path.Combine(_props.BadFilesPath, Path.GetFileNameWithoutExtension(filePath) + ".bug" + Path.GetExtension(filePath)));
                            row["result"] = ImportResult.Bug;
                        }
                    }
                }
                else if (extension == ".zip")
                {
                    bool added = false;
                    try
                    {
                        // Only the first entry of the archive is read. It is copied into a
                        // MemoryStream because AddBookStream seeks back to the start after
                        // validating. The using blocks close the archive before the zip file is
                        // moved.
                        using (ZipArchive archive = ZipFile.OpenRead(filePath))
                        using (Stream entryStream = archive.Entries[0].Open())
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            entryStream.CopyTo(memoryStream);
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            added = AddBookStream(memoryStream, filePath, importDB);
                        }
                        if (added)
                        {
                            File.Move(filePath, Path.Combine(_props.SourceFilesPath, Path.GetFileName(filePath)));
                            row["result"] = ImportResult.Ok;
                        }
                        else
                        {
                            File.Move(filePath, Path.Combine(_props.BadFilesPath, Path.GetFileName(filePath)));
                            row["result"] = ImportResult.ValidationError;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in this branch, including an archive with no entries, moves
                        // the zip to Bad under its own name and writes the exception message to
                        // name.zip.err.txt beside it.
                        File.Move(filePath, Path.Combine(_props.BadFilesPath, Path.GetFileName(filePath)));
                        using (StreamWriter writer = new StreamWriter(Path.Combine(_props.BadFilesPath, Path.GetFileName(filePath) + ".err.txt")))
                        {
                            writer.Write(ex.Message);
                        }
                        row["result"] = ImportResult.ArchiveError;
                    }
                }
                // The row belongs to the copied table. ImportProgressChanged finds its index there
                // and writes the result into the row at the same index in tbImport.
                worker.ReportProgress((int)progress, row);
                // Cancellation is tested only after a file is fully handled, so Stop never leaves
                // a file half moved.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
            }
            importDB.EndInsert();
        }
        /// <summary>
        /// Runs on the UI thread after the loop ends, by completion, cancellation or exception. It
        /// puts the buttons back, reports an exception if there was one, and reloads the tables so
        /// imported books show up.
        /// </summary>
        private void ImportCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            toolStripButtonStartImport.Enabled = true;
            toolStripButtonStopImport.Enabled = false;
            clearListToolStripMenuItem.Enabled = true;
            DisableProgressBar();
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, GlobalStrings.ImportingBooks, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            ReloadAuthorsButton_Click(sender, e);
        }
        /// <summary>
        /// The index lookup depends on the copy and tbImport having the same rows in the same
        /// order. This holds because the list cannot be cleared while an import runs. For example,
        /// the fourth row of the copy updates tbImport.Rows[3].
        /// </summary>
        private void ImportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UpdateProgress(e.ProgressPercentage);
            DataRow row = (DataRow)e.UserState;
            tbImport.Rows[row.Table.Rows.IndexOf(row)]["result"] = row["result"];
        }
        /// <summary>
        /// Validate returns an empty string for a valid file. Otherwise its text is written to
        /// name.err.txt in the Bad folder and false is returned, with nothing added. Exceptions
        /// from reading or AddBook are not caught here; the import loop sorts them.
        /// </summary>
        private bool AddBookStream(Stream bookStream, string file, FB2LibDB.FB2LibDB importDB)
        {
            string validationErrors = FB2Validator.Validate(bookStream);
            if (validationErrors != "")
            {
                using (StreamWriter writer = new StreamWriter(Path.Combine(_props.BadFilesPath, Path.GetFileName(file) + ".err.txt")))
                {
                    writer.Write(validationErrors);
                }
                return false;
            }
            // Validation read the stream to its end, so it must be rewound before FB2Reader parses
            // it.
            bookStream.Seek(0, SeekOrigin.Begin);
            FB2File book = new FB2Reader().Read(bookStream, loadSettings);
            importDB.AddBook(_token, book);
            return true;
        }
        /// <summary>
        /// Must be called before IncrementProgress or UpdateProgress, since it sets the bounds they
        /// check. It also shows the stop button and clears stopOperations, so a stop from an
        /// earlier operation does not end this one. The taskbar starts at 0 of 100.
        /// </summary>
        private void EnableProgressBar(string text, int minimum, int maximum)
        {
            toolStripProgressBar.Minimum = minimum;
            toolStripProgressBar.Maximum = maximum;
            toolStripProgressBar.Value = minimum;
            toolStripProgressBar.Visible = true;
            LabelOperation.Text = text;
            LabelOperation.Visible = true;

            TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal);
            TaskbarManager.Instance.SetProgressValue(0, 100);
            ProgressCounter = minimum;
            ProgressMaximum = maximum;
            toolStripSplitButton1.Visible = true;
            stopOperations = false;
        }
        /// <summary>
        /// Called at the start of each item, so the bar already shows 1 while the first item runs.
        /// With 4 items it goes 1, 2, 3, 4, and it never goes past the maximum.
        /// </summary>
        private void IncrementProgress()
        {
            if (ProgressCounter < ProgressMaximum)
            {
                ProgressCounter++;
                toolStripProgressBar.Value = ProgressCounter;
                TaskbarManager.Instance.SetProgressValue(ProgressCounter, ProgressMaximum);
            }
        }

        /// <summary>
        /// Takes an absolute value rather than a step. The import uses it with a maximum of 100,
        /// and values above the maximum are ignored.
        /// </summary>
        private void UpdateProgress(int progress)
        {
            if (progress <= ProgressMaximum)
            {
                toolStripProgressBar.Value = progress;
                TaskbarManager.Instance.SetProgressValue(progress, ProgressMaximum);
            }
        }

        /// <summary>
        /// Hides the bar and the stop button and clears the taskbar progress. The counters are left
        /// as they are until the next EnableProgressBar resets them.
        /// </summary>
        private void DisableProgressBar()
        {
            toolStripProgressBar.Visible = false;
            LabelOperation.Visible = false;
            TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.NoProgress);
            toolStripSplitButton1.Visible = false;
        }

        private void ClearListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tbImport.Clear();
        }

        private void ToolStripButtonStopImport_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending. The worker sees it after the file it is
            // handling.
            _backgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Clearing the text box raises TextChanged, which sets a filter that matches every author.
        /// The previously selected author is then found again by id; 0 means no author was
        /// selected.
        /// </summary>
        private void ClearFilterButton_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            int id = 0;
            if(dgvAuthors.SelectedRows.Count > 0)
            {
                id = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
            }
            authorsFilterToolStripTextBox.Text = "";
            if(id != 0) GoToAuthor(id);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// FillTables reloads all tables with the current token, and the old scroll position is
        /// applied again. The row count check avoids scrolling a grid that has no rows.
        /// </summary>
        private void ReloadAuthorsButton_Click(object sender, EventArgs e)
        {
            int firstRow = dgvAuthors.FirstDisplayedScrollingRowIndex;
            EnableControls(false);
            DB.FillTables(_token);
            if (dgvAuthors.Rows.Count > 0)
                dgvAuthors.FirstDisplayedScrollingRowIndex = firstRow;
            EnableControls(true);
        }

        /// <summary>
        /// Compare needs exactly two selected books. The delete text switches to its plural form
        /// for several books. The save text says move when Shift is held as the menu opens.
        /// </summary>
        private void booksContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (dgvAuthorBooks.SelectedRows.Count == 2)
            {
                compareBooksToolStripMenuItem.Enabled = true;
            }
            else
            {
                compareBooksToolStripMenuItem.Enabled = false;
            }
            if (dgvAuthorBooks.SelectedRows.Count > 1)
            {
                DelBookToolStripMenuItem.Text = GlobalStrings.DelBooksMenu;
                editBookToolStripMenuItem.Enabled = true;
            }
            else
            {
                DelBookToolStripMenuItem.Text = GlobalStrings.DelBookMenu;
                editBookToolStripMenuItem.Enabled = true;
            }
            if (ModifierKeys == Keys.Shift)
            {
                saveBookToDiskToolStripMenuItem.Text = GlobalStrings.MoveBooksToDisk;
            }
            else
            {
                saveBookToDiskToolStripMenuItem.Text = GlobalStrings.SaveBooksToDisk;
            }
        }

        private void compareBooksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int book1Id = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
            int book2Id = (int)dgvAuthorBooks.SelectedRows[1].Cells[0].Value;
            CompareBooks(false, book1Id, book2Id);
        }

        private void databaseInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DatabaseInformationForm dbInfo = new DatabaseInformationForm(_token, DB, DB.CurrentConnection);
            dbInfo.ShowDialog();
        }

        private void viewBookSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int bookId = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
            ViewBookSource(bookId);
        }

        /// <summary>
        /// The merge text names the single selected author, or uses the plural header for several.
        /// Marking is offered only for exactly one author, and its text follows that author's
        /// marked column.
        /// </summary>
        private void authorsContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (dgvAuthors.SelectedRows.Count > 1)
            {
                deleteAuthorToolStripMenuItem.Text = GlobalStrings.DeleteAuthorsMenu;
                CombineAuthorToolStripMenuItem.Text = GlobalStrings.CombineAuthorsFormHeader;
            }
            else
            {
                deleteAuthorToolStripMenuItem.Text = GlobalStrings.DeleteAuthorMenu;
                CombineAuthorToolStripMenuItem.Text = string.Format(GlobalStrings.CombineAuthorFormHeader, dgvAuthors.SelectedRows[0].Cells["dgvAuthorsColAuthor"].Value);
            }
            if(dgvAuthors.SelectedRows.Count == 1)
            {
                markAuthorToolStripMenuItem.Enabled = true;
                
                if (!(bool)dgvAuthors.SelectedRows[0].Cells["dgvAuthorsColMarked"].Value)
                {
                    markAuthorToolStripMenuItem.Text = GlobalStrings.MarkAuthor;
                }
                else
                {
                    markAuthorToolStripMenuItem.Text = GlobalStrings.UnmarkAuthor;
                }
            }
            else
            {
                markAuthorToolStripMenuItem.Enabled = false;
                markAuthorToolStripMenuItem.Text = GlobalStrings.MarkAuthor;
            }
        }

        /// <summary>
        /// Records the row and id of the clicked author, which the Sorted handler uses to find the
        /// author again after a sort, then loads the author pane.
        /// </summary>
        private void authorsDataGridView_Click(object sender, EventArgs e)
        {
            if(dgvAuthors.SelectedRows.Count > 0)
            {
                int authorId = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
                currentAuthorRowIndex = dgvAuthors.SelectedCells[0].RowIndex;
                currentAuthorId = (int)dgvAuthors.SelectedRows[0].Cells["dgvAuthorsColId"].Value;
                UpdateAuthorPane(authorId);
            }
        }
        /// <summary>
        /// GetAuthorBooks refills the table bound to the books grid, and GetAuthor loads the
        /// details shown in the pane.
        /// </summary>
        private void UpdateAuthorPane(int authorId)
        {
            Cursor = Cursors.WaitCursor;
            DB.GetAuthorBooks(_token, authorId);
            LabelAuthorId.Text = "Author: " + authorId;
            FB2Lib.HeaderItems.AuthorType author = DB.GetAuthor(_token, authorId, true);
            authorPane.Visible = true;
            authorPane.UpdateAuthorPane(author);
            Cursor = Cursors.Default;
        }

        private void booksDataGridView_Click(object sender, EventArgs e)
        {
            UpdateBookPane();
        }
        /// <summary>
        /// Always hides the author pane. The preview then shows the first selected book, loaded
        /// with only the parts needed for preview. With no selection the book pane is left as it
        /// was.
        /// </summary>
        private void UpdateBookPane()
        {
            authorPane.Visible = false;
            if (dgvAuthorBooks.SelectedRows.Count > 0)
            {
                Cursor = Cursors.WaitCursor;
                int bookId = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
                FB2File book = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.ForPreview);
                bookPane.UpdateBookPane(book);
                bookPane.Visible = true;
                LabelBookId.Text = $"Book ID: {bookId}";
                Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Shortcuts for the books grid. Alt+Shift+C is tested before Shift+C, because e.Shift is
        /// also true when Alt is held, and it opens the built-in comparison. Shift+W selects every
        /// book and moves them all. All keys, matched or not, leave here marked handled and with
        /// the key press suppressed.
        /// </summary>
        private void booksDataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || (e.KeyCode == Keys.D && ModifierKeys == Keys.Shift))
            {
                DeleteBook(dgvAuthorBooks);
            }
            else if (e.KeyCode == Keys.S && ModifierKeys == Keys.Shift)
            {
                int bookId = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
                ViewBookSource(bookId);
            }
            else if (e.KeyCode == Keys.C && e.Alt && e.Shift && dgvAuthorBooks.SelectedRows.Count == 2)
            {
                int book1Id = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
                int book2Id = (int)dgvAuthorBooks.SelectedRows[1].Cells[0].Value;
                CompareBooks(true, book1Id, book2Id);
            }
            else if (e.KeyCode == Keys.C && e.Shift && dgvAuthorBooks.SelectedRows.Count == 2)
            {
                int book1Id = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
                int book2Id = (int)dgvAuthorBooks.SelectedRows[1].Cells[0].Value;
                CompareBooks(false, book1Id, book2Id);
            }
            else if (e.KeyCode == Keys.C && ModifierKeys == Keys.Control)
            {
                Clipboard.SetText(dgvAuthorBooks.SelectedRows[0].Cells["dgvAuthorBooksColTitle"].Value.ToString());
            }
            else if (e.KeyCode == Keys.W && ModifierKeys == Keys.Shift)
            {
                dgvAuthorBooks.SelectAll();
                int[] ids = new int[dgvAuthorBooks.SelectedRows.Count];
                int i = 0;
                foreach (DataGridViewRow row in dgvAuthorBooks.SelectedRows)
                {
                    ids[i] = (int)row.Cells[0].Value;
                    i++;
                }
                SaveBook(ids, true);
            }
            else if (e.KeyCode == Keys.Z && ModifierKeys == Keys.Shift)
            {
                UpdateBooksSize();
            }
            else if (e.KeyCode == Keys.G && ModifierKeys == Keys.Shift)
            {
                SelectDuplicates();
            }
            else if (e.KeyCode == Keys.H && ModifierKeys == Keys.Shift)
            {
                GetDuplicatesByHash();
            }
            else if(e.KeyCode == Keys.Return)
            {
                int bookId = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
                OpenBook(bookId);
            }
            else if (e.KeyCode == Keys.A && ModifierKeys == Keys.Control)
            {
                dgvAuthorBooks.SelectAll();
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
        }
        /// <summary>
        /// The database gets the selected ids and returns the ids it finds as duplicates by hash.
        /// Only those rows stay selected afterwards.
        /// </summary>
        private void GetDuplicatesByHash()
        {
            int[] ids = new int[dgvAuthorBooks.SelectedRows.Count];
            int i = 0;
            foreach (DataGridViewRow row in dgvAuthorBooks.SelectedRows)
            {
                ids[i] = (int)row.Cells[0].Value;
                i++;
            }
            int[] result = DB.GetDuplicatesByHash(_token, ids);
            dgvAuthorBooks.ClearSelection();
            foreach (DataGridViewRow row in dgvAuthorBooks.Rows)
            {
                int id = Convert.ToInt32(row.Cells["dgvAuthorBooksColID"].Value);
                if (result.Contains(id))
                    row.Selected = true;
                else
                {
                    row.Selected = false;
                }
            }
        }
        /// <summary>
        /// After the database deletes the duplicates among the selected books, the current author
        /// is reloaded so the books grid shows what remains.
        /// </summary>
        private void DeleteDuplicatesByHash()
        {
            int[] ids = new int[dgvAuthorBooks.SelectedRows.Count];
            int i = 0;
            foreach (DataGridViewRow row in dgvAuthorBooks.SelectedRows)
            {
                ids[i] = (int)row.Cells[0].Value;
                i++;
            }
            int deletedCount = DB.DeleteDuplicatesByHash(_token, ids);
            MessageBox.Show($"Deleted {deletedCount} books.");
            if (dgvAuthors.SelectedRows.Count > 0)
            {
                int authorId = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
                UpdateAuthorPane(authorId);
            }
        }
        /// <summary>
        /// Delete or Shift+D deletes the selected authors, and Ctrl+C copies the trimmed name of
        /// the first one. Shift+W moves all books of the author shown in the books grid, and
        /// Shift+E gives the author a new UID.
        /// </summary>
        private void authorsDataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.D && ModifierKeys == Keys.Shift) || e.KeyCode == Keys.Delete)
            {
                DeleteAuthor();
                return;
            }
            else if (e.KeyCode == Keys.C && ModifierKeys == Keys.Control)
            {

                string author = dgvAuthors.SelectedRows[0].Cells[1].Value.ToString().Trim();
                Clipboard.Clear();
                Clipboard.SetText(author);
                return;
            }
            else if (e.KeyCode == Keys.W && ModifierKeys == Keys.Shift)
            {
                dgvAuthorBooks.SelectAll();
                int[] ids = new int[dgvAuthorBooks.SelectedRows.Count];
                int i = 0;
                foreach (DataGridViewRow row in dgvAuthorBooks.SelectedRows)
                {
                    ids[i] = (int)row.Cells[0].Value;
                    i++;
                }
                SaveBook(ids, true);
                return;
            }
            else if (e.KeyCode == Keys.E && ModifierKeys == Keys.Shift)
            {
                int authorId = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
                SetNewId(authorId);
            }
        }
        /// <summary>
        /// A new random GUID string becomes the author's UID. The pane is reloaded so it shows the
        /// new value.
        /// </summary>
        private void SetNewId(int authorId)
        {
            FB2Lib.HeaderItems.AuthorType author = DB.GetAuthor(_token, authorId, true);
            author.UID = new FB2Lib.Elements.TextFieldType(Guid.NewGuid().ToString());
            DB.UpdateAuthor(_token, author);
            if (dgvAuthors.SelectedRows.Count > 0)
            {
                UpdateAuthorPane(authorId);
            }
        }
        /// <summary>
        /// In move mode, when LastSavePath exists, each book is written there as .fb2 and then
        /// deleted from the database. Otherwise a folder is chosen, and each book is written,
        /// packed into name.fb2.zip, and the bare .fb2 deleted, with nothing removed from the
        /// database. This includes a move whose folder is missing.
        /// </summary>
        private void SaveBook(int[] booksIds, bool move)
        {
            if (booksIds.Length == 0)
            {
                return;
            }
            if (move)
            {
                if (Directory.Exists(_props.LastSavePath))
                {
                    EnableProgressBar("SavingBooks", 0, booksIds.Length);
                    Cursor.Current = Cursors.WaitCursor;
                    foreach (var bookId in booksIds)
                    {
                        IncrementProgress();
                        Application.DoEvents();
                        try
                        {
                            FB2File book = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.WithSourceCode);
                            // The name has the form LastName - Title.id.fb2. NickName is used when
                            // LastName is null. The id keeps two books with the same title apart,
                            // for example Author - Title.42.fb2.
                            string fileName = MakeValidFileName((book.TitleInfo.BookAuthors[0]?.LastName ?? book.TitleInfo.BookAuthors[0].NickName).ToString()) + " - " + MakeValidFileName(book.TitleInfo.BookTitle.ToString()) + "." + bookId.ToString() + ".fb2";
                            book.ToXML(true, true).Save(Path.Combine(_props.LastSavePath, fileName));
                            // Deletion comes after the file is saved, so an exception while saving
                            // stops the loop before that book is removed.
                            DB.DeleteBook(_token, bookId);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        if (stopOperations) break;
                    }
                    Cursor.Current = Cursors.Default;
                    DisableProgressBar();
                   
                    return;
                }
            }
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            {
                if (!string.IsNullOrEmpty(_props.LastSavePath))
                {
                    folderDialog.SelectedPath = _props.LastSavePath;
                }
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    EnableProgressBar("SavingBooks", 0, booksIds.Length);
                    Cursor.Current = Cursors.WaitCursor;
                    foreach (var bookId in booksIds)
                    {
                        IncrementProgress();
                        Application.DoEvents();
                        FB2File book = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.WithSourceCode);
                        string fileName = MakeValidFileName((book.TitleInfo.BookAuthors[0].LastName ?? book.TitleInfo.BookAuthors[0].NickName).ToString()) + " - " + MakeValidFileName(book.TitleInfo.BookTitle.ToString()) + "." + bookId.ToString() + ".fb2";
                        book.ToXML(true, true).Save(Path.Combine(folderDialog.SelectedPath, fileName));

                        string zipFileName = $@"{fileName}.zip";
                        using (ZipArchive archive = ZipFile.Open(Path.Combine(folderDialog.SelectedPath, zipFileName), ZipArchiveMode.Create))
                        {
                            // The zip holds one entry named like the .fb2 file. The bare file is
                            // deleted once the archive is closed.
                            archive.CreateEntryFromFile(Path.Combine(folderDialog.SelectedPath, fileName), fileName, CompressionLevel.Optimal);
                        }
                        File.Delete(Path.Combine(folderDialog.SelectedPath, fileName));

                        if (stopOperations) break;
                    }
                    Cursor.Current = Cursors.Default;
                    _props.LastSavePath = folderDialog.SelectedPath;
                    DisableProgressBar();
                }
            }
        }
        /// <summary>
        /// Works for either books grid. The ids are copied and the selection cleared before
        /// deleting. Afterwards the old top row is scrolled to again, clamped to the rows that
        /// remain: a first row of 40 with 35 rows left becomes 34.
        /// </summary>
        private void DeleteBook(DataGridView dgv)
        {
            DialogResult confirmResult = MessageBox.Show(dgv.SelectedRows.Count > 1 ? GlobalStrings.DeleteBooks : GlobalStrings.DeleteBook, GlobalStrings.BookDeletion, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (confirmResult == DialogResult.OK)
            {
                int firstRow = dgv.FirstDisplayedScrollingRowIndex;
                EnableControls(false);
                EnableProgressBar(GlobalStrings.DeletingBooks, 0, dgv.SelectedRows.Count);
                Cursor.Current = Cursors.WaitCursor;
                int[] ids = new int[dgv.SelectedRows.Count];
                for (int i = 0; i < dgv.SelectedRows.Count; i++)
                {
                    ids[i] = (int)dgv.SelectedRows[i].Cells[0].Value;
                }
                dgv.ClearSelection();
                foreach (int id in ids)
                {
                    IncrementProgress();
                    Application.DoEvents();
                    DB.DeleteBook(_token, id);
                    if (stopOperations) break;
                }
                Cursor.Current = Cursors.Default;
                DisableProgressBar();
                if (dgv.Rows.Count > 0)
                {
                    if (firstRow >= dgv.Rows.Count) firstRow = dgv.Rows.Count - 1;
                    dgv.FirstDisplayedScrollingRowIndex = firstRow;
                }
                EnableControls(true);
            }
        }

        /// <summary>
        /// Serializes the whole book and shows the XML in a non-modal window, so several can stay
        /// open.
        /// </summary>
        private void ViewBookSource(int bookId)
        {
            string bookSource = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.All).ToXML(true, true).ToString();
            var sourceViewForm = new SourceViewForm(bookSource);
            sourceViewForm.Show();
        }

        /// <summary>
        /// Both books are serialized in full and compared as text. Equal text in the normal
        /// direction just reports Identical. With reverseMethod the built-in form always opens,
        /// even for equal books. Otherwise WinMerge is used when enabled, or the built-in form when
        /// it is not.
        /// </summary>
        private void CompareBooks(bool reverseMethod, int book1Id, int book2Id)
        {
            string book1String = DB.GetBook(_token, book1Id, FB2LibDB.GetBookOptions.All).ToXML(true, true).ToString();
            string book2String = DB.GetBook(_token, book2Id, FB2LibDB.GetBookOptions.All).ToXML(true, true).ToString();
            if (string.Compare(book1String, book2String) == 0 && !reverseMethod)
            {
                MessageBox.Show("Identical");
            }
            else
            {
                if(config.UseWinMerge && !reverseMethod)
                {
                    if(string.IsNullOrEmpty(config.WinMergePath))
                    {
                        MessageBox.Show(@"Не указан путь к WinMerge", @"Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Temporary files are named by book id in the temp folder. Stale copies are
                    // removed first, and the finally block deletes the new ones whether WinMerge
                    // ran or failed.
                    string tmpFile1 = Path.Combine(Path.GetTempPath(), book1Id.ToString() + ".fb2");
                    string tmpFile2 = Path.Combine(Path.GetTempPath(), book2Id.ToString() + ".fb2");
                    if (File.Exists(tmpFile1)) File.Delete(tmpFile1);
                    if (File.Exists(tmpFile2)) File.Delete(tmpFile2);
                    File.WriteAllText(tmpFile1, book1String);
                    File.WriteAllText(tmpFile2, book2String);

                    try
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo(config.WinMergePath)
                        {
                            Arguments = $" /e /maximize /m Full /u \"{tmpFile1}\" \"{tmpFile2}\""
                        };
                        Process process = Process.Start(startInfo);
                        // The UI thread waits here until WinMerge is closed, so the temporary
                        // files are still there while it shows them.
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        File.Delete(tmpFile1);
                        File.Delete(tmpFile2);
                    }
                }
                else
                {
                    BookCompareForm compareForm = new BookCompareForm(book1String, book2String);
                    compareForm.ShowDialog();
                    compareForm.Dispose();
                }
            }
            dgvAuthorBooks.Focus();
        }
        /// <summary>
        /// Several selected authors are deleted in a progress loop that can be stopped. A single
        /// author is confirmed by name, and the selection is moved to the row above it (or row 0)
        /// before deletion, so a neighbour stays current.
        /// </summary>
        private void DeleteAuthor()
        {
            if (dgvAuthors.SelectedRows.Count > 1)
            {
                DialogResult dr = MessageBox.Show(GlobalStrings.DeleteAuthors, GlobalStrings.DeleteAuthorTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    int firstRow = dgvAuthors.FirstDisplayedScrollingRowIndex;
                    EnableControls(false);
                    EnableProgressBar("Удаление авторов", 0, dgvAuthors.SelectedRows.Count);

                    int[] ids = new int[dgvAuthors.SelectedRows.Count];
                    for (int i = 0; i < dgvAuthors.SelectedRows.Count; i++)
                    {
                        ids[i] = (int)dgvAuthors.SelectedRows[i].Cells[0].Value;
                    }
                    foreach (int id in ids)
                    {
                        IncrementProgress();
                        Application.DoEvents();
                        DB.DeleteAuthor(_token, id);
                        if (stopOperations) break;
                    }
                    DisableProgressBar();
                    EnableControls(true);
                    if (dgvAuthors.Rows.Count > 0)
                    {
                        // As after deleting books, an old first row past the end gives the last.
                        if (firstRow >= dgvAuthors.Rows.Count) firstRow = dgvAuthors.Rows.Count - 1;
                        dgvAuthors.FirstDisplayedScrollingRowIndex = firstRow;
                    }
                    dgvAuthors.Focus();
                }
            }
            else
            {
                DialogResult dr = MessageBox.Show(string.Format(GlobalStrings.DeleteAuthor, dgvAuthors.SelectedRows[0].Cells[1].Value), GlobalStrings.DeleteAuthorTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    int firstRow = dgvAuthors.FirstDisplayedScrollingRowIndex;
                    int currentRow = dgvAuthors.SelectedRows[0].Index;
                    int id = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
                    if (currentRow != 0)
                    {
                        dgvAuthors.CurrentCell = dgvAuthors[1, currentRow - 1];
                    }
                    else
                    {
                        dgvAuthors.CurrentCell = dgvAuthors[1, 0];
                    }
                    DB.DeleteAuthor(_token, id);
                    dgvAuthors.FirstDisplayedScrollingRowIndex = firstRow;
                }
            }
        }

        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
            stopOperations = true;
        }

        /// <summary>
        /// Each selected book is loaded in full, and the size and hash computed by FB2File are
        /// stored in the database. The size cell is also set in the grid, since the books table is
        /// not reloaded here.
        /// </summary>
        private void UpdateBooksSize()
        {
            EnableControls(false);
            EnableProgressBar("Обновление размеров", 0, dgvAuthorBooks.SelectedRows.Count);
            Cursor.Current = Cursors.WaitCursor;
            foreach (DataGridViewRow row in dgvAuthorBooks.SelectedRows)
            {
                IncrementProgress();
                Application.DoEvents();
                int bookId = (int)row.Cells[0].Value;
                FB2File bookFile = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.All);
                int bookSize = bookFile.Size;
                DB.UpdateBookSize(_token, bookId, bookSize);
                DB.UpdateHash(_token, bookId, bookFile.Hash);

                row.Cells["dgvAuthorBooksColSize"].Value = bookSize;
                if (stopOperations) break;
            }
            Cursor.Current = Cursors.Default;
            DisableProgressBar();
            EnableControls(true);
            dgvAuthorBooks.Focus();
        }
        /// <summary>
        /// The search results reach the form only through the bound tables; the call's return value
        /// is not used. Enter in the text box runs the same search.
        /// </summary>
        private void bookSearchButton_Click(object sender, EventArgs e)
        {
            DB.SearchBooksByTitle(_token, bookSearchTextBox.Text);
        }

        private void bookSearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                DB.SearchBooksByTitle(_token, bookSearchTextBox.Text);
            }
        }

        private void booksDataGridView_DoubleClick(object sender, EventArgs e)
        {
            int bookId = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
            OpenBook(bookId);
        }

        /// <summary>
        /// Cells[1] is the read-later checkbox, the second column added to this grid. The cell is
        /// set directly so the change shows without reloading the author's books.
        /// </summary>
        private void readLaterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(dgvAuthorBooks.SelectedRows.Count == 1)
            {
                int bookId = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
                if (!(bool)dgvAuthorBooks.SelectedRows[0].Cells[1].Value)
                {
                    DB.AddBookToReadLater(_token, bookId);
                    dgvAuthorBooks.SelectedRows[0].Cells[1].Value = true;
                }
                else
                {
                    DB.RemoveBookFromReadLater(_token, bookId);
                    dgvAuthorBooks.SelectedRows[0].Cells[1].Value = false;
                }
            }
        }
        /// <summary>
        /// Writes the book to a temporary file named like saved books, then opens it with the
        /// configured reader if that file exists, or else with the system's default handler. The UI
        /// thread waits for that process to exit before deleting the file.
        /// </summary>
        private void OpenBook(int bookId)
        {
            FB2File book = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.WithSourceCode);
            string fileName = MakeValidFileName((book.TitleInfo.BookAuthors[0]?.LastName ?? book.TitleInfo.BookAuthors[0].NickName).ToString()) + " - " + MakeValidFileName(book.TitleInfo.BookTitle.ToString()) + "." + bookId.ToString() + ".fb2";

            XDocument tempBook = book.ToXML(true, true);
            string tmpFile = Path.Combine(Path.GetTempPath(), fileName);
            tempBook.Save(tmpFile);
            if(!string.IsNullOrEmpty(config.ExternalReaderPath) && File.Exists(config.ExternalReaderPath))
            {
                Process process = Process.Start(new ProcessStartInfo(config.ExternalReaderPath)
                {
                    Arguments = $"\"{tmpFile}\""
                });
                process.WaitForExit();
                File.Delete(tmpFile);
            }
            else
            {
                // Mono's shell execute does not pass a document on, so on Unix xdg-open gets it.
                Process process = Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("xdg-open") { Arguments = $"\"{tmpFile}\"" }
                    : new ProcessStartInfo(tmpFile) { UseShellExecute = true });
                process.WaitForExit();
                File.Delete(tmpFile);
            }
        }

        /// <summary>
        /// Marks later copies of a book: rows with the same title (column 2) and the same size
        /// (column 4) as an earlier unselected row. The first copy stays unselected. For example, A
        /// 100, B 50, A 100, A 120 selects only the third row.
        /// </summary>
        private void SelectDuplicates()
        {
            dgvAuthorBooks.ClearSelection();
            foreach (DataGridViewRow row1 in dgvAuthorBooks.Rows)
            {
                if(!row1.Selected)
                {
                    string bookTitle = (string)row1.Cells[2].Value;
                    int bookSize = (int)row1.Cells[4].Value;
                    for (int i = row1.Index + 1; i < dgvAuthorBooks.Rows.Count; i++)
                    {
                        DataGridViewRow row2 = dgvAuthorBooks.Rows[i];
                        if (!row2.Selected)
                        {
                            string newBookTitle = (string)row2.Cells[2].Value;
                            int newBookSize = (int)row2.Cells[4].Value;
                            if (newBookTitle == bookTitle && newBookSize == bookSize)
                            {
                                row2.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        private void booksDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            LabelSelected.Text = $"Выделено: {dgvAuthorBooks.SelectedRows.Count}";
        }

        /// <summary>
        /// The count comes from DB.tbAuthors, so it is the whole table, not the rows left after a
        /// filter.
        /// </summary>
        private void authorsDataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            LabelAuthorsCount.Text = $"Авторов: {DB.tbAuthors.Rows.Count}";
        }

        private void authorsDataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            LabelAuthorsCount.Text = $"Авторов: {DB.tbAuthors.Rows.Count}";
        }

        private void booksDataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            LabelBooksCount.Text = $"Книг: {dgvAuthorBooks.Rows.Count}";
        }

        private void booksDataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            LabelBooksCount.Text = $"Книг: {dgvAuthorBooks.Rows.Count}";
        }
        /// <summary>
        /// Looks for WinMergeU.exe under HKLM, first at the App Paths key's default value (a null
        /// value name), which holds the full path, then at the Uninstall key's InstallLocation
        /// folder joined with the file name. On a 64-bit system the 32-bit view is searched before
        /// the 64-bit one. The first path that exists is returned; otherwise it throws.
        /// </summary>
        private static string GetWinMergeFullPathFromRegistryEx()
        {
            // https://github.com/WinMerge/winmerge/blob/master/Docs/Users/Configuration.md#winmerge-registry-keys
            var patterns = new List<(string path, string valueName, bool isFilePath)>
            {
                (@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WinMergeU.exe", null, true),
                (@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\WinMerge_is1", "InstallLocation", false),
            };
            var views = !Environment.Is64BitOperatingSystem
                ? new[] { RegistryView.Default }
                : new[] { RegistryView.Registry32, RegistryView.Registry64 };
            foreach (var view in views)
            {
                using var rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
                foreach (var (path, valueName, isFilePath) in patterns)
                {
                    using var key = rootKey.OpenSubKey(path, writable: false);
                    var value = key?.GetValue(valueName);
                    if (value is not null)
                    {
                        var winMergePath = isFilePath
                            ? (string)value
                            : Path.Combine((string)value, "WinMergeU.exe");
                        if (File.Exists(winMergePath))
                        {
                            return winMergePath;
                        }
                    }
                }
            }
            throw new FileNotFoundException("WinMergeU.exe");
        }

        /// <summary>
        /// Switches the mark in the database. Refresh repaints the grid, so the paint handlers
        /// recolor the row from its marked column.
        /// </summary>
        private void markAuthorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int authorId = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
            if ((bool)dgvAuthors.SelectedRows[0].Cells["dgvAuthorsColMarked"].Value)
            {
                DB.RemoveAuthorMark(_token, authorId);
            }
            else
            {
                DB.AddAuthorMark(_token, authorId);
            }
            dgvAuthors.Refresh();
        }

        /// <summary>
        /// Marked authors get a yellow background and the others the system control color, set just
        /// before each row paints.
        /// </summary>
        private void authorsDataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            if((bool)dgvAuthors.Rows[e.RowIndex].Cells["dgvAuthorsColMarked"].Value)
            {
                dgvAuthors.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Yellow;
            }
            else
            {
                dgvAuthors.Rows[e.RowIndex].DefaultCellStyle.BackColor = SystemColors.Control;
            }
        }

        /// <summary>
        /// A marked author's row is green when selected, and Color.Empty lets the others use the
        /// grid's normal selection color.
        /// </summary>
        private void authorsDataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if ((bool)dgvAuthors.Rows[e.RowIndex].Cells["dgvAuthorsColMarked"].Value)
            {
                dgvAuthors.Rows[e.RowIndex].DefaultCellStyle.SelectionBackColor = Color.Green;
            }
            else
            {
                dgvAuthors.Rows[e.RowIndex].DefaultCellStyle.SelectionBackColor = Color.Empty;
            }
        }

        private void authorsDataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
        }

        /// <summary>
        /// A row index of -1 is the header row, so this records the selected author just before a
        /// click on a column header sorts the grid.
        /// </summary>
        private void authorsDataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                currentAuthorId = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
            }
        }

        /// <summary>
        /// BindingSource.Find searches the sorted view by id, and setting Position puts the same
        /// author back under the cursor after the sort.
        /// </summary>
        private void authorsDataGridView_Sorted(object sender, EventArgs e)
        {
            if (currentAuthorId > 0)
            {
                
                int currentRow = bsAuthors.Find("id", currentAuthorId);

                bsAuthors.Position = currentRow;
            }
        }

        private void GBDGVComparetoolStripMenuItem_Click(object sender, EventArgs e)
        {
            int book1Id = (int)dgvGenreBooks.SelectedRows[0].Cells[0].Value;
            int book2Id = (int)dgvGenreBooks.SelectedRows[1].Cells[0].Value;
            CompareBooks(false, book1Id, book2Id);
        }

        private void dgvAuthors_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            EditAuthor();
        }

        /// <summary>
        /// The author object handed to AuthorEditForm is the same one passed to UpdateAuthor after
        /// OK. The form's changes reach the database only through that instance.
        /// </summary>
        private void EditAuthor()
        {
            FB2Lib.HeaderItems.AuthorType author = DB.GetAuthor(_token, (int)dgvAuthors.SelectedRows[0].Cells["dgvAuthorsColId"].Value, true);
            AuthorEditForm authorEditForm = new AuthorEditForm(author);
            if (authorEditForm.ShowDialog() == DialogResult.OK)
            {
                DB.UpdateAuthor(_token, author);
                if (dgvAuthors.SelectedRows.Count > 0)
                {
                    int authorId = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
                    UpdateAuthorPane(authorId);
                }
            }
        }

        private void dgvGenreBooks_DoubleClick(object sender, EventArgs e)
        {
            int bookId = (int)dgvGenreBooks.SelectedRows[0].Cells[0].Value;
            OpenBook(bookId);
        }

        /// <summary>
        /// After the edit the author's books are reloaded, since the title or other columns may
        /// have changed. The old scroll position is then restored and the edited book selected
        /// again by id.
        /// </summary>
        private void EditBookToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dgvAuthorBooks.SelectedRows.Count > 0)
            {
                int firstRow = dgvAuthorBooks.FirstDisplayedScrollingRowIndex;
                int bookId = (int)dgvAuthorBooks.SelectedRows[0].Cells[0].Value;
                EditBook(bookId);
                if (dgvAuthors.SelectedRows.Count > 0)
                {
                    int authorId = (int)dgvAuthors.SelectedRows[0].Cells[0].Value;
                    DB.GetAuthorBooks(_token, authorId);
                    if (dgvAuthorBooks.Rows.Count > 0)
                    {
                        dgvAuthorBooks.FirstDisplayedScrollingRowIndex = firstRow;
                        GoToBook(bookId);
                    }
                }
            }
        }

        private void tabPageGenres_Click(object sender, EventArgs e)
        {
            if (!tabGenresInitialised)
            {
                tabGenresInitialised = true;
            }
        }

        /// <summary>
        /// Wired as CellClick on the genres grid. GetGenreBooks refills the table behind the
        /// genre-books grid. A row whose id cell is null loads nothing.
        /// </summary>
        private void dgvGenresClick(object sender, EventArgs e)
        {
            if(dgvGenres.SelectedRows.Count > 0)
            {
                Cursor.Current = Cursors.WaitCursor;
                if(dgvGenres.SelectedRows[0].Cells[0].Value != null)
                {
                    int genreId = (int)dgvGenres.SelectedRows[0].Cells[0].Value;
                    DB.GetGenreBooks(_token, genreId);
                }
                Cursor.Current = Cursors.Default;
            }
        }

        private void GBDGVEditBookDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(dgvGenreBooks.SelectedRows.Count > 0)
            {
                int bookId = (int)dgvGenreBooks.SelectedRows[0].Cells[0].Value;
                EditBook(bookId);
            }
            
        }

        /// <summary>
        /// Shows the clicked book in the genre tab's own preview pane, leaving the author tab's
        /// pane untouched.
        /// </summary>
        private void dgvGenresBooksClick(object sender, EventArgs e)
        {
            if (dgvGenreBooks.SelectedRows.Count > 0)
            {
                Cursor = Cursors.WaitCursor;
                int bookId = (int)dgvGenreBooks.SelectedRows[0].Cells[0].Value;

                FB2File book = DB.GetBook(_token, bookId, FB2LibDB.GetBookOptions.ForPreview);
                genresBookPane.UpdateBookPane(book);
                genresBookPane.Visible = true;

                LabelBookId.Text = $"Book ID: {bookId}";
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Scans the rows in order. Equals on the boxed cell value matches only an int with the
        /// same value, so the id column must hold ints. Any exception is shown in a message box
        /// instead of escaping.
        /// </summary>
        private void GoToBook(int id)
        {
            try
            {
                foreach (DataGridViewRow row in dgvAuthorBooks.Rows)
                {
                    if (row.Cells[0].Value.Equals(id))
                    {
                        int rowIndex = row.Index;
                        dgvAuthorBooks.CurrentCell = dgvAuthorBooks.Rows[rowIndex].Cells[1];
                        dgvAuthorBooks.Rows[dgvAuthorBooks.CurrentCell.RowIndex].Selected = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Find searches through dvAuthors, so only authors that pass the current filter can be
        /// found; it returns -1 for any other id.
        /// </summary>
        private void GoToAuthor(int id)
        {
            
            int rowIndex = bsAuthors.Find("id", id);
            
            bsAuthors.Position = rowIndex;
        }

        private void BookPaneGenreClick(object sender, GenresLabelClickEventArgs e)
        {
            tabControlMain.SelectedTab = tabPageGenres;
            GoToGenre(e.GenreId);
        }
        /// <summary>
        /// Genres are found by their code in the genre column, which is what the book pane's genre
        /// links carry, not by the numeric id.
        /// </summary>
        private void GoToGenre(string id)
        {
            int rowIndex = bsGenres.Find("genre", id);

            bsGenres.Position = rowIndex;
        }

        private void GenresBookPane_GenresLabelClickEvent(object sender, GenresLabelClickEventArgs e)
        {
            GoToGenre(e.GenreId);
        }

        private void viewBookSourceToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            int bookId = (int)dgvGenreBooks.SelectedRows[0].Cells[0].Value;
            ViewBookSource(bookId);
        }

        /// <summary>
        /// Switches to the Authors tab and selects the author. The author pane is not reloaded
        /// here.
        /// </summary>
        private void GenresBookPaneAuthorClick(object sender, AuthorsLabelClickEventArgs e)
        {
            tabControlMain.SelectedTab = tabPageAuthors;
            GoToAuthor(e.AuthorId);
        }

        /// <summary>
        /// A subset of the books grid's shortcuts, with Alt+Shift+C again tested before Shift+C.
        /// Unlike the books grid, keys are not marked handled here, so the grid still processes
        /// them itself.
        /// </summary>
        private void dgvGenreBooks_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || (e.KeyCode == Keys.D && ModifierKeys == Keys.Shift))
            {
                DeleteBook(dgvGenreBooks);
            }
            else if (e.KeyCode == Keys.C && e.Alt && e.Shift && dgvGenreBooks.SelectedRows.Count == 2)
            {
                int book1Id = (int)dgvGenreBooks.SelectedRows[0].Cells[0].Value;
                int book2Id = (int)dgvGenreBooks.SelectedRows[1].Cells[0].Value;
                CompareBooks(true, book1Id, book2Id);
            }
            else if (e.KeyCode == Keys.C && e.Shift && dgvGenreBooks.SelectedRows.Count == 2)
            {
                int book1Id = (int)dgvGenreBooks.SelectedRows[0].Cells[0].Value;
                int book2Id = (int)dgvGenreBooks.SelectedRows[1].Cells[0].Value;
                CompareBooks(false, book1Id, book2Id);
            }
        }

        /// <summary>
        /// Disposes the components container, which owns the three context menus, then lets the
        /// base form dispose the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control, applies the resource values and wires the event handlers. The
        /// order of each grid's column AddRange is what makes positional Cells indexes elsewhere
        /// valid. In the books grid these are id 0, read later 1, title 2, genres 3, size 4; in the
        /// authors grid, id 0 and author 1. Panel2 of both child split containers is left empty for
        /// the preview panes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.genresMainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.dgvGenres = new System.Windows.Forms.DataGridView();
            this.dgvGenresColId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGenresColGenre = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGenresColName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGenresColBookCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.genresChildSplitContainer = new System.Windows.Forms.SplitContainer();
            this.dgvGenreBooks = new System.Windows.Forms.DataGridView();
            this.GBDGVcontextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.GBDGVEditBookDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewBookSourceToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.GBDGVComparetoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.authorsMainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.dgvAuthors = new System.Windows.Forms.DataGridView();
            this.dgvAuthorsColId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvAuthorsColAuthor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvAuthorsColBookCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvAuthorsColMarked = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.authorsContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editAuthorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CombineAuthorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAuthorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markAuthorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.authorsFilterToolStripTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.ClearFilterButton = new System.Windows.Forms.ToolStripButton();
            this.ReloadAuthorsButton = new System.Windows.Forms.ToolStripButton();
            this.authorsChildSplitContainer = new System.Windows.Forms.SplitContainer();
            this.dgvAuthorBooks = new System.Windows.Forms.DataGridView();
            this.dgvAuthorBooksColReadLater = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgvAuthorBooksColID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvAuthorBooksColTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvAuthorBooksColSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvAuthorBooksColGenres = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvAuthorBooksColLang = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvAuthorBooksColVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.booksContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editBookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DelBookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveBookToDiskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.compareBooksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewBookSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.readLaterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveBooksToAnotherDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.importDataGridView = new System.Windows.Forms.DataGridView();
            this.impColID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.impColFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.impColFilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.impColFileSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.impColResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.importContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.файлToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.databaseInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.выходToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.LabelAuthorId = new System.Windows.Forms.ToolStripStatusLabel();
            this.LabelBookId = new System.Windows.Forms.ToolStripStatusLabel();
            this.LabelAuthorsCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.LabelBooksCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.LabelSelected = new System.Windows.Forms.ToolStripStatusLabel();
            this.LabelOperation = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.labelTest = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabPageAuthors = new System.Windows.Forms.TabPage();
            this.alphabetSelectorPanel = new System.Windows.Forms.Panel();
            this.bookSearchTextBox = new System.Windows.Forms.TextBox();
            this.bookSearchButton = new System.Windows.Forms.Button();
            this.russianLettersButton = new System.Windows.Forms.Button();
            this.latinLettersButton = new System.Windows.Forms.Button();
            this.tabPageGenres = new System.Windows.Forms.TabPage();
            this.tabPageImport = new System.Windows.Forms.TabPage();
            this.toolStripImport = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAddFiles = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAddFolder = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStartImport = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStopImport = new System.Windows.Forms.ToolStripButton();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.dgvGenreBooksColId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGenreBooksColTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGenreBooksColSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGenreBooksColLang = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGenreBooksColVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.genresMainSplitContainer)).BeginInit();
            this.genresMainSplitContainer.Panel1.SuspendLayout();
            this.genresMainSplitContainer.Panel2.SuspendLayout();
            this.genresMainSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGenres)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.genresChildSplitContainer)).BeginInit();
            this.genresChildSplitContainer.Panel1.SuspendLayout();
            this.genresChildSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGenreBooks)).BeginInit();
            this.GBDGVcontextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.authorsMainSplitContainer)).BeginInit();
            this.authorsMainSplitContainer.Panel1.SuspendLayout();
            this.authorsMainSplitContainer.Panel2.SuspendLayout();
            this.authorsMainSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAuthors)).BeginInit();
            this.authorsContextMenuStrip.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.authorsChildSplitContainer)).BeginInit();
            this.authorsChildSplitContainer.Panel1.SuspendLayout();
            this.authorsChildSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAuthorBooks)).BeginInit();
            this.booksContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.importDataGridView)).BeginInit();
            this.importContextMenuStrip.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.tabPageAuthors.SuspendLayout();
            this.alphabetSelectorPanel.SuspendLayout();
            this.tabPageGenres.SuspendLayout();
            this.tabPageImport.SuspendLayout();
            this.toolStripImport.SuspendLayout();
            this.SuspendLayout();
            // 
            // genresMainSplitContainer
            // 
            resources.ApplyResources(this.genresMainSplitContainer, "genresMainSplitContainer");
            this.genresMainSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.genresMainSplitContainer.Name = "genresMainSplitContainer";
            resources.ApplyResources(this.genresMainSplitContainer.Panel1, "genresMainSplitContainer.Panel1");
            this.genresMainSplitContainer.Panel1.Controls.Add(this.dgvGenres);
            resources.ApplyResources(this.genresMainSplitContainer.Panel2, "genresMainSplitContainer.Panel2");
            this.genresMainSplitContainer.Panel2.Controls.Add(this.genresChildSplitContainer);
            // 
            // dgvGenres
            // 
            resources.ApplyResources(this.dgvGenres, "dgvGenres");
            this.dgvGenres.AllowUserToAddRows = false;
            this.dgvGenres.AllowUserToDeleteRows = false;
            this.dgvGenres.AllowUserToResizeRows = false;
            this.dgvGenres.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgvGenres.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvGenres.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvGenresColId,
            this.dgvGenresColGenre,
            this.dgvGenresColName,
            this.dgvGenresColBookCount});
            this.dgvGenres.Name = "dgvGenres";
            this.dgvGenres.RowHeadersVisible = false;
            this.dgvGenres.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvGenres.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGenresClick);
            // 
            // dgvGenresColId
            // 
            this.dgvGenresColId.DataPropertyName = "id";
            this.dgvGenresColId.Frozen = true;
            resources.ApplyResources(this.dgvGenresColId, "dgvGenresColId");
            this.dgvGenresColId.Name = "dgvGenresColId";
            // 
            // dgvGenresColGenre
            // 
            this.dgvGenresColGenre.DataPropertyName = "genre";
            resources.ApplyResources(this.dgvGenresColGenre, "dgvGenresColGenre");
            this.dgvGenresColGenre.Name = "dgvGenresColGenre";
            // 
            // dgvGenresColName
            // 
            this.dgvGenresColName.DataPropertyName = "name";
            resources.ApplyResources(this.dgvGenresColName, "dgvGenresColName");
            this.dgvGenresColName.Name = "dgvGenresColName";
            // 
            // dgvGenresColBookCount
            // 
            this.dgvGenresColBookCount.DataPropertyName = "bookCount";
            resources.ApplyResources(this.dgvGenresColBookCount, "dgvGenresColBookCount");
            this.dgvGenresColBookCount.Name = "dgvGenresColBookCount";
            // 
            // genresChildSplitContainer
            // 
            resources.ApplyResources(this.genresChildSplitContainer, "genresChildSplitContainer");
            this.genresChildSplitContainer.Name = "genresChildSplitContainer";
            resources.ApplyResources(this.genresChildSplitContainer.Panel1, "genresChildSplitContainer.Panel1");
            this.genresChildSplitContainer.Panel1.Controls.Add(this.dgvGenreBooks);
            resources.ApplyResources(this.genresChildSplitContainer.Panel2, "genresChildSplitContainer.Panel2");
            // 
            // dgvGenreBooks
            // 
            resources.ApplyResources(this.dgvGenreBooks, "dgvGenreBooks");
            this.dgvGenreBooks.AllowUserToAddRows = false;
            this.dgvGenreBooks.AllowUserToDeleteRows = false;
            this.dgvGenreBooks.AllowUserToResizeRows = false;
            this.dgvGenreBooks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvGenreBooks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvGenreBooksColId,
            this.dgvGenreBooksColTitle,
            this.dgvGenreBooksColSize,
            this.dgvGenreBooksColLang,
            this.dgvGenreBooksColVersion});
            this.dgvGenreBooks.ContextMenuStrip = this.GBDGVcontextMenuStrip;
            this.dgvGenreBooks.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvGenreBooks.Name = "dgvGenreBooks";
            this.dgvGenreBooks.RowHeadersVisible = false;
            this.dgvGenreBooks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvGenreBooks.ShowEditingIcon = false;
            this.dgvGenreBooks.Click += new System.EventHandler(this.dgvGenresBooksClick);
            this.dgvGenreBooks.DoubleClick += new System.EventHandler(this.dgvGenreBooks_DoubleClick);
            this.dgvGenreBooks.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvGenreBooks_KeyDown);
            // 
            // GBDGVcontextMenuStrip
            // 
            resources.ApplyResources(this.GBDGVcontextMenuStrip, "GBDGVcontextMenuStrip");
            this.GBDGVcontextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.GBDGVEditBookDataToolStripMenuItem,
            this.viewBookSourceToolStripMenuItem1,
            this.GBDGVComparetoolStripMenuItem});
            this.GBDGVcontextMenuStrip.Name = "GBDGVcontextMenuStrip";
            // 
            // GBDGVEditBookDataToolStripMenuItem
            // 
            resources.ApplyResources(this.GBDGVEditBookDataToolStripMenuItem, "GBDGVEditBookDataToolStripMenuItem");
            this.GBDGVEditBookDataToolStripMenuItem.Name = "GBDGVEditBookDataToolStripMenuItem";
            this.GBDGVEditBookDataToolStripMenuItem.Click += new System.EventHandler(this.GBDGVEditBookDataToolStripMenuItem_Click);
            // 
            // viewBookSourceToolStripMenuItem1
            // 
            resources.ApplyResources(this.viewBookSourceToolStripMenuItem1, "viewBookSourceToolStripMenuItem1");
            this.viewBookSourceToolStripMenuItem1.Name = "viewBookSourceToolStripMenuItem1";
            this.viewBookSourceToolStripMenuItem1.Click += new System.EventHandler(this.viewBookSourceToolStripMenuItem1_Click);
            // 
            // GBDGVComparetoolStripMenuItem
            // 
            resources.ApplyResources(this.GBDGVComparetoolStripMenuItem, "GBDGVComparetoolStripMenuItem");
            this.GBDGVComparetoolStripMenuItem.Name = "GBDGVComparetoolStripMenuItem";
            this.GBDGVComparetoolStripMenuItem.Click += new System.EventHandler(this.GBDGVComparetoolStripMenuItem_Click);
            // 
            // authorsMainSplitContainer
            // 
            resources.ApplyResources(this.authorsMainSplitContainer, "authorsMainSplitContainer");
            this.authorsMainSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.authorsMainSplitContainer.Name = "authorsMainSplitContainer";
            resources.ApplyResources(this.authorsMainSplitContainer.Panel1, "authorsMainSplitContainer.Panel1");
            this.authorsMainSplitContainer.Panel1.Controls.Add(this.dgvAuthors);
            this.authorsMainSplitContainer.Panel1.Controls.Add(this.toolStrip1);
            resources.ApplyResources(this.authorsMainSplitContainer.Panel2, "authorsMainSplitContainer.Panel2");
            this.authorsMainSplitContainer.Panel2.Controls.Add(this.authorsChildSplitContainer);
            // 
            // dgvAuthors
            // 
            resources.ApplyResources(this.dgvAuthors, "dgvAuthors");
            this.dgvAuthors.AllowUserToAddRows = false;
            this.dgvAuthors.AllowUserToDeleteRows = false;
            this.dgvAuthors.AllowUserToResizeRows = false;
            this.dgvAuthors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAuthors.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvAuthorsColId,
            this.dgvAuthorsColAuthor,
            this.dgvAuthorsColBookCount,
            this.dgvAuthorsColMarked});
            this.dgvAuthors.ContextMenuStrip = this.authorsContextMenuStrip;
            this.dgvAuthors.Name = "dgvAuthors";
            this.dgvAuthors.ReadOnly = true;
            this.dgvAuthors.RowHeadersVisible = false;
            this.dgvAuthors.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAuthors.ShowCellToolTips = false;
            this.dgvAuthors.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAuthors_CellDoubleClick);
            this.dgvAuthors.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.authorsDataGridView_CellMouseDown);
            this.dgvAuthors.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.authorsDataGridView_ColumnHeaderMouseClick);
            this.dgvAuthors.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.authorsDataGridView_RowPostPaint);
            this.dgvAuthors.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.authorsDataGridView_RowPrePaint);
            this.dgvAuthors.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.authorsDataGridView_RowsRemoved);
            this.dgvAuthors.Sorted += new System.EventHandler(this.authorsDataGridView_Sorted);
            this.dgvAuthors.Click += new System.EventHandler(this.authorsDataGridView_Click);
            this.dgvAuthors.KeyDown += new System.Windows.Forms.KeyEventHandler(this.authorsDataGridView_KeyDown);
            // 
            // dgvAuthorsColId
            // 
            this.dgvAuthorsColId.DataPropertyName = "id";
            this.dgvAuthorsColId.Frozen = true;
            resources.ApplyResources(this.dgvAuthorsColId, "dgvAuthorsColId");
            this.dgvAuthorsColId.Name = "dgvAuthorsColId";
            this.dgvAuthorsColId.ReadOnly = true;
            // 
            // dgvAuthorsColAuthor
            // 
            this.dgvAuthorsColAuthor.DataPropertyName = "author";
            this.dgvAuthorsColAuthor.Frozen = true;
            resources.ApplyResources(this.dgvAuthorsColAuthor, "dgvAuthorsColAuthor");
            this.dgvAuthorsColAuthor.Name = "dgvAuthorsColAuthor";
            this.dgvAuthorsColAuthor.ReadOnly = true;
            // 
            // dgvAuthorsColBookCount
            // 
            this.dgvAuthorsColBookCount.DataPropertyName = "bookCount";
            this.dgvAuthorsColBookCount.Frozen = true;
            resources.ApplyResources(this.dgvAuthorsColBookCount, "dgvAuthorsColBookCount");
            this.dgvAuthorsColBookCount.Name = "dgvAuthorsColBookCount";
            this.dgvAuthorsColBookCount.ReadOnly = true;
            // 
            // dgvAuthorsColMarked
            // 
            this.dgvAuthorsColMarked.DataPropertyName = "marked";
            this.dgvAuthorsColMarked.Frozen = true;
            resources.ApplyResources(this.dgvAuthorsColMarked, "dgvAuthorsColMarked");
            this.dgvAuthorsColMarked.Name = "dgvAuthorsColMarked";
            this.dgvAuthorsColMarked.ReadOnly = true;
            // 
            // authorsContextMenuStrip
            // 
            resources.ApplyResources(this.authorsContextMenuStrip, "authorsContextMenuStrip");
            this.authorsContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editAuthorToolStripMenuItem,
            this.CombineAuthorToolStripMenuItem,
            this.deleteAuthorToolStripMenuItem,
            this.markAuthorToolStripMenuItem});
            this.authorsContextMenuStrip.Name = "authorsContextMenuStrip";
            this.authorsContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.authorsContextMenuStrip_Opening);
            // 
            // editAuthorToolStripMenuItem
            // 
            resources.ApplyResources(this.editAuthorToolStripMenuItem, "editAuthorToolStripMenuItem");
            this.editAuthorToolStripMenuItem.Name = "editAuthorToolStripMenuItem";
            this.editAuthorToolStripMenuItem.Click += new System.EventHandler(this.EditAuthorToolStripMenuItem_Click);
            // 
            // CombineAuthorToolStripMenuItem
            // 
            resources.ApplyResources(this.CombineAuthorToolStripMenuItem, "CombineAuthorToolStripMenuItem");
            this.CombineAuthorToolStripMenuItem.Name = "CombineAuthorToolStripMenuItem";
            this.CombineAuthorToolStripMenuItem.Click += new System.EventHandler(this.CombineAuthorToolStripMenuItem_Click);
            // 
            // deleteAuthorToolStripMenuItem
            // 
            resources.ApplyResources(this.deleteAuthorToolStripMenuItem, "deleteAuthorToolStripMenuItem");
            this.deleteAuthorToolStripMenuItem.Name = "deleteAuthorToolStripMenuItem";
            this.deleteAuthorToolStripMenuItem.Click += new System.EventHandler(this.deleteAuthorToolStripMenuItem_Click);
            // 
            // markAuthorToolStripMenuItem
            // 
            resources.ApplyResources(this.markAuthorToolStripMenuItem, "markAuthorToolStripMenuItem");
            this.markAuthorToolStripMenuItem.Name = "markAuthorToolStripMenuItem";
            this.markAuthorToolStripMenuItem.Click += new System.EventHandler(this.markAuthorToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.authorsFilterToolStripTextBox,
            this.ClearFilterButton,
            this.ReloadAuthorsButton});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Stretch = true;
            // 
            // authorsFilterToolStripTextBox
            // 
            resources.ApplyResources(this.authorsFilterToolStripTextBox, "authorsFilterToolStripTextBox");
            this.authorsFilterToolStripTextBox.Name = "authorsFilterToolStripTextBox";
            this.authorsFilterToolStripTextBox.TextChanged += new System.EventHandler(this.AuthorsFilterToolStripTextBox_TextChanged);
            // 
            // ClearFilterButton
            // 
            resources.ApplyResources(this.ClearFilterButton, "ClearFilterButton");
            this.ClearFilterButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ClearFilterButton.Name = "ClearFilterButton";
            this.ClearFilterButton.Click += new System.EventHandler(this.ClearFilterButton_Click);
            // 
            // ReloadAuthorsButton
            // 
            resources.ApplyResources(this.ReloadAuthorsButton, "ReloadAuthorsButton");
            this.ReloadAuthorsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ReloadAuthorsButton.Name = "ReloadAuthorsButton";
            this.ReloadAuthorsButton.Click += new System.EventHandler(this.ReloadAuthorsButton_Click);
            // 
            // authorsChildSplitContainer
            // 
            resources.ApplyResources(this.authorsChildSplitContainer, "authorsChildSplitContainer");
            this.authorsChildSplitContainer.Name = "authorsChildSplitContainer";
            resources.ApplyResources(this.authorsChildSplitContainer.Panel1, "authorsChildSplitContainer.Panel1");
            this.authorsChildSplitContainer.Panel1.Controls.Add(this.dgvAuthorBooks);
            resources.ApplyResources(this.authorsChildSplitContainer.Panel2, "authorsChildSplitContainer.Panel2");
            // 
            // dgvAuthorBooks
            // 
            resources.ApplyResources(this.dgvAuthorBooks, "dgvAuthorBooks");
            this.dgvAuthorBooks.AllowUserToAddRows = false;
            this.dgvAuthorBooks.AllowUserToDeleteRows = false;
            this.dgvAuthorBooks.AllowUserToResizeRows = false;
            this.dgvAuthorBooks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAuthorBooks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvAuthorBooksColID,
            this.dgvAuthorBooksColReadLater,
            this.dgvAuthorBooksColTitle,
            this.dgvAuthorBooksColGenres,
            this.dgvAuthorBooksColSize,
            this.dgvAuthorBooksColLang,
            this.dgvAuthorBooksColVersion});
            this.dgvAuthorBooks.ContextMenuStrip = this.booksContextMenuStrip;
            this.dgvAuthorBooks.Name = "dgvAuthorBooks";
            this.dgvAuthorBooks.ReadOnly = true;
            this.dgvAuthorBooks.RowHeadersVisible = false;
            this.dgvAuthorBooks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAuthorBooks.ShowCellToolTips = false;
            this.dgvAuthorBooks.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.booksDataGridView_RowsAdded);
            this.dgvAuthorBooks.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.booksDataGridView_RowsRemoved);
            this.dgvAuthorBooks.SelectionChanged += new System.EventHandler(this.booksDataGridView_SelectionChanged);
            this.dgvAuthorBooks.Click += new System.EventHandler(this.booksDataGridView_Click);
            this.dgvAuthorBooks.DoubleClick += new System.EventHandler(this.booksDataGridView_DoubleClick);
            this.dgvAuthorBooks.KeyDown += new System.Windows.Forms.KeyEventHandler(this.booksDataGridView_KeyDown);
            // 
            // dgvAuthorBooksColReadLater
            // 
            this.dgvAuthorBooksColReadLater.DataPropertyName = "read_later";
            resources.ApplyResources(this.dgvAuthorBooksColReadLater, "dgvAuthorBooksColReadLater");
            this.dgvAuthorBooksColReadLater.Name = "dgvAuthorBooksColReadLater";
            this.dgvAuthorBooksColReadLater.ReadOnly = true;
            this.dgvAuthorBooksColReadLater.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dgvAuthorBooksColID
            // 
            this.dgvAuthorBooksColID.DataPropertyName = "id";
            resources.ApplyResources(this.dgvAuthorBooksColID, "dgvAuthorBooksColID");
            this.dgvAuthorBooksColID.Name = "dgvAuthorBooksColID";
            this.dgvAuthorBooksColID.ReadOnly = true;
            // 
            // dgvAuthorBooksColTitle
            // 
            this.dgvAuthorBooksColTitle.DataPropertyName = "bookTitle";
            resources.ApplyResources(this.dgvAuthorBooksColTitle, "dgvAuthorBooksColTitle");
            this.dgvAuthorBooksColTitle.Name = "dgvAuthorBooksColTitle";
            this.dgvAuthorBooksColTitle.ReadOnly = true;
            // 
            // dgvAuthorBooksColSize
            // 
            this.dgvAuthorBooksColSize.DataPropertyName = "size";
            resources.ApplyResources(this.dgvAuthorBooksColSize, "dgvAuthorBooksColSize");
            this.dgvAuthorBooksColSize.Name = "dgvAuthorBooksColSize";
            this.dgvAuthorBooksColSize.ReadOnly = true;
            // 
            // dgvAuthorBooksColGenres
            // 
            this.dgvAuthorBooksColGenres.DataPropertyName = "genres";
            resources.ApplyResources(this.dgvAuthorBooksColGenres, "dgvAuthorBooksColGenres");
            this.dgvAuthorBooksColGenres.Name = "dgvAuthorBooksColGenres";
            this.dgvAuthorBooksColGenres.ReadOnly = true;
            // 
            // dgvAuthorBooksColLang
            // 
            this.dgvAuthorBooksColLang.DataPropertyName = "lang";
            resources.ApplyResources(this.dgvAuthorBooksColLang, "dgvAuthorBooksColLang");
            this.dgvAuthorBooksColLang.Name = "dgvAuthorBooksColLang";
            this.dgvAuthorBooksColLang.ReadOnly = true;
            // 
            // dgvAuthorBooksColVersion
            // 
            this.dgvAuthorBooksColVersion.DataPropertyName = "version";
            resources.ApplyResources(this.dgvAuthorBooksColVersion, "dgvAuthorBooksColVersion");
            this.dgvAuthorBooksColVersion.Name = "dgvAuthorBooksColVersion";
            this.dgvAuthorBooksColVersion.ReadOnly = true;
            // 
            // booksContextMenuStrip
            // 
            resources.ApplyResources(this.booksContextMenuStrip, "booksContextMenuStrip");
            this.booksContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editBookToolStripMenuItem,
            this.DelBookToolStripMenuItem,
            this.saveBookToDiskToolStripMenuItem,
            this.compareBooksToolStripMenuItem,
            this.viewBookSourceToolStripMenuItem,
            this.readLaterToolStripMenuItem,
            this.moveBooksToAnotherDatabaseToolStripMenuItem});
            this.booksContextMenuStrip.Name = "booksContextMenuStrip";
            this.booksContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.booksContextMenuStrip_Opening);
            // 
            // editBookToolStripMenuItem
            // 
            resources.ApplyResources(this.editBookToolStripMenuItem, "editBookToolStripMenuItem");
            this.editBookToolStripMenuItem.Name = "editBookToolStripMenuItem";
            this.editBookToolStripMenuItem.Click += new System.EventHandler(this.EditBookToolStripMenuItem_Click);
            // 
            // DelBookToolStripMenuItem
            // 
            resources.ApplyResources(this.DelBookToolStripMenuItem, "DelBookToolStripMenuItem");
            this.DelBookToolStripMenuItem.Name = "DelBookToolStripMenuItem";
            this.DelBookToolStripMenuItem.Click += new System.EventHandler(this.DelBookToolStripMenuItem_Click);
            // 
            // saveBookToDiskToolStripMenuItem
            // 
            resources.ApplyResources(this.saveBookToDiskToolStripMenuItem, "saveBookToDiskToolStripMenuItem");
            this.saveBookToDiskToolStripMenuItem.Name = "saveBookToDiskToolStripMenuItem";
            this.saveBookToDiskToolStripMenuItem.Click += new System.EventHandler(this.SaveBookToDiskToolStripMenuItem_Click);
            // 
            // compareBooksToolStripMenuItem
            // 
            resources.ApplyResources(this.compareBooksToolStripMenuItem, "compareBooksToolStripMenuItem");
            this.compareBooksToolStripMenuItem.Name = "compareBooksToolStripMenuItem";
            this.compareBooksToolStripMenuItem.Click += new System.EventHandler(this.compareBooksToolStripMenuItem_Click);
            // 
            // viewBookSourceToolStripMenuItem
            // 
            resources.ApplyResources(this.viewBookSourceToolStripMenuItem, "viewBookSourceToolStripMenuItem");
            this.viewBookSourceToolStripMenuItem.Name = "viewBookSourceToolStripMenuItem";
            this.viewBookSourceToolStripMenuItem.Click += new System.EventHandler(this.viewBookSourceToolStripMenuItem_Click);
            // 
            // readLaterToolStripMenuItem
            // 
            resources.ApplyResources(this.readLaterToolStripMenuItem, "readLaterToolStripMenuItem");
            this.readLaterToolStripMenuItem.Name = "readLaterToolStripMenuItem";
            this.readLaterToolStripMenuItem.Click += new System.EventHandler(this.readLaterToolStripMenuItem_Click);
            // 
            // moveBooksToAnotherDatabaseToolStripMenuItem
            // 
            resources.ApplyResources(this.moveBooksToAnotherDatabaseToolStripMenuItem, "moveBooksToAnotherDatabaseToolStripMenuItem");
            this.moveBooksToAnotherDatabaseToolStripMenuItem.Name = "moveBooksToAnotherDatabaseToolStripMenuItem";
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.importDataGridView);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            // 
            // importDataGridView
            // 
            resources.ApplyResources(this.importDataGridView, "importDataGridView");
            this.importDataGridView.AllowUserToAddRows = false;
            this.importDataGridView.AllowUserToDeleteRows = false;
            this.importDataGridView.AllowUserToResizeRows = false;
            this.importDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.importDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.impColID,
            this.impColFileName,
            this.impColFilePath,
            this.impColFileSize,
            this.impColResult});
            this.importDataGridView.ContextMenuStrip = this.importContextMenuStrip;
            this.importDataGridView.Name = "importDataGridView";
            this.importDataGridView.RowHeadersVisible = false;
            // 
            // impColID
            // 
            this.impColID.DataPropertyName = "id";
            resources.ApplyResources(this.impColID, "impColID");
            this.impColID.Name = "impColID";
            // 
            // impColFileName
            // 
            this.impColFileName.DataPropertyName = "fileName";
            resources.ApplyResources(this.impColFileName, "impColFileName");
            this.impColFileName.Name = "impColFileName";
            this.impColFileName.ReadOnly = true;
            // 
            // impColFilePath
            // 
            this.impColFilePath.DataPropertyName = "filePath";
            resources.ApplyResources(this.impColFilePath, "impColFilePath");
            this.impColFilePath.Name = "impColFilePath";
            this.impColFilePath.ReadOnly = true;
            // 
            // impColFileSize
            // 
            this.impColFileSize.DataPropertyName = "fileSize";
            resources.ApplyResources(this.impColFileSize, "impColFileSize");
            this.impColFileSize.Name = "impColFileSize";
            this.impColFileSize.ReadOnly = true;
            // 
            // impColResult
            // 
            this.impColResult.DataPropertyName = "result";
            resources.ApplyResources(this.impColResult, "impColResult");
            this.impColResult.Name = "impColResult";
            this.impColResult.ReadOnly = true;
            // 
            // importContextMenuStrip
            // 
            resources.ApplyResources(this.importContextMenuStrip, "importContextMenuStrip");
            this.importContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearListToolStripMenuItem});
            this.importContextMenuStrip.Name = "importContextMenuStrip";
            // 
            // clearListToolStripMenuItem
            // 
            resources.ApplyResources(this.clearListToolStripMenuItem, "clearListToolStripMenuItem");
            this.clearListToolStripMenuItem.Name = "clearListToolStripMenuItem";
            this.clearListToolStripMenuItem.Click += new System.EventHandler(this.ClearListToolStripMenuItem_Click);
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.файлToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // файлToolStripMenuItem
            // 
            resources.ApplyResources(this.файлToolStripMenuItem, "файлToolStripMenuItem");
            this.файлToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectionsToolStripMenuItem,
            this.databaseInformationToolStripMenuItem,
            this.выходToolStripMenuItem});
            this.файлToolStripMenuItem.Name = "файлToolStripMenuItem";
            // 
            // connectionsToolStripMenuItem
            // 
            resources.ApplyResources(this.connectionsToolStripMenuItem, "connectionsToolStripMenuItem");
            this.connectionsToolStripMenuItem.Name = "connectionsToolStripMenuItem";
            this.connectionsToolStripMenuItem.Click += new System.EventHandler(this.ConnectionsToolStripMenuItem_Click);
            // 
            // databaseInformationToolStripMenuItem
            // 
            resources.ApplyResources(this.databaseInformationToolStripMenuItem, "databaseInformationToolStripMenuItem");
            this.databaseInformationToolStripMenuItem.Name = "databaseInformationToolStripMenuItem";
            this.databaseInformationToolStripMenuItem.Click += new System.EventHandler(this.databaseInformationToolStripMenuItem_Click);
            // 
            // выходToolStripMenuItem
            // 
            resources.ApplyResources(this.выходToolStripMenuItem, "выходToolStripMenuItem");
            this.выходToolStripMenuItem.Name = "выходToolStripMenuItem";
            this.выходToolStripMenuItem.Click += new System.EventHandler(this.ВыходToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            resources.ApplyResources(this.settingsToolStripMenuItem, "settingsToolStripMenuItem");
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LabelAuthorId,
            this.LabelBookId,
            this.LabelAuthorsCount,
            this.LabelBooksCount,
            this.LabelSelected,
            this.LabelOperation,
            this.toolStripProgressBar,
            this.labelTest,
            this.toolStripSplitButton1});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // LabelAuthorId
            // 
            resources.ApplyResources(this.LabelAuthorId, "LabelAuthorId");
            this.LabelAuthorId.Name = "LabelAuthorId";
            // 
            // LabelBookId
            // 
            resources.ApplyResources(this.LabelBookId, "LabelBookId");
            this.LabelBookId.Name = "LabelBookId";
            // 
            // LabelAuthorsCount
            // 
            resources.ApplyResources(this.LabelAuthorsCount, "LabelAuthorsCount");
            this.LabelAuthorsCount.Name = "LabelAuthorsCount";
            // 
            // LabelBooksCount
            // 
            resources.ApplyResources(this.LabelBooksCount, "LabelBooksCount");
            this.LabelBooksCount.Name = "LabelBooksCount";
            // 
            // LabelSelected
            // 
            resources.ApplyResources(this.LabelSelected, "LabelSelected");
            this.LabelSelected.Name = "LabelSelected";
            // 
            // LabelOperation
            // 
            resources.ApplyResources(this.LabelOperation, "LabelOperation");
            this.LabelOperation.Name = "LabelOperation";
            // 
            // toolStripProgressBar
            // 
            resources.ApplyResources(this.toolStripProgressBar, "toolStripProgressBar");
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            // 
            // labelTest
            // 
            resources.ApplyResources(this.labelTest, "labelTest");
            this.labelTest.Name = "labelTest";
            // 
            // toolStripSplitButton1
            // 
            resources.ApplyResources(this.toolStripSplitButton1, "toolStripSplitButton1");
            this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.ButtonClick += new System.EventHandler(this.toolStripSplitButton1_ButtonClick);
            // 
            // tabControlMain
            // 
            resources.ApplyResources(this.tabControlMain, "tabControlMain");
            this.tabControlMain.Controls.Add(this.tabPageAuthors);
            this.tabControlMain.Controls.Add(this.tabPageGenres);
            this.tabControlMain.Controls.Add(this.tabPageImport);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            // 
            // tabPageAuthors
            // 
            resources.ApplyResources(this.tabPageAuthors, "tabPageAuthors");
            this.tabPageAuthors.Controls.Add(this.authorsMainSplitContainer);
            this.tabPageAuthors.Controls.Add(this.alphabetSelectorPanel);
            this.tabPageAuthors.Name = "tabPageAuthors";
            this.tabPageAuthors.UseVisualStyleBackColor = true;
            // 
            // alphabetSelectorPanel
            // 
            resources.ApplyResources(this.alphabetSelectorPanel, "alphabetSelectorPanel");
            this.alphabetSelectorPanel.Controls.Add(this.bookSearchTextBox);
            this.alphabetSelectorPanel.Controls.Add(this.bookSearchButton);
            this.alphabetSelectorPanel.Controls.Add(this.russianLettersButton);
            this.alphabetSelectorPanel.Controls.Add(this.latinLettersButton);
            this.alphabetSelectorPanel.Name = "alphabetSelectorPanel";
            // 
            // bookSearchTextBox
            // 
            resources.ApplyResources(this.bookSearchTextBox, "bookSearchTextBox");
            this.bookSearchTextBox.Name = "bookSearchTextBox";
            this.bookSearchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.bookSearchTextBox_KeyDown);
            // 
            // bookSearchButton
            // 
            resources.ApplyResources(this.bookSearchButton, "bookSearchButton");
            this.bookSearchButton.Name = "bookSearchButton";
            this.bookSearchButton.UseVisualStyleBackColor = true;
            this.bookSearchButton.Click += new System.EventHandler(this.bookSearchButton_Click);
            // 
            // russianLettersButton
            // 
            resources.ApplyResources(this.russianLettersButton, "russianLettersButton");
            this.russianLettersButton.Name = "russianLettersButton";
            this.russianLettersButton.Tag = "russian";
            this.russianLettersButton.UseVisualStyleBackColor = true;
            this.russianLettersButton.Click += new System.EventHandler(this.LatinLettersButton_Click);
            // 
            // latinLettersButton
            // 
            resources.ApplyResources(this.latinLettersButton, "latinLettersButton");
            this.latinLettersButton.Name = "latinLettersButton";
            this.latinLettersButton.Tag = "latin";
            this.latinLettersButton.UseVisualStyleBackColor = true;
            this.latinLettersButton.Click += new System.EventHandler(this.LatinLettersButton_Click);
            // 
            // tabPageGenres
            // 
            resources.ApplyResources(this.tabPageGenres, "tabPageGenres");
            this.tabPageGenres.Controls.Add(this.genresMainSplitContainer);
            this.tabPageGenres.Name = "tabPageGenres";
            this.tabPageGenres.UseVisualStyleBackColor = true;
            this.tabPageGenres.Click += new System.EventHandler(this.tabPageGenres_Click);
            // 
            // tabPageImport
            // 
            resources.ApplyResources(this.tabPageImport, "tabPageImport");
            this.tabPageImport.Controls.Add(this.splitContainer1);
            this.tabPageImport.Controls.Add(this.toolStripImport);
            this.tabPageImport.Name = "tabPageImport";
            this.tabPageImport.UseVisualStyleBackColor = true;
            // 
            // toolStripImport
            // 
            resources.ApplyResources(this.toolStripImport, "toolStripImport");
            this.toolStripImport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAddFiles,
            this.toolStripButtonAddFolder,
            this.toolStripButtonStartImport,
            this.toolStripButtonStopImport});
            this.toolStripImport.Name = "toolStripImport";
            // 
            // toolStripButtonAddFiles
            // 
            resources.ApplyResources(this.toolStripButtonAddFiles, "toolStripButtonAddFiles");
            this.toolStripButtonAddFiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonAddFiles.Name = "toolStripButtonAddFiles";
            this.toolStripButtonAddFiles.Click += new System.EventHandler(this.toolStripButtonAddFiles_Click);
            // 
            // toolStripButtonAddFolder
            // 
            resources.ApplyResources(this.toolStripButtonAddFolder, "toolStripButtonAddFolder");
            this.toolStripButtonAddFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonAddFolder.Name = "toolStripButtonAddFolder";
            this.toolStripButtonAddFolder.Click += new System.EventHandler(this.toolStripButtonAddFolder_Click);
            // 
            // toolStripButtonStartImport
            // 
            resources.ApplyResources(this.toolStripButtonStartImport, "toolStripButtonStartImport");
            this.toolStripButtonStartImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonStartImport.Name = "toolStripButtonStartImport";
            this.toolStripButtonStartImport.Click += new System.EventHandler(this.toolStripButtonStartImport_Click);
            // 
            // toolStripButtonStopImport
            // 
            resources.ApplyResources(this.toolStripButtonStopImport, "toolStripButtonStopImport");
            this.toolStripButtonStopImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonStopImport.Name = "toolStripButtonStopImport";
            this.toolStripButtonStopImport.Click += new System.EventHandler(this.ToolStripButtonStopImport_Click);
            // 
            // toolStripStatusLabel1
            // 
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            // 
            // dgvGenreBooksColId
            // 
            this.dgvGenreBooksColId.DataPropertyName = "id";
            resources.ApplyResources(this.dgvGenreBooksColId, "dgvGenreBooksColId");
            this.dgvGenreBooksColId.Name = "dgvGenreBooksColId";
            // 
            // dgvGenreBooksColTitle
            // 
            this.dgvGenreBooksColTitle.DataPropertyName = "booktitle";
            resources.ApplyResources(this.dgvGenreBooksColTitle, "dgvGenreBooksColTitle");
            this.dgvGenreBooksColTitle.Name = "dgvGenreBooksColTitle";
            // 
            // dgvGenreBooksColSize
            // 
            this.dgvGenreBooksColSize.DataPropertyName = "size";
            resources.ApplyResources(this.dgvGenreBooksColSize, "dgvGenreBooksColSize");
            this.dgvGenreBooksColSize.Name = "dgvGenreBooksColSize";
            // 
            // dgvGenreBooksColLang
            // 
            this.dgvGenreBooksColLang.DataPropertyName = "lang";
            resources.ApplyResources(this.dgvGenreBooksColLang, "dgvGenreBooksColLang");
            this.dgvGenreBooksColLang.Name = "dgvGenreBooksColLang";
            // 
            // dgvGenreBooksColVersion
            // 
            this.dgvGenreBooksColVersion.DataPropertyName = "version";
            resources.ApplyResources(this.dgvGenreBooksColVersion, "dgvGenreBooksColVersion");
            this.dgvGenreBooksColVersion.Name = "dgvGenreBooksColVersion";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.genresMainSplitContainer.Panel1.ResumeLayout(false);
            this.genresMainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.genresMainSplitContainer)).EndInit();
            this.genresMainSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvGenres)).EndInit();
            this.genresChildSplitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.genresChildSplitContainer)).EndInit();
            this.genresChildSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvGenreBooks)).EndInit();
            this.GBDGVcontextMenuStrip.ResumeLayout(false);
            this.authorsMainSplitContainer.Panel1.ResumeLayout(false);
            this.authorsMainSplitContainer.Panel1.PerformLayout();
            this.authorsMainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.authorsMainSplitContainer)).EndInit();
            this.authorsMainSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAuthors)).EndInit();
            this.authorsContextMenuStrip.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.authorsChildSplitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.authorsChildSplitContainer)).EndInit();
            this.authorsChildSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAuthorBooks)).EndInit();
            this.booksContextMenuStrip.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.importDataGridView)).EndInit();
            this.importContextMenuStrip.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabControlMain.ResumeLayout(false);
            this.tabPageAuthors.ResumeLayout(false);
            this.alphabetSelectorPanel.ResumeLayout(false);
            this.alphabetSelectorPanel.PerformLayout();
            this.tabPageGenres.ResumeLayout(false);
            this.tabPageImport.ResumeLayout(false);
            this.tabPageImport.PerformLayout();
            this.toolStripImport.ResumeLayout(false);
            this.toolStripImport.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
