/*
 * Edits application settings and the user list in one dialog. The check boxes and path text boxes
 * are bound to the Config and DBConnectionProperties objects passed in, so changes are written
 * into those objects as they are made; OkButton only closes with DialogResult.OK. The list box
 * shows tbUsers through usersBS, and the add, edit and delete handlers act on its Current row by
 * calling the database object with the token given at construction. Admin rights decide which user
 * buttons are enabled.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using FB2LibDB;
using FB2LibDB.Encryption;


namespace NowhereLib
{
    public partial class SettingsForm : Form
    {
        private readonly Config _config;
        private readonly FB2LibDB.FB2LibDB _DB;
        private readonly DBConnectionProperties _props;
        /// <summary>
        /// Passed unchanged to every AddUser, UpdateUser and DeleteUser call.
        /// </summary>
        private readonly Guid? _token;
        /// <summary>
        /// Shared by the list box, OnUserSelect and the edit and delete handlers, which all read
        /// its Current row.
        /// </summary>
        private BindingSource usersBS;

        public SettingsForm(Guid? token, Config config, FB2LibDB.FB2LibDB DB, DBConnectionProperties props)
        {
            _config = config;
            _DB = DB;
            _props = props;
            _token = token;

            InitializeComponent();

            usersBS = new BindingSource();
            usersBS.DataSource = _DB.tbUsers;
            // OnUserSelect follows every row that becomes current, and is called once below for
            // the first one, which does not raise the event under Mono.
            usersBS.CurrentItemChanged += OnUserSelect;
            usersListBox.DataSource = usersBS;
            usersListBox.DisplayMember = "username";
            OnUserSelect(usersBS, EventArgs.Empty);
            checkBoxResetAuthor.DataBindings.Add("Checked", _config, "ResetFilterOnAuthorSelect");
            checkBoxUseCache.DataBindings.Add("Checked", _config, "UseCache");
            checkBoxUseWinMerge.DataBindings.Add("Checked", _config, "UseWinMerge");
            // The text boxes use OnPropertyChanged, so each keystroke, and each path set from a
            // dialog below, is copied into the bound object at once.
            textBoxWinMergePath.DataBindings.Add("Text", _config, "WinMergePath", false, DataSourceUpdateMode.OnPropertyChanged);
            textBoxExtReaderPath.DataBindings.Add("Text", _config, "ExternalReaderPath", false, DataSourceUpdateMode.OnPropertyChanged);
            TextBoxBadFilesPath.DataBindings.Add("Text", _props, "BadFilesPath", false, DataSourceUpdateMode.OnPropertyChanged);
            textBoxSourceFilesPath.DataBindings.Add("Text", _props, "SourceFilesPath", false, DataSourceUpdateMode.OnPropertyChanged);
            textBoxLastSavePath.DataBindings.Add("Text", _props, "LastSavePath", false, DataSourceUpdateMode.OnPropertyChanged);
            // These two are set once here; the edit button is set per row in OnUserSelect.
            addUserButton.Enabled = _DB.CurrentUser.Rights.HasFlag(UserRights.Admin);
            delUserButton.Enabled = _DB.CurrentUser.Rights.HasFlag(UserRights.Admin);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonBadFilePathSelect_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();

            // The dialog starts at the stored folder if it exists, otherwise at its parent. For
            // example, a missing "C:\lib\new" opens at "C:\lib". For a root path GetParent returns
            // null, so no start folder is set.
            if (Directory.Exists(_props.BadFilesPath))
            {
                folderDlg.SelectedPath = _props.BadFilesPath;
            }
            else if (!string.IsNullOrEmpty(_props.BadFilesPath))
            {
                folderDlg.SelectedPath = Directory.GetParent(_props.BadFilesPath)?.ToString();
            }
            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                // Setting Text goes through the binding into _props.BadFilesPath.
                TextBoxBadFilesPath.Text = folderDlg.SelectedPath;
            }
        }

        private void buttonSourceFilesPathSelect_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            if (Directory.Exists(_props.SourceFilesPath))
            {
                folderDlg.SelectedPath = _props.SourceFilesPath;
            }
            else if (!string.IsNullOrEmpty(_props.SourceFilesPath))
            {
                // Same start-folder rule as for the bad files path.
                folderDlg.SelectedPath = Directory.GetParent(_props.SourceFilesPath)?.ToString();
            }
            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                textBoxSourceFilesPath.Text = folderDlg.SelectedPath;
            }
        }

        private void buttonSavePathSelect_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            if (Directory.Exists(_props.LastSavePath))
            {
                folderDlg.SelectedPath = _props.LastSavePath;
            }
            else if (!string.IsNullOrEmpty(_props.LastSavePath))
            {
                folderDlg.SelectedPath = Directory.GetParent(_props.LastSavePath)?.ToString();
            }

            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                textBoxLastSavePath.Text = folderDlg.SelectedPath;
            }
        }

        private void externalReaderPathSelectButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDlg = new OpenFileDialog();

            // Starts the file dialog on the currently configured reader.
            if (!string.IsNullOrEmpty(_config.ExternalReaderPath))
            {
                openDlg.FileName = _config.ExternalReaderPath;
            }
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                textBoxExtReaderPath.Text = openDlg.FileName;
            }
        }

        private void OnUserSelect(object sender, EventArgs e)
        {
            var userRow = (DataRowView)usersBS.Current;
            // Current is null when the table has no rows, and the edit button then keeps its
            // previous state.
            if (userRow == null)
            {
                return;
            }
            // Editing is allowed for the user's own row, matched by exact case-sensitive name, or
            // for any row when the current user is an admin.
            editUserButton.Enabled = userRow["username"].ToString() == _DB.CurrentUser.Username ||
                    _DB.CurrentUser.Rights.HasFlag(UserRights.Admin);
        }

        private void addUserButton_Click(object sender, EventArgs e)
        {
            using var userEdit = new UserEditForm();
            if (userEdit.ShowDialog() == DialogResult.OK)
            {
                UserRights rights;
                // If the selected value does not parse, rights stays 0, the enum's default.
                Enum.TryParse(userEdit.cbUserRights.SelectedValue.ToString(), out rights);
                // Binding is suspended while the database call changes tbUsers and resumed
                // afterwards.
                usersBS.SuspendBinding();
                // Only the hash of the typed password is passed on, and the rights value is
                // narrowed to short.
                _DB.AddUser(_token, userEdit.userNameTextBox.Text,
                    Encryptor.GetHash(userEdit.passwordTextBox.Text), (short)rights);
                usersBS.ResumeBinding();
            }
        }

        private void editUserButton_Click(object sender, EventArgs e)
        {
            var userRow = (DataRowView)usersBS.Current;
            // The dialog opens with an empty password. Whatever is typed is hashed and sent; an
            // empty box sends the stored hash, so the password stays.
            using var userEdit = new UserEditForm(userRow["username"].ToString(), "", (UserRights)userRow["rights"]);
            if (userEdit.ShowDialog() == DialogResult.OK)
            {
                UserRights rights;
                Enum.TryParse(userEdit.cbUserRights.SelectedValue.ToString(), out rights);
                usersBS.SuspendBinding();
                // The id column must hold a boxed int for this unboxing cast to succeed.
                _DB.UpdateUser(_token, (int)userRow["id"], userEdit.userNameTextBox.Text,
                    userEdit.passwordTextBox.Text == "" ? userRow["passwordHash"].ToString() : Encryptor.GetHash(userEdit.passwordTextBox.Text), (short)rights);
                usersBS.ResumeBinding();
            }
        }

        private void delUserButton_Click(object sender, EventArgs e)
        {
            var userRow = (DataRowView)usersBS.Current;
            // Only a Yes answer deletes; the message names the user from the current row.
            if (MessageBox.Show($"Действительно удалить пользователя {userRow["username"]}?",
                "Удаление пользователя", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                usersBS.SuspendBinding();
                _DB.DeleteUser(_token, (int)userRow["id"]);
                usersBS.ResumeBinding();
            }
        }

        private void buttonSelectWinMergePath_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDlg = new OpenFileDialog();

            // Same pattern as the external reader: start at the configured path and copy the
            // chosen file into the bound text box.
            if (!string.IsNullOrEmpty(_config.WinMergePath))
            {
                openDlg.FileName = _config.WinMergePath;
            }
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                textBoxWinMergePath.Text = openDlg.FileName;
            }
        }
    }
}
