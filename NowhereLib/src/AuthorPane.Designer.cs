namespace NowhereLib;

partial class AuthorPane
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label nameCaption;
    private System.Windows.Forms.Label nameLabel;
    private System.Windows.Forms.Label nickNameCaption;
    private System.Windows.Forms.Label nickNameLabel;
    private System.Windows.Forms.Label emailCaption;
    private System.Windows.Forms.Label emailLabel;
    private System.Windows.Forms.Label homePageCaption;
    private System.Windows.Forms.Label homePageLabel;
    private System.Windows.Forms.Label uidCaption;
    private System.Windows.Forms.Label uidLabel;
    private System.Windows.Forms.Label infoCaption;
    private System.Windows.Forms.TextBox infoTextBox;
    private System.Windows.Forms.Label bibliographyCaption;
    private System.Windows.Forms.TextBox bibliographyTextBox;
    private System.Windows.Forms.PictureBox photoPictureBox;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.nameCaption = new System.Windows.Forms.Label();
        this.nameLabel = new System.Windows.Forms.Label();
        this.nickNameCaption = new System.Windows.Forms.Label();
        this.nickNameLabel = new System.Windows.Forms.Label();
        this.emailCaption = new System.Windows.Forms.Label();
        this.emailLabel = new System.Windows.Forms.Label();
        this.homePageCaption = new System.Windows.Forms.Label();
        this.homePageLabel = new System.Windows.Forms.Label();
        this.uidCaption = new System.Windows.Forms.Label();
        this.uidLabel = new System.Windows.Forms.Label();
        this.infoCaption = new System.Windows.Forms.Label();
        this.infoTextBox = new System.Windows.Forms.TextBox();
        this.bibliographyCaption = new System.Windows.Forms.Label();
        this.bibliographyTextBox = new System.Windows.Forms.TextBox();
        this.photoPictureBox = new System.Windows.Forms.PictureBox();
        this.SuspendLayout();
        // 
        // nameCaption
        // 
        this.nameCaption.Location = new System.Drawing.Point(10, 10);
        this.nameCaption.Name = "nameCaption";
        this.nameCaption.Size = new System.Drawing.Size(90, 20);
        this.nameCaption.Text = "Имя:";
        // 
        // nameLabel
        // 
        this.nameLabel.Location = new System.Drawing.Point(105, 10);
        this.nameLabel.Name = "nameLabel";
        this.nameLabel.Size = new System.Drawing.Size(300, 20);
        this.nameLabel.AutoEllipsis = true;
        // 
        // nickNameCaption
        // 
        this.nickNameCaption.Location = new System.Drawing.Point(10, 34);
        this.nickNameCaption.Name = "nickNameCaption";
        this.nickNameCaption.Size = new System.Drawing.Size(90, 20);
        this.nickNameCaption.Text = "Псевдоним:";
        // 
        // nickNameLabel
        // 
        this.nickNameLabel.Location = new System.Drawing.Point(105, 34);
        this.nickNameLabel.Name = "nickNameLabel";
        this.nickNameLabel.Size = new System.Drawing.Size(300, 20);
        this.nickNameLabel.AutoEllipsis = true;
        // 
        // emailCaption
        // 
        this.emailCaption.Location = new System.Drawing.Point(10, 58);
        this.emailCaption.Name = "emailCaption";
        this.emailCaption.Size = new System.Drawing.Size(90, 20);
        this.emailCaption.Text = "E-mail:";
        // 
        // emailLabel
        // 
        this.emailLabel.Location = new System.Drawing.Point(105, 58);
        this.emailLabel.Name = "emailLabel";
        this.emailLabel.Size = new System.Drawing.Size(300, 20);
        this.emailLabel.AutoEllipsis = true;
        // 
        // homePageCaption
        // 
        this.homePageCaption.Location = new System.Drawing.Point(10, 82);
        this.homePageCaption.Name = "homePageCaption";
        this.homePageCaption.Size = new System.Drawing.Size(90, 20);
        this.homePageCaption.Text = "Сайт:";
        // 
        // homePageLabel
        // 
        this.homePageLabel.Location = new System.Drawing.Point(105, 82);
        this.homePageLabel.Name = "homePageLabel";
        this.homePageLabel.Size = new System.Drawing.Size(300, 20);
        this.homePageLabel.AutoEllipsis = true;
        // 
        // uidCaption
        // 
        this.uidCaption.Location = new System.Drawing.Point(10, 106);
        this.uidCaption.Name = "uidCaption";
        this.uidCaption.Size = new System.Drawing.Size(90, 20);
        this.uidCaption.Text = "UID:";
        // 
        // uidLabel
        // 
        this.uidLabel.Location = new System.Drawing.Point(105, 106);
        this.uidLabel.Name = "uidLabel";
        this.uidLabel.Size = new System.Drawing.Size(300, 20);
        this.uidLabel.AutoEllipsis = true;
        // 
        // infoCaption
        // 
        this.infoCaption.Location = new System.Drawing.Point(10, 130);
        this.infoCaption.Name = "infoCaption";
        this.infoCaption.Size = new System.Drawing.Size(90, 20);
        this.infoCaption.Text = "Об авторе:";
        // 
        // infoTextBox
        // 
        this.infoTextBox.Location = new System.Drawing.Point(105, 130);
        this.infoTextBox.Name = "infoTextBox";
        this.infoTextBox.Size = new System.Drawing.Size(300, 70);
        this.infoTextBox.Multiline = true;
        this.infoTextBox.ReadOnly = true;
        this.infoTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        // 
        // bibliographyCaption
        // 
        this.bibliographyCaption.Location = new System.Drawing.Point(10, 208);
        this.bibliographyCaption.Name = "bibliographyCaption";
        this.bibliographyCaption.Size = new System.Drawing.Size(90, 20);
        this.bibliographyCaption.Text = "Библиография:";
        // 
        // bibliographyTextBox
        // 
        this.bibliographyTextBox.Location = new System.Drawing.Point(105, 208);
        this.bibliographyTextBox.Name = "bibliographyTextBox";
        this.bibliographyTextBox.Size = new System.Drawing.Size(300, 70);
        this.bibliographyTextBox.Multiline = true;
        this.bibliographyTextBox.ReadOnly = true;
        this.bibliographyTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        // 
        // photoPictureBox
        // 
        this.photoPictureBox.Location = new System.Drawing.Point(415, 10);
        this.photoPictureBox.Name = "photoPictureBox";
        this.photoPictureBox.Size = new System.Drawing.Size(150, 200);
        this.photoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        // 
        // AuthorPane
        // 
        this.Controls.Add(this.nameCaption);
        this.Controls.Add(this.nameLabel);
        this.Controls.Add(this.nickNameCaption);
        this.Controls.Add(this.nickNameLabel);
        this.Controls.Add(this.emailCaption);
        this.Controls.Add(this.emailLabel);
        this.Controls.Add(this.homePageCaption);
        this.Controls.Add(this.homePageLabel);
        this.Controls.Add(this.uidCaption);
        this.Controls.Add(this.uidLabel);
        this.Controls.Add(this.infoCaption);
        this.Controls.Add(this.infoTextBox);
        this.Controls.Add(this.bibliographyCaption);
        this.Controls.Add(this.bibliographyTextBox);
        this.Controls.Add(this.photoPictureBox);
        this.Name = "AuthorPane";
        this.Size = new System.Drawing.Size(580, 290);
        this.ResumeLayout(false);
    }
}
