namespace NowhereLib;

partial class DatabaseInformationForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label nameLabel;
    public System.Windows.Forms.Label nameValueLabel;
    private System.Windows.Forms.Label driverLabel;
    public System.Windows.Forms.Label driverValueLabel;
    private System.Windows.Forms.Label placeLabel;
    public System.Windows.Forms.Label placeValueLabel;
    private System.Windows.Forms.Label booksCountLabel;
    public System.Windows.Forms.Label booksCountValueLabel;
    private System.Windows.Forms.Label authorsCountLabel;
    public System.Windows.Forms.Label authorsCountValueLabel;
    private System.Windows.Forms.Label dbSizeLabel;
    public System.Windows.Forms.Label dbSizeValueLabel;
    public System.Windows.Forms.Button closeButton;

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
        this.nameLabel = new System.Windows.Forms.Label();
        this.nameValueLabel = new System.Windows.Forms.Label();
        this.driverLabel = new System.Windows.Forms.Label();
        this.driverValueLabel = new System.Windows.Forms.Label();
        this.placeLabel = new System.Windows.Forms.Label();
        this.placeValueLabel = new System.Windows.Forms.Label();
        this.booksCountLabel = new System.Windows.Forms.Label();
        this.booksCountValueLabel = new System.Windows.Forms.Label();
        this.authorsCountLabel = new System.Windows.Forms.Label();
        this.authorsCountValueLabel = new System.Windows.Forms.Label();
        this.dbSizeLabel = new System.Windows.Forms.Label();
        this.dbSizeValueLabel = new System.Windows.Forms.Label();
        this.closeButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // nameLabel
        // 
        this.nameLabel.Location = new System.Drawing.Point(12, 12);
        this.nameLabel.Name = "nameLabel";
        this.nameLabel.Size = new System.Drawing.Size(110, 20);
        this.nameLabel.Text = "Подключение:";
        // 
        // nameValueLabel
        // 
        this.nameValueLabel.AutoEllipsis = true;
        this.nameValueLabel.Location = new System.Drawing.Point(125, 12);
        this.nameValueLabel.Name = "nameValueLabel";
        this.nameValueLabel.Size = new System.Drawing.Size(350, 20);
        // 
        // driverLabel
        // 
        this.driverLabel.Location = new System.Drawing.Point(12, 36);
        this.driverLabel.Name = "driverLabel";
        this.driverLabel.Size = new System.Drawing.Size(110, 20);
        this.driverLabel.Text = "Драйвер:";
        // 
        // driverValueLabel
        // 
        this.driverValueLabel.AutoEllipsis = true;
        this.driverValueLabel.Location = new System.Drawing.Point(125, 36);
        this.driverValueLabel.Name = "driverValueLabel";
        this.driverValueLabel.Size = new System.Drawing.Size(350, 20);
        // 
        // placeLabel
        // 
        this.placeLabel.Location = new System.Drawing.Point(12, 60);
        this.placeLabel.Name = "placeLabel";
        this.placeLabel.Size = new System.Drawing.Size(110, 20);
        this.placeLabel.Text = "Расположение:";
        // 
        // placeValueLabel
        // 
        this.placeValueLabel.AutoEllipsis = true;
        this.placeValueLabel.Location = new System.Drawing.Point(125, 60);
        this.placeValueLabel.Name = "placeValueLabel";
        this.placeValueLabel.Size = new System.Drawing.Size(350, 20);
        // 
        // booksCountLabel
        // 
        this.booksCountLabel.Location = new System.Drawing.Point(12, 84);
        this.booksCountLabel.Name = "booksCountLabel";
        this.booksCountLabel.Size = new System.Drawing.Size(110, 20);
        this.booksCountLabel.Text = "Книг:";
        // 
        // booksCountValueLabel
        // 
        this.booksCountValueLabel.AutoEllipsis = true;
        this.booksCountValueLabel.Location = new System.Drawing.Point(125, 84);
        this.booksCountValueLabel.Name = "booksCountValueLabel";
        this.booksCountValueLabel.Size = new System.Drawing.Size(350, 20);
        // 
        // authorsCountLabel
        // 
        this.authorsCountLabel.Location = new System.Drawing.Point(12, 108);
        this.authorsCountLabel.Name = "authorsCountLabel";
        this.authorsCountLabel.Size = new System.Drawing.Size(110, 20);
        this.authorsCountLabel.Text = "Авторов:";
        // 
        // authorsCountValueLabel
        // 
        this.authorsCountValueLabel.AutoEllipsis = true;
        this.authorsCountValueLabel.Location = new System.Drawing.Point(125, 108);
        this.authorsCountValueLabel.Name = "authorsCountValueLabel";
        this.authorsCountValueLabel.Size = new System.Drawing.Size(350, 20);
        // 
        // dbSizeLabel
        // 
        this.dbSizeLabel.Location = new System.Drawing.Point(12, 132);
        this.dbSizeLabel.Name = "dbSizeLabel";
        this.dbSizeLabel.Size = new System.Drawing.Size(110, 20);
        this.dbSizeLabel.Text = "Размер базы:";
        // 
        // dbSizeValueLabel
        // 
        this.dbSizeValueLabel.AutoEllipsis = true;
        this.dbSizeValueLabel.Location = new System.Drawing.Point(125, 132);
        this.dbSizeValueLabel.Name = "dbSizeValueLabel";
        this.dbSizeValueLabel.Size = new System.Drawing.Size(350, 20);
        // 
        // closeButton
        // 
        this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.closeButton.Location = new System.Drawing.Point(400, 164);
        this.closeButton.Name = "closeButton";
        this.closeButton.Size = new System.Drawing.Size(75, 23);
        this.closeButton.TabIndex = 0;
        this.closeButton.Text = "Закрыть";
        this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
        // 
        // DatabaseInformationForm
        // 
        this.AcceptButton = this.closeButton;
        this.CancelButton = this.closeButton;
        this.ClientSize = new System.Drawing.Size(487, 199);
        this.Controls.Add(this.nameLabel);
        this.Controls.Add(this.nameValueLabel);
        this.Controls.Add(this.driverLabel);
        this.Controls.Add(this.driverValueLabel);
        this.Controls.Add(this.placeLabel);
        this.Controls.Add(this.placeValueLabel);
        this.Controls.Add(this.booksCountLabel);
        this.Controls.Add(this.booksCountValueLabel);
        this.Controls.Add(this.authorsCountLabel);
        this.Controls.Add(this.authorsCountValueLabel);
        this.Controls.Add(this.dbSizeLabel);
        this.Controls.Add(this.dbSizeValueLabel);
        this.Controls.Add(this.closeButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "DatabaseInformationForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Информация о базе данных";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
