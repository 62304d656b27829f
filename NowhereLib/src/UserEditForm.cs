using System;
using System.Windows.Forms;
using FB2LibDB;

namespace NowhereLib;

/// <summary>
/// Asks for a user's name, password and rights. SettingsForm reads the three controls after OK
/// and parses cbUserRights.SelectedValue.ToString() as a UserRights value.
/// </summary>
public partial class UserEditForm : Form
{
    /// <summary>
    /// One choice of cbUserRights: the rights it grants and its caption.
    /// </summary>
    private sealed class RightsItem
    {
        public UserRights Value { get; set; }
        public string Caption { get; set; }
    }

    /// <summary>
    /// A new user must be given a password; for an existing user an empty box keeps the stored one.
    /// </summary>
    private readonly bool newUser = true;

    private static readonly RightsItem[] rightsItems =
    {
        new RightsItem { Value = UserRights.Read, Caption = "Чтение" },
        new RightsItem { Value = UserRights.Read | UserRights.Write, Caption = "Чтение и запись" },
        new RightsItem { Value = UserRights.Read | UserRights.Write | UserRights.Admin, Caption = "Администратор" },
    };

    public UserEditForm()
    {
        InitializeComponent();
        cbUserRights.DisplayMember = "Caption";
        cbUserRights.ValueMember = "Value";
        cbUserRights.DataSource = rightsItems;
        cbUserRights.SelectedIndex = 0;
        Text = "Новый пользователь";
    }

    /// <summary>
    /// Rights that are not one of the three choices select the widest choice they reach, e.g.
    /// Write alone selects "Чтение и запись".
    /// </summary>
    public UserEditForm(string userName, string password, UserRights rights) : this()
    {
        userNameTextBox.Text = userName;
        passwordTextBox.Text = password;
        cbUserRights.SelectedIndex = rights.HasFlag(UserRights.Admin) ? 2 : rights.HasFlag(UserRights.Write) ? 1 : 0;
        Text = "Пользователь " + userName;
        newUser = false;
    }

    /// <summary>
    /// The user name must not be empty, nor a new user's password: SettingsForm stores the hash of
    /// whatever is typed, and only for an existing user does it keep the stored hash of an empty box.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(userNameTextBox.Text))
        {
            errorLabel.Text = "Введите имя пользователя!";
            return;
        }
        if (newUser && string.IsNullOrEmpty(passwordTextBox.Text))
        {
            errorLabel.Text = "Введите пароль!";
            return;
        }
        userNameTextBox.Text = userNameTextBox.Text.Trim();
        DialogResult = DialogResult.OK;
        Close();
    }
}
