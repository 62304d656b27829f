using System;
using System.Windows.Forms;
using FB2Lib.Elements;
using FB2Lib.HeaderItems;

namespace NowhereLib;

/// <summary>
/// Edits the names and the database-only details of an author. OK writes them into the author
/// object it was given (the caller then stores it); Cancel leaves that object untouched. Id and
/// Photo are never changed.
/// </summary>
public partial class AuthorEditForm : Form
{
    private readonly AuthorType _author;

    public AuthorEditForm(AuthorType author)
    {
        _author = author;
        InitializeComponent();
        firstNameTextBox.Text = author.FirstName?.Text;
        middleNameTextBox.Text = author.MiddleName?.Text;
        lastNameTextBox.Text = author.LastName?.Text;
        nickNameTextBox.Text = author.NickName?.Text;
        emailTextBox.Text = author.EMail?.Text;
        homePageTextBox.Text = author.HomePage?.Text;
        uidTextBox.Text = author.UID?.Text;
        infoTextBox.Text = author.Info?.Text;
        bibliographyTextBox.Text = author.Bibliographia?.Text;
        if (!string.IsNullOrEmpty(author.FullName))
        {
            Text = "Автор: " + author.FullName;
        }
    }

    /// <summary>
    /// An empty (or blank) box gives a null field; other text is stored trimmed.
    /// </summary>
    private static TextFieldType Field(TextBox textBox)
    {
        return string.IsNullOrWhiteSpace(textBox.Text) ? null : new TextFieldType(textBox.Text.Trim());
    }

    /// <summary>
    /// An author needs at least a first name, a last name or a nickname.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(firstNameTextBox.Text) && string.IsNullOrWhiteSpace(lastNameTextBox.Text) &&
            string.IsNullOrWhiteSpace(nickNameTextBox.Text))
        {
            errorLabel.Text = "Укажите имя, фамилию или псевдоним!";
            return;
        }
        _author.FirstName = Field(firstNameTextBox);
        _author.MiddleName = Field(middleNameTextBox);
        _author.LastName = Field(lastNameTextBox);
        _author.NickName = Field(nickNameTextBox);
        _author.EMail = Field(emailTextBox);
        _author.HomePage = Field(homePageTextBox);
        _author.UID = Field(uidTextBox);
        _author.Info = Field(infoTextBox);
        _author.Bibliographia = Field(bibliographyTextBox);
        DialogResult = DialogResult.OK;
        Close();
    }
}
