/*
 * Shows one FB2 book's header: UpdateBookPane fills the title, author and genre links, annotation
 * and first cover, and keeps the description it was given. The cover buttons then move
 * CurrentCoverIndex through that kept description's cover list, and each step decodes the image
 * through FillPictureBox. Clicking an author or genre link raises an event carrying the value
 * stored in that link, so the hosting form decides what follows. UpdateBookPane sets the cover
 * buttons' visibility and the description they read, so it must run before they are used.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FB2Lib.HeaderItems;
using FB2Lib.Elements;
using System.IO;

namespace NowhereLib;
public partial class BookPane : UserControl
{
    public BookPane()
    {
        InitializeComponent();
    }

    public delegate void AuthorsLabelClickHandler(object sender, AuthorsLabelClickEventArgs e);

    public event AuthorsLabelClickHandler AuthorsLabelClickEvent;

    public delegate void GenresLabelClickHandler(object sender, GenresLabelClickEventArgs e);

    public event GenresLabelClickHandler GenresLabelClickEvent;

    /// <summary>
    /// Index into the shown book's cover list; reset to 0 by UpdateBookPane and moved by one on
    /// each cover button click.
    /// </summary>
    public int CurrentCoverIndex;

    /// <summary>
    /// Description last passed to UpdateBookPane, read again by the cover buttons; null after a
    /// clearing call.
    /// </summary>
    public FB2Lib.FB2File _description;

    /// <summary>
    /// Refills every part of the pane from description. Null clears the text, annotation and
    /// picture, and hides the cover buttons.
    /// </summary>
    public void UpdateBookPane(FB2Lib.FB2File description)
    {
        _description = description;

        // Layout is held while the labels change and is done once by ResumeLayout(true) at the
        // end.
        this.SuspendLayout();

        if (_description != null)
        {
            titleLabel.Text = _description.TitleInfo.BookTitle.ToString();

            int linkstart = 0;
            authorsLabel.Text = "";
            authorsLabel.Links.Clear();

            // With more than 30 authors, indices 0 to 30 are shown, which is 31 names. With 3
            // authors the last index is 2. With none it is -1, so the loop does not run and the
            // label stays empty.
            int lastAuthorIndex = _description.TitleInfo.BookAuthors.Count > 30 ? 30 : _description.TitleInfo.BookAuthors.Count - 1;
            for (int i = 0; i <= lastAuthorIndex; i++)
            {
                string authorline = _description.TitleInfo.BookAuthors[i].LastNameWithInitials;
                if (i == lastAuthorIndex)
                {
                    authorsLabel.Text += authorline;
                }
                else
                {
                    authorsLabel.Text += authorline + ", ";
                }
                // Each link covers the name only, not the separator, and carries the author Id.
                // The start then moves on by the name length plus 2 for ", ": a first name of 9
                // characters gives a link at 0 with length 9, and the next link starts at 11.
                authorsLabel.Links.Add(linkstart, authorline.Length, _description.TitleInfo.BookAuthors[i].Id);
                linkstart += authorline.Length + 2;
            }

            linkstart = 0;

            genresLabel.Text = "";
            genresLabel.Links.Clear();
            int lastGenreIndex = _description.TitleInfo.Genres.Count - 1;
            for (int i = 0; i <= lastGenreIndex; i++)
            {
                // The text shows the localized genre name when one exists, but the link always
                // carries the Genre code, which is what GenresLabelClickEvent reports.
                string genreline = String.IsNullOrEmpty(_description.TitleInfo.Genres[i].GenreLocalized)
                    ? _description.TitleInfo.Genres[i].Genre : _description.TitleInfo.Genres[i].GenreLocalized;
                if (i == lastGenreIndex)
                {
                    genresLabel.Text += genreline;
                }
                else
                {
                    genresLabel.Text += genreline + ", ";
                }
                LinkLabel.Link link = new LinkLabel.Link(linkstart, genreline.Length, _description.TitleInfo.Genres[i].Genre);
                genresLabel.Links.Add(link);
                linkstart += genreline.Length + 2;
            }

            // A new book starts at its first cover, so Previous is hidden and Next shows only when
            // there are at least two covers.
            CurrentCoverIndex = 0;

            previousCoverButton.Visible = false;
            if (_description.TitleInfo.Cover == null
                || _description.TitleInfo.Cover.coverimages.Count < 2)
            {
                nextCoverButton.Visible = false;
            }
            else
            {
                nextCoverButton.Visible = true;
            }


            // The lookup key is the cover href with every '#' removed. With no cover or no
            // matching image, the box is cleared to a white background.
            if (_description.TitleInfo.Cover != null &&
                    _description.Images.TryGetValue(_description.TitleInfo.Cover.coverimages[CurrentCoverIndex].HRef.Replace("#", ""), out BinaryItem cover_image))
            {
                FillPictureBox(cover_image);

            }
            else
            {
                coverPictureBox.Image = null;
                coverPictureBox.BackColor = System.Drawing.Color.White;
            }

            flowLayoutPanel1.HorizontalScroll.Visible = false;
            if (_description.TitleInfo.Annotation != null)
            {
                annotationLabel.Text = _description.TitleInfo.Annotation.ToXML().ToString();

                var annotationRtf = _description.TitleInfo.Annotation.ToRTF();
                // Setting Rtf throws on text the RichTextBox cannot parse. Then the box is
                // emptied rather than stopping the rest of the update.
                try
                {
                    richTextBoxAnnotation.Rtf = annotationRtf;
                }
                catch { richTextBoxAnnotation.Rtf = ""; }
            }
            else
            {
                richTextBoxAnnotation.Rtf = "";
                annotationLabel.Text = "";
            }

            richTextBoxAnnotation.Width = flowLayoutPanel1.Width - 20;
        }
        else
        {
            // Clears every text and link list and hides both cover buttons; CurrentCoverIndex and
            // the picture's background color keep their old values.
            authorsLabel.Text = "";
            authorsLabel.Links.Clear();
            genresLabel.Text = "";
            genresLabel.Links.Clear();
            titleLabel.Text = "";
            richTextBoxAnnotation.Rtf = "";
            annotationLabel.Text = "";
            coverPictureBox.Image = null;
            previousCoverButton.Visible = false;
            nextCoverButton.Visible = false;
        }

        this.ResumeLayout(true);
    }

    /// <summary>
    /// A LightCoral background marks an item whose content type is invalid. Any decoding failure is
    /// shown in a message box with the exception text, and the previous picture stays.
    /// </summary>
    private void FillPictureBox(BinaryItem coverImage)
    {
        try
        {
            using (MemoryStream ms = new MemoryStream(coverImage.BinaryData))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
            {
                // The picture box gets a copy that needs no open stream, and the image it showed
                // before is freed.
                System.Drawing.Image shown = coverPictureBox.Image;
                coverPictureBox.Image = new System.Drawing.Bitmap(image);
                shown?.Dispose();

                if (coverImage.ContentType == FB2Lib.Elements.ContentTypeEnum.invalid)
                {
                    coverPictureBox.BackColor = System.Drawing.Color.LightCoral;
                }
                else
                {
                    coverPictureBox.BackColor = System.Drawing.Color.White;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Невозможно показать картинку, потому что " + ex.Message);
        }
    }

    private void authorsLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // The link data holds the author Id set when the links were built, and it is read back as
        // an int.
        AuthorsLabelClickEvent(this, new AuthorsLabelClickEventArgs(){ AuthorId = (int)e.Link.LinkData });
    }

    private void genresLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        GenresLabelClickEvent?.Invoke(
            this,
            new GenresLabelClickEventArgs() { GenreId = (string)e.Link.LinkData });
    }

    private void previousCoverButton_Click(object sender, EventArgs e)
    {
        // When no image matches the href, the picture is left unchanged. Previous stays visible
        // while the index is above 0. Next is always shown, because there is now a later cover.
        CurrentCoverIndex--;
        if (_description.Images.TryGetValue(_description.TitleInfo.Cover.coverimages[CurrentCoverIndex].HRef.Replace("#", ""), out BinaryItem cover_image))
        {
            FillPictureBox(cover_image);

        }

        if (CurrentCoverIndex > 0)
        {
            previousCoverButton.Visible = true;
        }
        else
        {
            previousCoverButton.Visible = false;
        }
        nextCoverButton.Visible = true;
    }

    private void nextCoverButton_Click(object sender, EventArgs e)
    {
        // With 3 covers, a click from index 0 gives 1 and Next stays (1 < 2); the next click gives
        // 2 and Next hides. Previous is shown after either click.
        CurrentCoverIndex++;
        if (_description.Images.TryGetValue(_description.TitleInfo.Cover.coverimages[CurrentCoverIndex].HRef.Replace("#", ""), out BinaryItem cover_image))
        {
            FillPictureBox(cover_image);

        }

        if (CurrentCoverIndex < _description.TitleInfo.Cover.coverimages.Count - 1)
        {
            nextCoverButton.Visible = true;
        }
        else
        {
            nextCoverButton.Visible = false;
        }
        previousCoverButton.Visible = true;
    }
}

public class AuthorsLabelClickEventArgs : EventArgs
{
    public int AuthorId { get; set; }
}
