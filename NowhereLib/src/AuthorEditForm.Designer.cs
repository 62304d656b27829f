namespace NowhereLib;

partial class AuthorEditForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label firstNameLabel;
    public System.Windows.Forms.TextBox firstNameTextBox;
    private System.Windows.Forms.Label middleNameLabel;
    public System.Windows.Forms.TextBox middleNameTextBox;
    private System.Windows.Forms.Label lastNameLabel;
    public System.Windows.Forms.TextBox lastNameTextBox;
    private System.Windows.Forms.Label nickNameLabel;
    public System.Windows.Forms.TextBox nickNameTextBox;
    private System.Windows.Forms.Label emailLabel;
    public System.Windows.Forms.TextBox emailTextBox;
    private System.Windows.Forms.Label homePageLabel;
    public System.Windows.Forms.TextBox homePageTextBox;
    private System.Windows.Forms.Label uidLabel;
    public System.Windows.Forms.TextBox uidTextBox;
    private System.Windows.Forms.Label infoLabel;
    public System.Windows.Forms.TextBox infoTextBox;
    private System.Windows.Forms.Label bibliographyLabel;
    public System.Windows.Forms.TextBox bibliographyTextBox;
    private System.Windows.Forms.Label errorLabel;
    public System.Windows.Forms.Button OkButton;
    private System.Windows.Forms.Button cancelButton;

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
        this.firstNameLabel = new System.Windows.Forms.Label();
        this.firstNameTextBox = new System.Windows.Forms.TextBox();
        this.middleNameLabel = new System.Windows.Forms.Label();
        this.middleNameTextBox = new System.Windows.Forms.TextBox();
        this.lastNameLabel = new System.Windows.Forms.Label();
        this.lastNameTextBox = new System.Windows.Forms.TextBox();
        this.nickNameLabel = new System.Windows.Forms.Label();
        this.nickNameTextBox = new System.Windows.Forms.TextBox();
        this.emailLabel = new System.Windows.Forms.Label();
        this.emailTextBox = new System.Windows.Forms.TextBox();
        this.homePageLabel = new System.Windows.Forms.Label();
        this.homePageTextBox = new System.Windows.Forms.TextBox();
        this.uidLabel = new System.Windows.Forms.Label();
        this.uidTextBox = new System.Windows.Forms.TextBox();
        this.infoLabel = new System.Windows.Forms.Label();
        this.infoTextBox = new System.Windows.Forms.TextBox();
        this.bibliographyLabel = new System.Windows.Forms.Label();
        this.bibliographyTextBox = new System.Windows.Forms.TextBox();
        this.errorLabel = new System.Windows.Forms.Label();
        this.OkButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // firstNameLabel
        // 
        this.firstNameLabel.Location = new System.Drawing.Point(12, 15);
        this.firstNameLabel.Name = "firstNameLabel";
        this.firstNameLabel.Size = new System.Drawing.Size(130, 20);
        this.firstNameLabel.Text = "Имя:";
        // 
        // firstNameTextBox
        // 
        this.firstNameTextBox.Location = new System.Drawing.Point(145, 12);
        this.firstNameTextBox.Name = "firstNameTextBox";
        this.firstNameTextBox.Size = new System.Drawing.Size(330, 20);
        this.firstNameTextBox.TabIndex = 0;
        // 
        // middleNameLabel
        // 
        this.middleNameLabel.Location = new System.Drawing.Point(12, 42);
        this.middleNameLabel.Name = "middleNameLabel";
        this.middleNameLabel.Size = new System.Drawing.Size(130, 20);
        this.middleNameLabel.Text = "Отчество:";
        // 
        // middleNameTextBox
        // 
        this.middleNameTextBox.Location = new System.Drawing.Point(145, 39);
        this.middleNameTextBox.Name = "middleNameTextBox";
        this.middleNameTextBox.Size = new System.Drawing.Size(330, 20);
        this.middleNameTextBox.TabIndex = 1;
        // 
        // lastNameLabel
        // 
        this.lastNameLabel.Location = new System.Drawing.Point(12, 69);
        this.lastNameLabel.Name = "lastNameLabel";
        this.lastNameLabel.Size = new System.Drawing.Size(130, 20);
        this.lastNameLabel.Text = "Фамилия:";
        // 
        // lastNameTextBox
        // 
        this.lastNameTextBox.Location = new System.Drawing.Point(145, 66);
        this.lastNameTextBox.Name = "lastNameTextBox";
        this.lastNameTextBox.Size = new System.Drawing.Size(330, 20);
        this.lastNameTextBox.TabIndex = 2;
        // 
        // nickNameLabel
        // 
        this.nickNameLabel.Location = new System.Drawing.Point(12, 96);
        this.nickNameLabel.Name = "nickNameLabel";
        this.nickNameLabel.Size = new System.Drawing.Size(130, 20);
        this.nickNameLabel.Text = "Псевдоним:";
        // 
        // nickNameTextBox
        // 
        this.nickNameTextBox.Location = new System.Drawing.Point(145, 93);
        this.nickNameTextBox.Name = "nickNameTextBox";
        this.nickNameTextBox.Size = new System.Drawing.Size(330, 20);
        this.nickNameTextBox.TabIndex = 3;
        // 
        // emailLabel
        // 
        this.emailLabel.Location = new System.Drawing.Point(12, 123);
        this.emailLabel.Name = "emailLabel";
        this.emailLabel.Size = new System.Drawing.Size(130, 20);
        this.emailLabel.Text = "E-mail:";
        // 
        // emailTextBox
        // 
        this.emailTextBox.Location = new System.Drawing.Point(145, 120);
        this.emailTextBox.Name = "emailTextBox";
        this.emailTextBox.Size = new System.Drawing.Size(330, 20);
        this.emailTextBox.TabIndex = 4;
        // 
        // homePageLabel
        // 
        this.homePageLabel.Location = new System.Drawing.Point(12, 150);
        this.homePageLabel.Name = "homePageLabel";
        this.homePageLabel.Size = new System.Drawing.Size(130, 20);
        this.homePageLabel.Text = "Домашняя страница:";
        // 
        // homePageTextBox
        // 
        this.homePageTextBox.Location = new System.Drawing.Point(145, 147);
        this.homePageTextBox.Name = "homePageTextBox";
        this.homePageTextBox.Size = new System.Drawing.Size(330, 20);
        this.homePageTextBox.TabIndex = 5;
        // 
        // uidLabel
        // 
        this.uidLabel.Location = new System.Drawing.Point(12, 177);
        this.uidLabel.Name = "uidLabel";
        this.uidLabel.Size = new System.Drawing.Size(130, 20);
        this.uidLabel.Text = "UID:";
        // 
        // uidTextBox
        // 
        this.uidTextBox.Location = new System.Drawing.Point(145, 174);
        this.uidTextBox.Name = "uidTextBox";
        this.uidTextBox.Size = new System.Drawing.Size(330, 20);
        this.uidTextBox.TabIndex = 6;
        // 
        // infoLabel
        // 
        this.infoLabel.Location = new System.Drawing.Point(12, 204);
        this.infoLabel.Name = "infoLabel";
        this.infoLabel.Size = new System.Drawing.Size(130, 20);
        this.infoLabel.Text = "Об авторе:";
        // 
        // infoTextBox
        // 
        this.infoTextBox.AcceptsReturn = true;
        this.infoTextBox.Location = new System.Drawing.Point(145, 201);
        this.infoTextBox.Multiline = true;
        this.infoTextBox.Name = "infoTextBox";
        this.infoTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.infoTextBox.Size = new System.Drawing.Size(330, 80);
        this.infoTextBox.TabIndex = 7;
        // 
        // bibliographyLabel
        // 
        this.bibliographyLabel.Location = new System.Drawing.Point(12, 291);
        this.bibliographyLabel.Name = "bibliographyLabel";
        this.bibliographyLabel.Size = new System.Drawing.Size(130, 20);
        this.bibliographyLabel.Text = "Библиография:";
        // 
        // bibliographyTextBox
        // 
        this.bibliographyTextBox.AcceptsReturn = true;
        this.bibliographyTextBox.Location = new System.Drawing.Point(145, 288);
        this.bibliographyTextBox.Multiline = true;
        this.bibliographyTextBox.Name = "bibliographyTextBox";
        this.bibliographyTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.bibliographyTextBox.Size = new System.Drawing.Size(330, 80);
        this.bibliographyTextBox.TabIndex = 8;
        // 
        // errorLabel
        // 
        this.errorLabel.ForeColor = System.Drawing.Color.Red;
        this.errorLabel.Location = new System.Drawing.Point(12, 375);
        this.errorLabel.Name = "errorLabel";
        this.errorLabel.Size = new System.Drawing.Size(463, 20);
        // 
        // OkButton
        // 
        this.OkButton.Location = new System.Drawing.Point(319, 401);
        this.OkButton.Name = "OkButton";
        this.OkButton.Size = new System.Drawing.Size(75, 23);
        this.OkButton.TabIndex = 9;
        this.OkButton.Text = "OK";
        this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(400, 401);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 10;
        this.cancelButton.Text = "Отмена";
        // 
        // AuthorEditForm
        // 
        this.AcceptButton = this.OkButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(487, 436);
        this.Controls.Add(this.firstNameLabel);
        this.Controls.Add(this.firstNameTextBox);
        this.Controls.Add(this.middleNameLabel);
        this.Controls.Add(this.middleNameTextBox);
        this.Controls.Add(this.lastNameLabel);
        this.Controls.Add(this.lastNameTextBox);
        this.Controls.Add(this.nickNameLabel);
        this.Controls.Add(this.nickNameTextBox);
        this.Controls.Add(this.emailLabel);
        this.Controls.Add(this.emailTextBox);
        this.Controls.Add(this.homePageLabel);
        this.Controls.Add(this.homePageTextBox);
        this.Controls.Add(this.uidLabel);
        this.Controls.Add(this.uidTextBox);
        this.Controls.Add(this.infoLabel);
        this.Controls.Add(this.infoTextBox);
        this.Controls.Add(this.bibliographyLabel);
        this.Controls.Add(this.bibliographyTextBox);
        this.Controls.Add(this.errorLabel);
        this.Controls.Add(this.OkButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AuthorEditForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Автор";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
