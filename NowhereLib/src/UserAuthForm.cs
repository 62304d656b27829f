using System;
using System.Windows.Forms;
using FB2LibDB.Encryption;

namespace NowhereLib;

/// <summary>
/// Asks for a user name and password and opens a session on the database it is given.
/// </summary>
public partial class UserAuthForm : Form
{
    private readonly FB2LibDB.FB2LibDB _DB;

    /// <summary>
    /// The session opened by OK; null until the user name and password are accepted.
    /// </summary>
    public Guid? token;

    public UserAuthForm(FB2LibDB.FB2LibDB db)
    {
        _DB = db;
        InitializeComponent();
    }

    /// <summary>
    /// A wrong pair is reported in the form, which stays open. When asked to, the user name and
    /// the password hash are remembered on the connection, as ConnectToDB reads them.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
        string passwordHash = Encryptor.GetHash(passwordTextBox.Text);
        token = _DB.GetUserSession(userNameTextBox.Text, passwordHash);
        if (!token.HasValue)
        {
            errorLabel.Text = "Неверное имя пользователя или пароль!";
            return;
        }
        if (rememberCheckBox.Checked)
        {
            _DB.CurrentConnection.SavedUsername = userNameTextBox.Text;
            _DB.CurrentConnection.SavedPassword = passwordHash;
        }
        DialogResult = DialogResult.OK;
        Close();
    }
}
