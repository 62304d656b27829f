namespace NowhereLib;

partial class BookEditForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label titleLabel;
    public System.Windows.Forms.TextBox titleTextBox;
    private System.Windows.Forms.Label keywordsLabel;
    public System.Windows.Forms.TextBox keywordsTextBox;
    private System.Windows.Forms.Label dateLabel;
    public System.Windows.Forms.TextBox dateTextBox;
    private System.Windows.Forms.Label dateValueLabel;
    public System.Windows.Forms.TextBox dateValueTextBox;
    private System.Windows.Forms.Label langLabel;
    public System.Windows.Forms.ComboBox langComboBox;
    private System.Windows.Forms.Label srcLangLabel;
    public System.Windows.Forms.ComboBox srcLangComboBox;
    private System.Windows.Forms.Label annotationLabel;
    public System.Windows.Forms.TextBox annotationTextBox;
    private System.Windows.Forms.GroupBox authorsGroupBox;
    private System.Windows.Forms.GroupBox genresGroupBox;
    private System.Windows.Forms.GroupBox sequencesGroupBox;
    public System.Windows.Forms.ListBox authorsListBox;
    public System.Windows.Forms.ComboBox authorsComboBox;
    private System.Windows.Forms.Button addAuthorButton;
    private System.Windows.Forms.Button removeAuthorButton;
    private System.Windows.Forms.Button newAuthorButton;
    public System.Windows.Forms.ListBox genresListBox;
    public System.Windows.Forms.ComboBox genresComboBox;
    private System.Windows.Forms.Button addGenreButton;
    private System.Windows.Forms.Button removeGenreButton;
    public System.Windows.Forms.ListBox sequencesListBox;
    public System.Windows.Forms.ComboBox sequencesComboBox;
    private System.Windows.Forms.Label sequenceNumberLabel;
    public System.Windows.Forms.TextBox sequenceNumberTextBox;
    private System.Windows.Forms.Button addSequenceButton;
    private System.Windows.Forms.Button removeSequenceButton;
    private System.Windows.Forms.Label errorLabel;
    public System.Windows.Forms.Button okButton;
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
        this.titleLabel = new System.Windows.Forms.Label();
        this.titleTextBox = new System.Windows.Forms.TextBox();
        this.keywordsLabel = new System.Windows.Forms.Label();
        this.keywordsTextBox = new System.Windows.Forms.TextBox();
        this.dateLabel = new System.Windows.Forms.Label();
        this.dateTextBox = new System.Windows.Forms.TextBox();
        this.dateValueLabel = new System.Windows.Forms.Label();
        this.dateValueTextBox = new System.Windows.Forms.TextBox();
        this.langLabel = new System.Windows.Forms.Label();
        this.langComboBox = new System.Windows.Forms.ComboBox();
        this.srcLangLabel = new System.Windows.Forms.Label();
        this.srcLangComboBox = new System.Windows.Forms.ComboBox();
        this.annotationLabel = new System.Windows.Forms.Label();
        this.annotationTextBox = new System.Windows.Forms.TextBox();
        this.authorsGroupBox = new System.Windows.Forms.GroupBox();
        this.genresGroupBox = new System.Windows.Forms.GroupBox();
        this.sequencesGroupBox = new System.Windows.Forms.GroupBox();
        this.authorsListBox = new System.Windows.Forms.ListBox();
        this.authorsComboBox = new System.Windows.Forms.ComboBox();
        this.addAuthorButton = new System.Windows.Forms.Button();
        this.removeAuthorButton = new System.Windows.Forms.Button();
        this.newAuthorButton = new System.Windows.Forms.Button();
        this.genresListBox = new System.Windows.Forms.ListBox();
        this.genresComboBox = new System.Windows.Forms.ComboBox();
        this.addGenreButton = new System.Windows.Forms.Button();
        this.removeGenreButton = new System.Windows.Forms.Button();
        this.sequencesListBox = new System.Windows.Forms.ListBox();
        this.sequencesComboBox = new System.Windows.Forms.ComboBox();
        this.sequenceNumberLabel = new System.Windows.Forms.Label();
        this.sequenceNumberTextBox = new System.Windows.Forms.TextBox();
        this.addSequenceButton = new System.Windows.Forms.Button();
        this.removeSequenceButton = new System.Windows.Forms.Button();
        this.errorLabel = new System.Windows.Forms.Label();
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.authorsGroupBox.SuspendLayout();
        this.genresGroupBox.SuspendLayout();
        this.sequencesGroupBox.SuspendLayout();
        this.SuspendLayout();
        this.authorsGroupBox.Controls.Add(this.authorsListBox);
        this.authorsGroupBox.Controls.Add(this.authorsComboBox);
        this.authorsGroupBox.Controls.Add(this.addAuthorButton);
        this.authorsGroupBox.Controls.Add(this.removeAuthorButton);
        this.authorsGroupBox.Controls.Add(this.newAuthorButton);
        this.genresGroupBox.Controls.Add(this.genresListBox);
        this.genresGroupBox.Controls.Add(this.genresComboBox);
        this.genresGroupBox.Controls.Add(this.addGenreButton);
        this.genresGroupBox.Controls.Add(this.removeGenreButton);
        this.sequencesGroupBox.Controls.Add(this.sequencesListBox);
        this.sequencesGroupBox.Controls.Add(this.sequencesComboBox);
        this.sequencesGroupBox.Controls.Add(this.sequenceNumberLabel);
        this.sequencesGroupBox.Controls.Add(this.sequenceNumberTextBox);
        this.sequencesGroupBox.Controls.Add(this.addSequenceButton);
        this.sequencesGroupBox.Controls.Add(this.removeSequenceButton);
        // 
        // titleLabel
        // 
        this.titleLabel.Location = new System.Drawing.Point(12, 15);
        this.titleLabel.Name = "titleLabel";
        this.titleLabel.Size = new System.Drawing.Size(105, 20);
        this.titleLabel.Text = "Название:";
        // 
        // titleTextBox
        // 
        this.titleTextBox.Location = new System.Drawing.Point(120, 12);
        this.titleTextBox.Name = "titleTextBox";
        this.titleTextBox.Size = new System.Drawing.Size(648, 20);
        this.titleTextBox.TabIndex = 0;
        // 
        // keywordsLabel
        // 
        this.keywordsLabel.Location = new System.Drawing.Point(12, 42);
        this.keywordsLabel.Name = "keywordsLabel";
        this.keywordsLabel.Size = new System.Drawing.Size(105, 20);
        this.keywordsLabel.Text = "Ключевые слова:";
        // 
        // keywordsTextBox
        // 
        this.keywordsTextBox.Location = new System.Drawing.Point(120, 39);
        this.keywordsTextBox.Name = "keywordsTextBox";
        this.keywordsTextBox.Size = new System.Drawing.Size(648, 20);
        this.keywordsTextBox.TabIndex = 1;
        // 
        // dateLabel
        // 
        this.dateLabel.Location = new System.Drawing.Point(12, 69);
        this.dateLabel.Name = "dateLabel";
        this.dateLabel.Size = new System.Drawing.Size(105, 20);
        this.dateLabel.Text = "Дата:";
        // 
        // dateTextBox
        // 
        this.dateTextBox.Location = new System.Drawing.Point(120, 66);
        this.dateTextBox.Name = "dateTextBox";
        this.dateTextBox.Size = new System.Drawing.Size(110, 20);
        this.dateTextBox.TabIndex = 2;
        // 
        // dateValueLabel
        // 
        this.dateValueLabel.Location = new System.Drawing.Point(240, 69);
        this.dateValueLabel.Name = "dateValueLabel";
        this.dateValueLabel.Size = new System.Drawing.Size(70, 20);
        this.dateValueLabel.Text = "значение:";
        // 
        // dateValueTextBox
        // 
        this.dateValueTextBox.Location = new System.Drawing.Point(310, 66);
        this.dateValueTextBox.Name = "dateValueTextBox";
        this.dateValueTextBox.Size = new System.Drawing.Size(85, 20);
        this.dateValueTextBox.TabIndex = 3;
        // 
        // langLabel
        // 
        this.langLabel.Location = new System.Drawing.Point(410, 69);
        this.langLabel.Name = "langLabel";
        this.langLabel.Size = new System.Drawing.Size(45, 20);
        this.langLabel.Text = "Язык:";
        // 
        // langComboBox
        // 
        this.langComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
        this.langComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
        this.langComboBox.Location = new System.Drawing.Point(455, 66);
        this.langComboBox.Name = "langComboBox";
        this.langComboBox.Size = new System.Drawing.Size(60, 21);
        this.langComboBox.TabIndex = 4;
        // 
        // srcLangLabel
        // 
        this.srcLangLabel.Location = new System.Drawing.Point(530, 69);
        this.srcLangLabel.Name = "srcLangLabel";
        this.srcLangLabel.Size = new System.Drawing.Size(110, 20);
        this.srcLangLabel.Text = "Язык оригинала:";
        // 
        // srcLangComboBox
        // 
        this.srcLangComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
        this.srcLangComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
        this.srcLangComboBox.Location = new System.Drawing.Point(640, 66);
        this.srcLangComboBox.Name = "srcLangComboBox";
        this.srcLangComboBox.Size = new System.Drawing.Size(60, 21);
        this.srcLangComboBox.TabIndex = 5;
        // 
        // annotationLabel
        // 
        this.annotationLabel.Location = new System.Drawing.Point(12, 96);
        this.annotationLabel.Name = "annotationLabel";
        this.annotationLabel.Size = new System.Drawing.Size(105, 20);
        this.annotationLabel.Text = "Аннотация:";
        // 
        // annotationTextBox
        // 
        this.annotationTextBox.AcceptsReturn = true;
        this.annotationTextBox.Multiline = true;
        this.annotationTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.annotationTextBox.Location = new System.Drawing.Point(120, 93);
        this.annotationTextBox.Name = "annotationTextBox";
        this.annotationTextBox.Size = new System.Drawing.Size(648, 110);
        this.annotationTextBox.TabIndex = 6;
        // 
        // authorsGroupBox
        // 
        this.authorsGroupBox.Location = new System.Drawing.Point(12, 212);
        this.authorsGroupBox.Name = "authorsGroupBox";
        this.authorsGroupBox.Size = new System.Drawing.Size(248, 290);
        this.authorsGroupBox.TabIndex = 7;
        this.authorsGroupBox.Text = "Авторы";
        // 
        // genresGroupBox
        // 
        this.genresGroupBox.Location = new System.Drawing.Point(266, 212);
        this.genresGroupBox.Name = "genresGroupBox";
        this.genresGroupBox.Size = new System.Drawing.Size(248, 290);
        this.genresGroupBox.TabIndex = 8;
        this.genresGroupBox.Text = "Жанры";
        // 
        // sequencesGroupBox
        // 
        this.sequencesGroupBox.Location = new System.Drawing.Point(520, 212);
        this.sequencesGroupBox.Name = "sequencesGroupBox";
        this.sequencesGroupBox.Size = new System.Drawing.Size(248, 290);
        this.sequencesGroupBox.TabIndex = 9;
        this.sequencesGroupBox.Text = "Серии";
        // 
        // authorsListBox
        // 
        this.authorsListBox.Location = new System.Drawing.Point(8, 20);
        this.authorsListBox.Name = "authorsListBox";
        this.authorsListBox.Size = new System.Drawing.Size(232, 199);
        this.authorsListBox.TabIndex = 10;
        // 
        // authorsComboBox
        // 
        this.authorsComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
        this.authorsComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
        this.authorsComboBox.Location = new System.Drawing.Point(8, 226);
        this.authorsComboBox.Name = "authorsComboBox";
        this.authorsComboBox.Size = new System.Drawing.Size(232, 21);
        this.authorsComboBox.TabIndex = 11;
        // 
        // addAuthorButton
        // 
        this.addAuthorButton.Location = new System.Drawing.Point(8, 255);
        this.addAuthorButton.Name = "addAuthorButton";
        this.addAuthorButton.Size = new System.Drawing.Size(75, 23);
        this.addAuthorButton.TabIndex = 12;
        this.addAuthorButton.Text = "Добавить";
        this.addAuthorButton.Click += new System.EventHandler(this.addAuthorButton_Click);
        // 
        // removeAuthorButton
        // 
        this.removeAuthorButton.Location = new System.Drawing.Point(87, 255);
        this.removeAuthorButton.Name = "removeAuthorButton";
        this.removeAuthorButton.Size = new System.Drawing.Size(75, 23);
        this.removeAuthorButton.TabIndex = 13;
        this.removeAuthorButton.Text = "Удалить";
        this.removeAuthorButton.Click += new System.EventHandler(this.removeAuthorButton_Click);
        // 
        // newAuthorButton
        // 
        this.newAuthorButton.Location = new System.Drawing.Point(166, 255);
        this.newAuthorButton.Name = "newAuthorButton";
        this.newAuthorButton.Size = new System.Drawing.Size(75, 23);
        this.newAuthorButton.TabIndex = 14;
        this.newAuthorButton.Text = "Новый...";
        this.newAuthorButton.Click += new System.EventHandler(this.newAuthorButton_Click);
        // 
        // genresListBox
        // 
        this.genresListBox.Location = new System.Drawing.Point(8, 20);
        this.genresListBox.Name = "genresListBox";
        this.genresListBox.Size = new System.Drawing.Size(232, 199);
        this.genresListBox.TabIndex = 15;
        // 
        // genresComboBox
        // 
        this.genresComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
        this.genresComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
        this.genresComboBox.Location = new System.Drawing.Point(8, 226);
        this.genresComboBox.Name = "genresComboBox";
        this.genresComboBox.Size = new System.Drawing.Size(232, 21);
        this.genresComboBox.TabIndex = 16;
        // 
        // addGenreButton
        // 
        this.addGenreButton.Location = new System.Drawing.Point(8, 255);
        this.addGenreButton.Name = "addGenreButton";
        this.addGenreButton.Size = new System.Drawing.Size(75, 23);
        this.addGenreButton.TabIndex = 17;
        this.addGenreButton.Text = "Добавить";
        this.addGenreButton.Click += new System.EventHandler(this.addGenreButton_Click);
        // 
        // removeGenreButton
        // 
        this.removeGenreButton.Location = new System.Drawing.Point(87, 255);
        this.removeGenreButton.Name = "removeGenreButton";
        this.removeGenreButton.Size = new System.Drawing.Size(75, 23);
        this.removeGenreButton.TabIndex = 18;
        this.removeGenreButton.Text = "Удалить";
        this.removeGenreButton.Click += new System.EventHandler(this.removeGenreButton_Click);
        // 
        // sequencesListBox
        // 
        this.sequencesListBox.Location = new System.Drawing.Point(8, 20);
        this.sequencesListBox.Name = "sequencesListBox";
        this.sequencesListBox.Size = new System.Drawing.Size(232, 199);
        this.sequencesListBox.TabIndex = 19;
        // 
        // sequencesComboBox
        // 
        this.sequencesComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
        this.sequencesComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
        this.sequencesComboBox.Location = new System.Drawing.Point(8, 226);
        this.sequencesComboBox.Name = "sequencesComboBox";
        this.sequencesComboBox.Size = new System.Drawing.Size(165, 21);
        this.sequencesComboBox.TabIndex = 20;
        // 
        // sequenceNumberLabel
        // 
        this.sequenceNumberLabel.Location = new System.Drawing.Point(177, 229);
        this.sequenceNumberLabel.Name = "sequenceNumberLabel";
        this.sequenceNumberLabel.Size = new System.Drawing.Size(18, 20);
        this.sequenceNumberLabel.Text = "№";
        // 
        // sequenceNumberTextBox
        // 
        this.sequenceNumberTextBox.Location = new System.Drawing.Point(196, 226);
        this.sequenceNumberTextBox.Name = "sequenceNumberTextBox";
        this.sequenceNumberTextBox.Size = new System.Drawing.Size(44, 20);
        this.sequenceNumberTextBox.TabIndex = 21;
        // 
        // addSequenceButton
        // 
        this.addSequenceButton.Location = new System.Drawing.Point(8, 255);
        this.addSequenceButton.Name = "addSequenceButton";
        this.addSequenceButton.Size = new System.Drawing.Size(75, 23);
        this.addSequenceButton.TabIndex = 22;
        this.addSequenceButton.Text = "Добавить";
        this.addSequenceButton.Click += new System.EventHandler(this.addSequenceButton_Click);
        // 
        // removeSequenceButton
        // 
        this.removeSequenceButton.Location = new System.Drawing.Point(87, 255);
        this.removeSequenceButton.Name = "removeSequenceButton";
        this.removeSequenceButton.Size = new System.Drawing.Size(75, 23);
        this.removeSequenceButton.TabIndex = 23;
        this.removeSequenceButton.Text = "Удалить";
        this.removeSequenceButton.Click += new System.EventHandler(this.removeSequenceButton_Click);
        // 
        // errorLabel
        // 
        this.errorLabel.ForeColor = System.Drawing.Color.Red;
        this.errorLabel.Location = new System.Drawing.Point(12, 516);
        this.errorLabel.Name = "errorLabel";
        this.errorLabel.Size = new System.Drawing.Size(580, 20);
        // 
        // okButton
        // 
        this.okButton.Location = new System.Drawing.Point(612, 512);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 24;
        this.okButton.Text = "OK";
        this.okButton.Click += new System.EventHandler(this.okButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(693, 512);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 25;
        this.cancelButton.Text = "Отмена";
        // 
        // BookEditForm
        // 
        this.AcceptButton = this.okButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(780, 547);
        this.Controls.Add(this.titleLabel);
        this.Controls.Add(this.titleTextBox);
        this.Controls.Add(this.keywordsLabel);
        this.Controls.Add(this.keywordsTextBox);
        this.Controls.Add(this.dateLabel);
        this.Controls.Add(this.dateTextBox);
        this.Controls.Add(this.dateValueLabel);
        this.Controls.Add(this.dateValueTextBox);
        this.Controls.Add(this.langLabel);
        this.Controls.Add(this.langComboBox);
        this.Controls.Add(this.srcLangLabel);
        this.Controls.Add(this.srcLangComboBox);
        this.Controls.Add(this.annotationLabel);
        this.Controls.Add(this.annotationTextBox);
        this.Controls.Add(this.authorsGroupBox);
        this.Controls.Add(this.genresGroupBox);
        this.Controls.Add(this.sequencesGroupBox);
        this.Controls.Add(this.errorLabel);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "BookEditForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Редактирование книги";
        this.authorsGroupBox.ResumeLayout(false);
        this.authorsGroupBox.PerformLayout();
        this.genresGroupBox.ResumeLayout(false);
        this.genresGroupBox.PerformLayout();
        this.sequencesGroupBox.ResumeLayout(false);
        this.sequencesGroupBox.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
