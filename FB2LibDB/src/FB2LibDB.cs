/*
 * Fronts a pluggable database backend for a library of FB2 books. The constructor finds plugin
 * assemblies beside its own assembly, defines the in-memory DataTables and loads the language
 * list. Connect, Create or BeginInsert then picks one plugin by driver name and sends most later
 * work to it. Most public calls first check a session token against the cache object, which
 * Connect and BeginInsert create. So one of them must run before any token-checked call, and
 * GetUserSession supplies the token. With UseCache or UpdateTables set, book and author changes
 * also go through the cache or are patched into the local tables.
 */
using System.Data;
using System.Reflection;
using System.IO;
using System.Linq;
using FB2Lib;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;
using System;
using System.Collections.Generic;
using System.Text;
using FB2LibDB.Cache;
using FB2LibDB.Exceptions;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace FB2LibDB
{
    public class FB2LibDB : IDisposable
    {
        public delegate void TableRefreshEventHandler(object sender, TableRefreshEventArgs e);

        /// <summary>
        /// The plugin for the active driver. Connect, Create and BeginInsert set it; Disconnect
        /// sets it to null. Almost every member below dereferences it without a check.
        /// </summary>
        public IDBPlugin _CurrentPlugin;

        /// <summary>
        /// Set to true only after the plugin has both tested and opened the connection. Dispose
        /// reads it to decide whether to disconnect.
        /// </summary>
        private bool _connected;

        public Dictionary<string, bool> PluginData;

        /// <summary>
        /// Set by a successful GetUserSession, so the last login wins for the whole instance.
        /// GetAuthorBooks reads its Id, so a login must come first.
        /// </summary>
        public User CurrentUser; // Текущий пользователь

        /// <summary>
        /// FillTables replaces it with a new object that the plugin fills. Disconnect and
        /// SaveSettings hand it back to the plugin.
        /// </summary>
        public DBSettings DataBaseSettings; // Настройки БД из таблицы settings

        /// <summary>
        /// Columns are id, author, bookCount and marked. AddBook, DeleteBook, DeleteAuthor,
        /// ChangeAuthor and UpdateAuthor patch rows here in place, so there is no need to reload
        /// from the database.
        /// </summary>
        public DataTable tbAuthors;

        public DataTable tbAuthorBooks;

        public DataTable tbUsers;

        public DataTable tbGenres;

        public DataTable tbGenreBooks;

        public DataTable tbAuthorsFiltered;

        public DataTable tbSequences;

        public DataTable tbSettings;

        /// <summary>
        /// Its columns are not fixed in code. They come from the header line of the embedded
        /// language CSV.
        /// </summary>
        public DataTable tbLanguages; // Языки

        /// <summary>
        /// When true, author reads, book reads without a body, and author or book updates and
        /// deletes go through the cache instead of straight to the plugin.
        /// </summary>
        public bool UseCache;

        /// <summary>
        /// Like most public members, it checks the token for the needed rights first and then
        /// forwards to the plugin. A missing or weak session throws before the plugin is touched.
        /// </summary>
        public long GetBooksCount(Guid? token)
        {
            CheckAccessRights(token, UserRights.Read);
            return _CurrentPlugin.GetBooksCount();
        }

        public string GetDBSize(Guid? token)
        {
            CheckAccessRights(token, UserRights.Read);
            return _CurrentPlugin.GetDBSize();
        }

        public long GetAuthorsCount(Guid? token)
        {
            CheckAccessRights(token, UserRights.Read);
            return _CurrentPlugin.GetAuthorsCount();
        }

        public bool Connected => _connected;

        /// <summary>
        /// Throws NullReferenceException when no plugin is selected, for example after Disconnect.
        /// </summary>
        public DBConnectionProperties CurrentConnection => _CurrentPlugin.props;

        /// <summary>
        /// Maps each PluginName to one instance. A later assembly with the same PluginName replaces
        /// an earlier one.
        /// </summary>
        private readonly Dictionary<string, IDBPlugin> _DBPlugins = new();

        /// <summary>
        /// Carries the Inserting flag that Dispose checks. It also carries UpdateTables, which
        /// decides whether AddBook, DeleteBook and UpdateBookDescription patch the in-memory
        /// tables.
        /// </summary>
        private InsertState _insertState;

        /// <summary>
        /// Built anew, with a back-reference, on every Connect and BeginInsert. Session checks and
        /// the UseCache paths read through it.
        /// </summary>
        public NWMemoryCache cache;

        public FB2LibDB()
        {
            // Plugins are searched for in the folder of this assembly, not the working directory.
            var PlugInPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Without this provider, .NET Core resolves only a few built-in encodings. Registering
            // it makes legacy code pages resolvable through Encoding.GetEncoding.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _DBPlugins.Clear();
            LoadDBPlugins(PlugInPath);

            // Таблица для хранения авторов
            tbAuthors = new DataTable {CaseSensitive = false};
            // CaseSensitive is false, so string comparisons in Select filters and sorts on this
            // table ignore case.
            tbAuthors.Columns.Add("id", typeof(int));
            tbAuthors.Columns.Add("author", typeof(string));
            tbAuthors.Columns.Add("bookCount", typeof(int));
            tbAuthors.Columns.Add("marked", typeof(bool));

            // Таблица для хранения книг выбранного автора
            tbAuthorBooks = new DataTable {CaseSensitive = false};
            tbAuthorBooks.Columns.Add("id", typeof(int));
            tbAuthorBooks.Columns.Add("read_later", typeof(bool));
            tbAuthorBooks.Columns.Add("bookTitle", typeof(string));
            tbAuthorBooks.Columns.Add("genres", typeof(string));
            tbAuthorBooks.Columns.Add("size", typeof(int));
            tbAuthorBooks.Columns.Add("lang", typeof(string));
            tbAuthorBooks.Columns.Add("version", typeof(float));

            // Таблица для хранения пользователей
            tbUsers = new DataTable {CaseSensitive = false};
            tbUsers.Columns.Add("id", typeof(int));
            tbUsers.Columns.Add("username", typeof(string));
            tbUsers.Columns.Add("passwordHash", typeof(string));
            tbUsers.Columns.Add("rights", typeof(UserRights));

            // Таблица для хранения жанров
            tbGenres = new DataTable();
            tbGenres.Columns.Add("id", typeof(int));
            tbGenres.Columns.Add("genre", typeof(string));
            tbGenres.Columns.Add("name", typeof(string));
            tbGenres.Columns.Add("bookCount", typeof(int));

            // Таблица для хранения жанров выбранной книги
            tbGenreBooks = new DataTable();
            tbGenreBooks.Columns.Add("id", typeof(int));
            tbGenreBooks.Columns.Add("booktitle", typeof(string));
            tbGenreBooks.Columns.Add("size", typeof(int));
            tbGenreBooks.Columns.Add("lang", typeof(string));
            tbGenreBooks.Columns.Add("version", typeof(float));

            // Таблица для хранения списка фильтрованных авторов
            tbAuthorsFiltered = new DataTable();
            tbAuthorsFiltered.Columns.Add("id", typeof(int));
            tbAuthorsFiltered.Columns.Add("author", typeof(string));
            tbAuthorsFiltered.Columns.Add("bookCount", typeof(int));

            // Таблица для хранения серий книг
            tbSequences = new DataTable();
            tbSequences.Columns.Add("SequenceId", typeof(int));
            tbSequences.Columns.Add("Sequence", typeof(string));
            tbSequences.Columns.Add("ParentId", typeof(int));

            // Таблица для хранения настроек
            tbSettings = new DataTable();
            tbSettings.Columns.Add("parameter", typeof(string));
            tbSettings.Columns.Add("value", typeof(string));

            // Таблица для хранения языков
            tbLanguages = new DataTable();
            // The stream is null when no embedded resource has that exact name, and the next line
            // then throws.
            using var fs = Assembly.GetExecutingAssembly().GetManifestResourceStream("FB2LibDB.Schemas.ISO-639-1.csv");
            if (fs == null) throw new Exception("Список языков нельзя загрузить!");
            using StreamReader sr = new(fs);
            // The first line is the header. An empty resource gives an empty string, so no columns
            // are made.
            string header = sr.ReadLine() ?? string.Empty;
            // Each header label separated by ';' becomes a string column of that name, in file
            // order.
            if (fs.Length > 0)
                foreach (var headerLabel in header.Split(';'))
                    tbLanguages.Columns.Add(headerLabel);

            // The pattern ends the loop when ReadLine returns null at end of stream. Each later
            // line becomes one row.
            while (sr.ReadLine() is { } row)
            {
                var data = row.Split(';');
                var dataRow = tbLanguages.NewRow();
                // Fields are matched to columns by position. A line with more fields than the
                // header has columns makes ItemArray throw ArgumentException.
                dataRow.ItemArray = data;
                tbLanguages.Rows.Add(dataRow);
            }
        }

        public void TestConnection(DBConnectionProperties props)
        {
            // The test goes to the plugin of props.DriverName, and a plugin already chosen for a
            // connection stays. An unknown driver name throws KeyNotFoundException.
            _DBPlugins[props.DriverName].TestConnection(props);
        }

        /// <summary>
        /// Lists each loaded plugin by its key and its LocalDB flag, in the dictionary's
        /// enumeration order.
        /// </summary>
        public List<DBDriverProperties> GetPlugins()
        {
            List<DBDriverProperties> drivers = new List<DBDriverProperties>();
            foreach (KeyValuePair<string, IDBPlugin> driver in _DBPlugins)
            {
                drivers.Add(new DBDriverProperties()
                {
                    Name = driver.Key,
                    LocalDb = driver.Value.LocalDB
                });
            }
            return drivers;
        }

        private void LoadDBPlugins(string folder)
        {
            // Only files matching the FB2LIB.*.dll pattern in that folder are loaded.
            var pluginFiles = Directory.GetFiles(folder, "FB2LIB.*.dll");
            foreach (string file in pluginFiles)
                try
                {
                    // A type matches only if the interface it exposes under the name IDBPlugin is
                    // this assembly's IDBPlugin type. Each match is created through its
                    // parameterless constructor. Only BadImageFormatException is swallowed, so any
                    // other load or creation failure propagates out of the constructor.
                    foreach (var type in Assembly.LoadFrom(file).GetTypes())
                        if (type.GetInterface("IDBPlugin") == typeof(IDBPlugin))
                            if (Activator.CreateInstance(type) is IDBPlugin plugin)
                            {
                                _DBPlugins[plugin.PluginName] = plugin;
                                // Gives the plugin a back-reference to this object. This is how it
                                // can reach the shared DataTables.
                                _DBPlugins[plugin.PluginName].DB = this;
                            }
                }
                catch (BadImageFormatException)
                {
                }
        }

        /// <summary>
        /// Order matters: pick the plugin, test, connect, mark as connected, then build the cache.
        /// A failed lookup leaves _CurrentPlugin unchanged, but a failed test or connect leaves the
        /// new plugin selected with _connected false.
        /// </summary>
        public void Connect(DBConnectionProperties props, bool updateTables)
        {
            try
            {
                _CurrentPlugin = _DBPlugins[props.DriverName];
                _CurrentPlugin.TestConnection(props);
                _CurrentPlugin.Connect(props);
                _connected = true;

                _insertState.UpdateTables = updateTables;

                cache = new NWMemoryCache(this);
            }
            catch (Exception e)
            {
                _connected = false;
                // The exception is matched by exact type name. Any KeyNotFoundException, including
                // one thrown inside the plugin's TestConnection or Connect, is reported as a
                // missing plugin for the driver name.
                if (e.GetType().ToString() == "System.Collections.Generic.KeyNotFoundException")
                    throw new MissingPluginException(props.DriverName);
                throw;
            }
        }
        /// <summary>
        /// Reloads the shared tables in a fixed order: authors, genres, sequences, settings, users.
        /// It raises TableRefreshEvent before and after. If any step throws, the exception
        /// propagates unchanged and the closing event with Start false is never raised.
        /// </summary>
        public void FillTables(Guid? token)
        {
            CheckAccessRights(token, UserRights.Read);
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs {Start = true});
            try
            {
                // Таблица авторов
                tbAuthors.Clear();
                GetAuthors(); //если передать таблицу в параметрах то он был просто ссылка
                // Setting CaseSensitive after the reload keeps later filters on author names
                // case-insensitive.
                tbAuthors.CaseSensitive = false;

                // Таблица жанров
                FillTbGenres();

                // Таблица серий книг
                tbSequences.Clear();
                GetSequences();

                // Таблица книг
                tbAuthorBooks.Clear();

                // Таблица параметров БД
                tbSettings.Clear();
                // Settings go into the DBSettings object, not into tbSettings, which this method
                // leaves empty.
                DataBaseSettings = new DBSettings();
                _CurrentPlugin.GetSettings(DataBaseSettings);

                // Таблица пользователей
                tbUsers.Clear();
                GetUsers();

                TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs { Start = false });
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Public and has no rights check, so callers can refresh just the genres without a token.
        /// </summary>
        public void FillTbGenres()
        {
            // Таблица жанров
            tbGenres.Clear();
            GetGenres(); //если передать таблицу в параметрах то он был просто ссылка
            tbGenres.CaseSensitive = false;
        }

        /// <summary>
        /// Settings are saved while the plugin is still connected. Unlike SaveSettings, this passes
        /// DataBaseSettings even when FillTables never ran and it is still null. Only tbAuthors and
        /// tbAuthorBooks are emptied; the other tables and the cache keep their contents.
        /// </summary>
        public void Disconnect()
        {
            _CurrentPlugin.SaveSettings(DataBaseSettings);
            _CurrentPlugin.Disconnect();

            _connected = false;
            _CurrentPlugin = null;

            tbAuthors.Clear();
            tbAuthorBooks?.Clear();
        }

        /// <summary>
        /// A server database needs a connection before CreateDB can run. A local one is created
        /// first and opened afterwards. Either way the plugin ends connected, gets the genre list
        /// seeded, and is disconnected, but it stays selected as _CurrentPlugin.
        /// </summary>
        public void Create(DBConnectionProperties props)
        {
            _CurrentPlugin = _DBPlugins[props.DriverName];
            if (!_CurrentPlugin.LocalDB)
                _CurrentPlugin.Connect(props);

            _CurrentPlugin.CreateDB(props);
            if (_CurrentPlugin.LocalDB)
                _CurrentPlugin.Connect(props);

            // Заполняем таблицу жанров
            using var fs = Assembly.GetExecutingAssembly().GetManifestResourceStream("FB2LibDB.Schemas.genres.csv");
            if (fs == null) throw new Exception("Список жанров нельзя загрузить!");

            using var sr = new StreamReader(fs);
            string row;
            // Unlike the language file, the first line is not skipped as a header. Each line must
            // have at least three ';' fields or indexing throws. Field 0 is the genre code, stored
            // once with the field-1 name under "ru" and once with the field-2 name under "en".
            while ((row = sr.ReadLine()) != null)
            {
                var data = row.Split(';');
                _CurrentPlugin.AddGenre(data[0], "ru", data[1]);
                _CurrentPlugin.AddGenre(data[0], "en", data[2]);
            }

            _CurrentPlugin.Disconnect();
        }

        //запрашиваем всех авторов из БД
        private void GetAuthors()
        {
            _CurrentPlugin.GetAuthors();
        }

        /// <summary>
        /// With UseCache the author comes from the cache object, otherwise straight from the
        /// plugin. getExtradata is passed through unchanged.
        /// </summary>
        public AuthorType GetAuthor(Guid? token, int id, bool getExtradata)
        {
            CheckAccessRights(token, UserRights.Read);
            if (UseCache)
                return cache.GetAuthor(id, getExtradata);
            return _CurrentPlugin.GetAuthor(id, getExtradata);
        }

        /// <summary>
        /// Clears tbAuthorBooks, asks the plugin for the author's books for CurrentUser, and sorts
        /// the default view by title and then size. This throws if no user has logged in through
        /// GetUserSession.
        /// </summary>
        public void GetAuthorBooks(Guid? token, int authorId)
        {
            CheckAccessRights(token, UserRights.Read);
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs { Start = true });
            tbAuthorBooks.Clear();
            _CurrentPlugin.GetAuthorBooks(authorId, CurrentUser.Id);
            tbAuthorBooks.CaseSensitive = false;
            tbAuthorBooks.DefaultView.Sort = "bookTitle ASC, size ASC";
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs { Start = false });
        }

        public void GetGenreBooks(Guid? token, int genreId)
        {
            CheckAccessRights(token, UserRights.Read);
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs { Start = true });
            tbGenreBooks.Clear();
            _CurrentPlugin.GetGenreBooks(genreId);
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs { Start = false });
        }

        /// <summary>
        /// The cache is used only when the Body flag is absent. Options with Body always go to the
        /// plugin.
        /// </summary>
        public FB2File GetBook(Guid? token, int id, GetBookOptions options)
        {
            CheckAccessRights(token, UserRights.Read);
            try
            {
                if (UseCache && !options.HasFlag(GetBookOptions.Body))
                    return cache.GetBook(id, options);
                else
                    return _CurrentPlugin.GetBook(id, options);
            }
            catch
            {
                throw;
            }
        }

        private int[] GetAuthorsIdByBookId(int bookId)
        {
            return _CurrentPlugin.GetAuthorsIdByBookId(bookId);
        }

        private int[] GetGenresIdsByBookId(int bookId)
        {
            return _CurrentPlugin.GetGenresIdsByBookId(bookId);
        }

        //запрашиваем жанры
        private void GetGenres()
        {
            _CurrentPlugin.GetGenres();
        }

        private void GetSequences()
        {
            _CurrentPlugin.GetSequences();
        }

        /// <summary>
        /// It is private, yet it still checks the token, because DeleteAuthor passes on the
        /// caller's token.
        /// </summary>
        private List<int> GetAuthorBooksIds(Guid? token, int authorId)
        {
            CheckAccessRights(token, UserRights.Read);
            return _CurrentPlugin.GetAuthorBooksIds(authorId);
        }

        public int[] GetAuthorsIds(Guid? token, int count)
        {
            CheckAccessRights(token, UserRights.Read);
            return _CurrentPlugin.GetAuthorsIds(count);
        }

        /// <summary>
        /// Steps run inside one plugin insert transaction. The duplicate-hash check is outside the
        /// try, so a duplicate ends the transaction with false and throws a plain Exception. Every
        /// later failure is wrapped as BookAddingErrorException with the title, after ending the
        /// transaction with false. TitleInfo, SourceTitleInfo and DocumentInfo are dereferenced
        /// without null checks, so a null one throws inside the try and rolls back.
        /// </summary>
        public int AddBook(Guid? token, FB2File book)
        {
            CheckAccessRights(token, UserRights.Write);
            _CurrentPlugin.BeginInsertTransaction();
            if (GetBooksByHash(token, book.Hash).Length > 0)
            {
                _CurrentPlugin.EndInsertTransaction(false);
                throw new System.Exception("Duplicate book.");
            }
            try
            {
                // The book is passed by ref, so the plugin may replace the caller's FB2File
                // object. The returned id keys every link written below.
                var bookId = _CurrentPlugin.AddBookData(ref book);
                if (book.Images != null)
                {
                    // The loop walks a copy, so each stored image can be removed from book.Images.
                    foreach (var image in book.Images.ToList())
                    {
                        _CurrentPlugin.AddBinary(bookId, image.Value);
                        book.Images.Remove(image.Key);
                    }
                }
                // Authors are stored under three roles: document-info, source title-info and
                // title-info. Each role gets its own link name, and only title-info authors are
                // collected for the tbAuthors refresh.
                foreach (var documentInfoAuthor in book.DocumentInfo.DocumentAuthors)
                {
                    var authorId = _CurrentPlugin.AddDocumentinfoAuthor(documentInfoAuthor);
                    // Добавляем в книгу автора
                    _CurrentPlugin.AddBookAuthor(bookId, authorId, "book_documentinfo_author");
                }
                // Прочитали из буфера авторов и запихали в БД
                // Добавляем авторов и запоминаем ID
                foreach (var author in book.SourceTitleInfo.BookAuthors)
                {
                    var authorId = _CurrentPlugin.AddSrctitleinfoAuthor(author);
                    // Добавляем в книгу автора
                    _CurrentPlugin.AddBookAuthor(bookId, authorId, "book_srctitleinfo_author");
                }
                var authors = new List<int>();
                foreach (var author in book.TitleInfo.BookAuthors)
                {
                    var authorId = _CurrentPlugin.AddAuthor(author);
                    // Добавляем в книгу автора
                    _CurrentPlugin.AddBookAuthor(bookId, authorId, "book_titleinfo_author");
                    authors.Add(authorId);
                }
                foreach (var translator in book.TitleInfo.Translators)
                {
                    var translatorId = _CurrentPlugin.AddTranslator(translator);
                    // A translator id of 0 is treated as not stored, so no book link is written
                    // for it.
                    if (translatorId!=0)
                        _CurrentPlugin.AddBookTranslator(bookId, translatorId, "book_titleinfo_translator");
                }
                foreach (var translator in book.SourceTitleInfo.Translators)
                {
                    var translatorId = _CurrentPlugin.AddTranslator(translator);
                    if (translatorId!=0)
                        _CurrentPlugin.AddBookTranslator(bookId, translatorId, "book_srctitleinfo_translator");
                }
                List<SequenceData> addedSequences = new List<SequenceData>();
                foreach (var sequence in book.TitleInfo.Sequences)
                    addedSequences.AddRange(_CurrentPlugin.AddSequence(sequence, null, "titleinfo_sequence"));
                foreach (var sequence in addedSequences)
                    _CurrentPlugin.AddBookSequence(bookId, sequence.SequenceId, sequence.SequenceNumber, "book_titleinfo_sequence");

                addedSequences.Clear();
                foreach (var sequence in book.SourceTitleInfo.Sequences)
                    addedSequences.AddRange(_CurrentPlugin.AddSequence(sequence, null, "srctitleinfo_sequence"));
                foreach (var sequence in addedSequences)
                    _CurrentPlugin.AddBookSequence(bookId, sequence.SequenceId, sequence.SequenceNumber, "book_srctitleinfo_sequence");

                if (book.PublishInfo != null)
                {
                    addedSequences.Clear();
                    foreach (var sequence in book.PublishInfo.Sequences)
                        addedSequences.AddRange(_CurrentPlugin.AddSequence(sequence, null, "publishinfo_sequence"));
                    foreach (var sequence in addedSequences)
                        _CurrentPlugin.AddBookSequence(bookId, sequence.SequenceId, sequence.SequenceNumber,
                            "book_publishinfo_sequence");
                }

                if (book.TitleInfo.Cover != null)
                {
                    foreach (var coverImage in book.TitleInfo.Cover.coverimages)
                    {
                        // A leading '#' is cut from the href, so "#cover.jpg" is stored as
                        // "cover.jpg". An empty href makes Substring throw, which rolls the book
                        // back.
                        var coverId = coverImage.HRef.Substring(0, 1) == "#" ? coverImage.HRef.Substring(1) : coverImage.HRef;
                        _CurrentPlugin.AddBookCover(bookId, coverId, "book_titleinfo_cover");
                    }
                }
                if (book.SourceTitleInfo.Cover != null)
                {
                    foreach (var coverImage in book.SourceTitleInfo.Cover.coverimages)
                    {
                        var coverId = coverImage.HRef.Substring(0, 1) == "#" ? coverImage.HRef.Substring(1) : coverImage.HRef;
                        _CurrentPlugin.AddBookCover(bookId, coverId, "book_srctitleinfo_cover");
                    }
                }
                //Прочитали и запихали Url в БД
                if (book.DocumentInfo.SourceUrLs.Count > 0)
                    foreach (var sourceUrl in book.DocumentInfo.SourceUrLs)
                        _CurrentPlugin.AddDocumentinfoSrcUrl(bookId, sourceUrl);

                // Записали жанры
                var genres = new List<GenreType>();
                foreach (var genre in book.TitleInfo.Genres)
                {
                    _CurrentPlugin.AddBookGenre(bookId, genre, "book_titleinfo_genre");
                    genres.Add(genre);
                }
                var SourceGenres = new List<GenreType>();
                foreach (var genre in book.SourceTitleInfo.Genres)
                {
                    _CurrentPlugin.AddBookGenre(bookId, genre, "book_srctitleinfo_genre");
                    SourceGenres.Add(genre);
                }
                if (book.DocumentInfo.DocumentPublishers.Count > 0)
                    foreach (var publisher in book.DocumentInfo.DocumentPublishers)
                        _CurrentPlugin.AddBookDocumentinfoPublisher(bookId,
                            _CurrentPlugin.AddDocumentinfoPublisher(publisher));

                if (book.CustomInfo != null)
                    foreach (var info in book.CustomInfo)
                        _CurrentPlugin.AddCustomInfo(bookId, info.Text, info.InfoType);

                // For each title-info author, a fresh row is read from the plugin. An existing row
                // has only its bookCount overwritten; a missing author gets the whole new row
                // appended.
                if (_insertState.UpdateTables)
                {
                    #region Обновляем данные в таблице авторов DataBase.tbAuthors
                    foreach (var authorId in authors)
                    {
                        var rowAuthorsExist = tbAuthors.Select("id=" + authorId).FirstOrDefault();
                        var rowAuthor = tbAuthors.NewRow();
                        _CurrentPlugin.GetAuthor(authorId, ref rowAuthor);
                        if (rowAuthorsExist != null)
                            rowAuthorsExist["bookCount"] = rowAuthor["bookCount"];
                        else
                            tbAuthors.Rows.Add(rowAuthor);
                    }
                    #endregion
                }

                _CurrentPlugin.EndInsertTransaction(true);
                return bookId;
            }
            catch (Exception e)
            {
                _CurrentPlugin.EndInsertTransaction(false);
                throw new BookAddingErrorException(book.TitleInfo.BookTitle.Text, e);
            }
        }

        /// <summary>
        /// Writes the author through the plugin only. tbAuthors and the cache are not touched.
        /// </summary>
        public int AddAuthor(Guid? token, AuthorType author)
        {
            CheckAccessRights(token, UserRights.Write);
            return _CurrentPlugin.AddAuthor(author);
        }

        /// <summary>
        /// Needs Admin rights. tbUsers is reloaded after the change so it matches the database.
        /// </summary>
        public void AddUser(Guid? token, string userName, string passwordHash, short rights)
        {
            CheckAccessRights(token, UserRights.Admin);
            _CurrentPlugin.AddUser(userName, passwordHash, rights);
            tbUsers.Clear();
            GetUsers();
        }

        public void AddBookToReadLater(Guid? token, int bookId)
        {
            CheckAccessRights(token, UserRights.Read);
            _CurrentPlugin.AddBookToReadLater(bookId);
        }

        /// <summary>
        /// Marks are set with Read rights only. Every local row with that id is flagged, so the
        /// grid updates without a reload.
        /// </summary>
        public void AddAuthorMark(Guid? token, int authorId)
        {
            CheckAccessRights(token, UserRights.Read);
            _CurrentPlugin.AddAuthorMark(authorId);
            foreach (var row in tbAuthors.AsEnumerable().Where(row => row.Field<int>("id") == authorId))
                row.SetField("marked", true);
        }

        //UpdateAuthor and in cache
        public void UpdateAuthor(Guid? token, AuthorType author)
        {
            CheckAccessRights(token, UserRights.Write);
            if (UseCache)
            {
                cache.UpdateAuthor(author);
                foreach (DataRow r in tbAuthorBooks.Rows)
                    cache.RemoveBookFromCache((int) r["ID"]);
            }
            else
            {
                _CurrentPlugin.UpdateAuthor(author);
            }
            var newRow = tbAuthors.NewRow();
            _CurrentPlugin.GetAuthor(author.Id, ref newRow);
            var row = tbAuthors.AsEnumerable().SingleOrDefault(r => r.Field<int>("id") == author.Id);
            row["bookCount"] = newRow["bookCount"];
            row["author"] = newRow["author"];
        }

        //UpdateBook and in cache
        public void UpdateBook(Guid? token, ref FB2File book)
        {
            CheckAccessRights(token, UserRights.Write);
            try
            {
                if (UseCache)
                    cache.UpdateBook(ref book);
                else
                    UpdateBookDescription(ref book);
            }
            catch (Exception e)
            {
                throw new BookAddingErrorException(book.TitleInfo.BookTitle.Text, e);
            }
        }

        public void UpdateUser(Guid? token, int id, string userName, string passwordHash, short rights)
        {
            CheckAccessRights(token, UserRights.Admin);
            _CurrentPlugin.UpdateUser(id, userName, passwordHash, rights);
            tbUsers.Clear();
            GetUsers();
        }

        /// <summary>
        /// Author and genre ids are collected before the delete, while the book's links still
        /// exist. With UpdateTables set, the book's row is dropped from both book tables if
        /// present. Each linked author and genre count goes down by one, for example 5 to 4. Every
        /// linked author and genre must have a row in tbAuthors and tbGenres, or the update throws.
        /// </summary>
        public void DeleteBook(Guid? token, int bookId)
        {
            CheckAccessRights(token, UserRights.Write);
            var authorIds = GetAuthorsIdByBookId(bookId);
            var genreIds = GetGenresIdsByBookId(bookId);
            if (UseCache)
            {
                cache.DeleteBook(bookId);
            }
            else
            {
                _CurrentPlugin.DeleteBook(bookId);
            }

            if (_insertState.UpdateTables)
            {
                #region Обновляем данные в таблице авторов DataBase.tbAuthors
                //Удаляем книгу из tbAuthorBooks                   
                var rowDel = tbAuthorBooks.AsEnumerable().SingleOrDefault(r => Convert.ToInt32(r["id"])==bookId);
                if (rowDel != null)
                {
                    rowDel.Delete();
                    tbAuthorBooks.AcceptChanges();
                }
                //Обновляем bookCount в tbAuthors
                foreach (var authorId in authorIds)
                {
                    var rowAuthUpd = tbAuthors.AsEnumerable().SingleOrDefault(r => r.Field<int>("id") == authorId);
                    rowAuthUpd["bookCount"] = (int)rowAuthUpd["bookCount"] - 1;
                }
                #endregion
                #region Обновляем данные в таблице жанров DataBase.tbGenres
                //Удаляем книгу из tbGenreBooks                   
                rowDel = tbGenreBooks.AsEnumerable().SingleOrDefault(r => Convert.ToInt32(r["id"])==bookId);
                if (rowDel != null)
                {
                    rowDel.Delete();
                    tbGenreBooks.AcceptChanges();
                }
                //Обновляем bookCount в tbGenres
                foreach (var genreId in genreIds)
                {
                    var genreUpd = tbGenres.AsEnumerable().SingleOrDefault(r => r.Field<int>("id") == genreId);
                    genreUpd["bookCount"] = (int)genreUpd["bookCount"] - 1;
                }
                #endregion
            }
        }

        /// <summary>
        /// Each book of the author is deleted through DeleteBook first, which also lowers local
        /// counts. Then the author goes, through the cache or the plugin, and its tbAuthors row is
        /// dropped if present.
        /// </summary>
        public void DeleteAuthor(Guid? token, int authorId)
        {
            CheckAccessRights(token, UserRights.Write);
            var authorBooksIds = GetAuthorBooksIds(token, authorId);
            foreach (var bookId in authorBooksIds)
                DeleteBook(token, bookId);

            if (UseCache)
            {
                cache.DeleteAuthor(authorId);
            }
            else
            {
                _CurrentPlugin.DeleteAuthor(authorId);
            }

            var row = tbAuthors.Select("id=" + authorId).FirstOrDefault();
            if (row != null)
            {
                row.Delete();
                tbAuthors.AcceptChanges();
            }
        }

        public void DeleteUser(Guid? token, int id)
        {
            CheckAccessRights(token, UserRights.Admin);
            _CurrentPlugin.DeleteUser(id);
            tbUsers.Clear();
            GetUsers();
        }

        /// <summary>
        /// The plugin moves the books of the old authors to newAuthor and returns 0, or returns a
        /// conflicting book id and nothing local changes. On success, say merging 3 and 7 into 5,
        /// it deletes authors 3 and 7, drops their rows, and copies author 5's fresh bookCount.
        /// tbAuthors must already have a row for newAuthor.
        /// </summary>
        public int ChangeAuthor(Guid? token, int[] oldAuthors, int newAuthor)
        {
            CheckAccessRights(token, UserRights.Write);
            var conflictBookId = _CurrentPlugin.ChangeAuthor(oldAuthors, newAuthor);
            if (conflictBookId == 0)
            {
                // Удаляем информацию об авторе из БД
                _CurrentPlugin.DeleteAuthor(oldAuthors);
                // Если строки еще существуют - удаляем их...
                foreach (var oldId in oldAuthors)
                {
                    var rowDelete = tbAuthors.Select("id=" + oldId).FirstOrDefault();
                    if (rowDelete != null)
                    {
                        rowDelete.Delete();
                        tbAuthors.AcceptChanges();
                    }
                }

                var newRow = tbAuthors.NewRow();
                _CurrentPlugin.GetAuthor(newAuthor, ref newRow);
                var rowForChange = tbAuthors.AsEnumerable().SingleOrDefault(r => r.Field<int>("id") == newAuthor); 
                rowForChange["bookCount"] = newRow["bookCount"];
            }
            return conflictBookId;
        }

        /// <summary>
        /// No token check. It does nothing until FillTables has created DataBaseSettings.
        /// </summary>
        public void SaveSettings()
        {
            if (DataBaseSettings == null)
                return;
            _CurrentPlugin.SaveSettings(DataBaseSettings);
        }

        public void UpdateBookSize(Guid? token, int bookId, int size)
        {
            CheckAccessRights(token, UserRights.Write);
            _CurrentPlugin.UpdateBookSize(bookId, size);
        }

        /// <summary>
        /// No rights check here, since UpdateBook checks before calling it. The whole description
        /// is rewritten only when some section's Changed flag is set; SourceTitleInfo and
        /// PublishInfo may be null. A null delta list means no change for that kind, and only
        /// author changes are mirrored into tbAuthors.
        /// </summary>
        public void UpdateBookDescription(ref FB2File newBook)
        {
            if (newBook.TitleInfo.Changed ||
                newBook.SourceTitleInfo != null && newBook.SourceTitleInfo.Changed ||
                newBook.DocumentInfo.Changed ||
                newBook.PublishInfo != null && newBook.PublishInfo.Changed)
                _CurrentPlugin.UpdateBookData(newBook.ID, ref newBook);

            if (newBook.TitleInfo.BookAuthorsAdded != null)
            {
                foreach (var authorId in newBook.TitleInfo.BookAuthorsAdded)
                    _CurrentPlugin.AddBookAuthor(newBook.ID, authorId, "book_titleinfo_author");

                #region Обновляем данные в таблице авторов DataBase.tbAuthors
                if (_insertState.UpdateTables)
                {
                    foreach (var authorId in newBook.TitleInfo.BookAuthorsAdded)
                    {
                        var rowAuthorsExist = tbAuthors.Select("id=" + authorId).FirstOrDefault();
                        var rowAuthor = tbAuthors.NewRow();
                        _CurrentPlugin.GetAuthor(authorId, ref rowAuthor);
                        if (rowAuthorsExist != null)
                            rowAuthorsExist["bookCount"] = rowAuthor["bookCount"];
                        else
                            tbAuthors.Rows.Add(rowAuthor);
                    }
                }
                #endregion
            }

            if (newBook.TitleInfo.BookAuthorsRemoved != null)
            {
                foreach (var authorId in newBook.TitleInfo.BookAuthorsRemoved)
                    _CurrentPlugin.RemoveBookAuthor(newBook.ID, authorId, "book_titleinfo_author");
                #region Обновляем данные в таблице авторов DataBase.tbAuthors
                // A removed author's row is re-read rather than decremented. If it was missing, it
                // is even added, so tbAuthors ends up matching the plugin's current count.
                if (_insertState.UpdateTables)
                {
                    foreach (var authorId in newBook.TitleInfo.BookAuthorsRemoved)
                    {
                        var rowAuthorsExist = tbAuthors.Select("id=" + authorId).FirstOrDefault();
                        var rowAuthor = tbAuthors.NewRow();
                        _CurrentPlugin.GetAuthor(authorId, ref rowAuthor);
                        if (rowAuthorsExist != null)
                            rowAuthorsExist["bookCount"] = rowAuthor["bookCount"];
                        else
                            tbAuthors.Rows.Add(rowAuthor);
                    }
                }
                #endregion
            }

            if (newBook.TitleInfo.GenresAdded != null)
            {
                foreach (var genreId in newBook.TitleInfo.GenresAdded)
                    _CurrentPlugin.AddBookGenre(newBook.ID, genreId, "book_titleinfo_genre");
            }

            if (newBook.TitleInfo.GenresRemoved != null)
            {
                foreach (var genreId in newBook.TitleInfo.GenresRemoved)
                    _CurrentPlugin.RemoveBookGenre(newBook.ID, genreId, "book_titleinfo_genre");
            }


            if (newBook.TitleInfo.SequencesAdded != null)
            {
                foreach (var sequence in newBook.TitleInfo.SequencesAdded)
                    _CurrentPlugin.AddBookSequence(newBook.ID, sequence.Id, sequence.Number, "book_titleinfo_sequence");
            }

            if (newBook.TitleInfo.SequencesRemoved != null)
            {
                foreach (var sequence in newBook.TitleInfo.SequencesRemoved)
                    _CurrentPlugin.RemoveBookSequence(newBook.ID, sequence.Id, "book_titleinfo_sequence");
            }
        }

        public void RemoveBookFromReadLater(Guid? token, int bookId)
        {
            CheckAccessRights(token, UserRights.Read);
            _CurrentPlugin.RemoveBookFromReadLater(bookId);
        }

        /// <summary>
        /// "Marked" still reaches the marked column, because a DataColumnCollection name lookup
        /// falls back to ignoring case when there is no exact match.
        /// </summary>
        public void RemoveAuthorMark(Guid? token, int authorId)
        {
            CheckAccessRights(token, UserRights.Read);
            _CurrentPlugin.RemoveAuthorMark(authorId);
            foreach (var row in tbAuthors.AsEnumerable().Where(row => row.Field<int>("id") == authorId))
                row.SetField("Marked", false);
        }

        /// <summary>
        /// Disconnect runs only after a successful Connect. A BeginInsert session without Connect
        /// is only ended, not disconnected.
        /// </summary>
        public virtual void Dispose()
        {
            GC.SuppressFinalize(this);
            // An insert left open by an error is ended while the plugin is still there.
            if (_insertState.Inserting) EndInsert();
            if (_connected) Disconnect();
            PluginData = null;
        }

        /// <summary>
        /// Raised with Start true before and Start false after a table reload or search, so that
        /// views can suspend and resume.
        /// </summary>
        public event TableRefreshEventHandler TableRefreshEvent;

        public int[] GetBooksIds(Guid? token, int count)
        {
            CheckAccessRights(token, UserRights.Read);
            return _CurrentPlugin.GetBooksIds(count);
        }

        /// <summary>
        /// Selects the plugin and starts a bulk insert without Connect, so _connected stays false.
        /// There is no rights check, and an unknown driver name throws KeyNotFoundException
        /// directly. A new cache is built, as in Connect.
        /// </summary>
        public void BeginInsert(DBConnectionProperties DBProps, bool updateTables)
        {
            _CurrentPlugin = _DBPlugins[DBProps.DriverName];
            _CurrentPlugin.BeginInsert(DBProps);
            _insertState.Inserting = true;
            _insertState.UpdateTables = updateTables;
            cache = new NWMemoryCache(this);
        }

        public void EndInsert()
        {
            _CurrentPlugin.EndInsert();
            _insertState.Inserting = false;
        }

        public void GetUsers()
        {
            _CurrentPlugin.GetUsers();
        }

        /// <summary>
        /// Returns null for an unknown user or a hash mismatch; the comparison is exact and
        /// ordinal. On success, a new random token is stored through the plugin with the local
        /// time, and the user becomes CurrentUser.
        /// </summary>
        public Guid? GetUserSession(String username, String passwordHash)
        {
            var user = _CurrentPlugin.GetUser(username);
            if (user == null) return null;
            if (user.PasswordHash != passwordHash) return null;
            var token = Guid.NewGuid();
            _CurrentPlugin.AddUserSession(user.Id, token, DateTime.Now);
            CurrentUser = user;
            return token;
        }

        /// <summary>
        /// Looks up the session through the cache and is true only if the data found carries the
        /// same token.
        /// </summary>
        public bool ValidateSessionToken(Guid token)
        {
            var sessionData = cache.GetUserSessionData(token);
            if (sessionData == null) return false;
            return sessionData.token == token;
        }

        public void RemoveUserSession(Guid? token)
        {
            cache.RemoveUserSessionData(token);
        }
        
        /// <summary>
        /// Session data is read through the cache, so this throws NullReferenceException before
        /// Connect or BeginInsert. Access passes when the session's rights value is at least the
        /// requested one, so the UserRights enum must be ordered from weakest to strongest. A null
        /// or unknown token throws.
        /// </summary>
        public void CheckAccessRights(Guid? token, UserRights rights)
        {
            var sessionData = cache.GetUserSessionData(token);
            if (sessionData != null && sessionData.UserRights >= rights) return;
            throw new System.Exception("You have no rights to do it!");
        }

        /// <summary>
        /// Like the author listing, results land in tbAuthorBooks, but the view is sorted by title
        /// only. With no plugin selected, the table is simply left empty.
        /// </summary>
        public void SearchBooksByTitle(Guid? token, string searchString)
        {
            CheckAccessRights(token, UserRights.Read);
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs {Start = true});
            tbAuthorBooks.Clear();
            _CurrentPlugin?.SearchBooksByTitle(searchString);
            tbAuthorBooks.CaseSensitive = false;
            tbAuthorBooks.DefaultView.Sort = "bookTitle ASC";
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs {Start = false});
        }

        public void SearchBooksById(Guid? token, int bookId)
        {
            CheckAccessRights(token, UserRights.Read);
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs {Start = true});
            tbAuthorBooks.Clear();
            _CurrentPlugin.SearchBooksById(bookId);
            tbAuthorBooks.CaseSensitive = false;
            tbAuthorBooks.DefaultView.Sort = "bookTitle ASC";
            TableRefreshEvent?.Invoke(this, new TableRefreshEventArgs {Start = false});
        }

        public int[] GetBooksByHash(Guid? token, byte[] hash)
        {
            CheckAccessRights(token, UserRights.Read);
            return _CurrentPlugin.GetBooksByHash(hash);
        }

        public int[] GetBooksWithoutHash(Guid? token)
        {
            CheckAccessRights(token, UserRights.Read);
            return _CurrentPlugin.GetBooksWithoutHash();
        }

        public void ClearHashes(Guid? token)
        {
            CheckAccessRights(token, UserRights.Admin);
            _CurrentPlugin.ClearHashes();
        }

        public void UpdateHash(Guid? token, int bookId, byte[] newHash)
        {
            CheckAccessRights(token, UserRights.Admin);
            _CurrentPlugin.UpdateHash(bookId, newHash);
        }

        /// <summary>
        /// Needs Admin rights and returns whatever count the plugin reports. This overload covers
        /// the whole database; the next covers only the given ids.
        /// </summary>
        public int DeleteDuplicatesByHash(Guid? token)
        {
            CheckAccessRights(token, UserRights.Admin);
            return _CurrentPlugin.DeleteDuplicatesByHash();
        }

        public int DeleteDuplicatesByHash(Guid? token, int[] booksIds)
        {
            CheckAccessRights(token, UserRights.Admin);
            return _CurrentPlugin.DeleteDuplicatesByHash(booksIds);
        }
        
        /// <summary>
        /// Needs only Write rights, while deleting the duplicates needs Admin.
        /// </summary>
        public int[] GetDuplicatesByHash(Guid? token, int[] booksIds)
        {
            CheckAccessRights(token, UserRights.Write);
            return _CurrentPlugin.GetDuplicatesByHash(booksIds);
        }
    }
}
