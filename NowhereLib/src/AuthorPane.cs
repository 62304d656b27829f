using System.IO;
using System.Windows.Forms;
using FB2Lib.HeaderItems;

namespace NowhereLib;

/// <summary>
/// Shows the author picked in the author grid: names, contacts, uid, info, bibliography and photo.
/// </summary>
public partial class AuthorPane : UserControl
{
    public AuthorPane()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A nickname-only author has no first or last name, so each part is shown only when present.
    /// </summary>
    public void UpdateAuthorPane(AuthorType author)
    {
        nameLabel.Text = string.Join(" ", new[] { author.LastName?.Text, author.FirstName?.Text, author.MiddleName?.Text }.Where(s => !string.IsNullOrEmpty(s)));
        nickNameLabel.Text = author.NickName?.Text ?? "";
        emailLabel.Text = author.EMail?.Text ?? "";
        homePageLabel.Text = author.HomePage?.Text ?? "";
        uidLabel.Text = author.UID?.Text ?? "";
        infoTextBox.Text = author.Info?.Text ?? "";
        bibliographyTextBox.Text = author.Bibliographia?.Text ?? "";
        photoPictureBox.Image = null;
        if (author.Photo?.BinaryData != null)
        {
            try
            {
                photoPictureBox.Image = System.Drawing.Image.FromStream(new MemoryStream(author.Photo.BinaryData));
            }
            catch (System.ArgumentException)
            {
                // Data that is no image leaves the photo empty.
            }
        }
    }
}
