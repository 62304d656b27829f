namespace NowhereLib;

partial class ConnectionsForm
{
    private System.ComponentModel.IContainer components = null;
    public System.Windows.Forms.ListBox connectionsListBox;
    private System.Windows.Forms.Label nameLabel;
    private System.Windows.Forms.TextBox nameTextBox;
    private System.Windows.Forms.Label driverLabel;
    private System.Windows.Forms.ComboBox driverComboBox;
    private System.Windows.Forms.Label filePathLabel;
    private System.Windows.Forms.TextBox filePathTextBox;
    private System.Windows.Forms.Button filePathButton;
    private System.Windows.Forms.Label hostLabel;
    private System.Windows.Forms.TextBox hostTextBox;
    private System.Windows.Forms.Label portLabel;
    private System.Windows.Forms.TextBox portTextBox;
    private System.Windows.Forms.Label databaseLabel;
    private System.Windows.Forms.TextBox databaseTextBox;
    private System.Windows.Forms.Label userLabel;
    private System.Windows.Forms.TextBox userTextBox;
    private System.Windows.Forms.Label passwordLabel;
    private System.Windows.Forms.TextBox passwordTextBox;
    private System.Windows.Forms.Button addButton;
    private System.Windows.Forms.Button saveButton;
    private System.Windows.Forms.Button deleteButton;
    private System.Windows.Forms.Button testButton;
    private System.Windows.Forms.Button createButton;
    private System.Windows.Forms.Button defaultButton;
    private System.Windows.Forms.Label statusLabel;
    private System.Windows.Forms.Button OkButton;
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
        this.connectionsListBox = new System.Windows.Forms.ListBox();
        this.nameLabel = new System.Windows.Forms.Label();
        this.nameTextBox = new System.Windows.Forms.TextBox();
        this.driverLabel = new System.Windows.Forms.Label();
        this.driverComboBox = new System.Windows.Forms.ComboBox();
        this.filePathLabel = new System.Windows.Forms.Label();
        this.filePathTextBox = new System.Windows.Forms.TextBox();
        this.filePathButton = new System.Windows.Forms.Button();
        this.hostLabel = new System.Windows.Forms.Label();
        this.hostTextBox = new System.Windows.Forms.TextBox();
        this.portLabel = new System.Windows.Forms.Label();
        this.portTextBox = new System.Windows.Forms.TextBox();
        this.databaseLabel = new System.Windows.Forms.Label();
        this.databaseTextBox = new System.Windows.Forms.TextBox();
        this.userLabel = new System.Windows.Forms.Label();
        this.userTextBox = new System.Windows.Forms.TextBox();
        this.passwordLabel = new System.Windows.Forms.Label();
        this.passwordTextBox = new System.Windows.Forms.TextBox();
        this.addButton = new System.Windows.Forms.Button();
        this.saveButton = new System.Windows.Forms.Button();
        this.deleteButton = new System.Windows.Forms.Button();
        this.testButton = new System.Windows.Forms.Button();
        this.createButton = new System.Windows.Forms.Button();
        this.defaultButton = new System.Windows.Forms.Button();
        this.statusLabel = new System.Windows.Forms.Label();
        this.OkButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // connectionsListBox
        // 
        this.connectionsListBox.Location = new System.Drawing.Point(12, 12);
        this.connectionsListBox.Name = "connectionsListBox";
        this.connectionsListBox.Size = new System.Drawing.Size(330, 290);
        this.connectionsListBox.TabIndex = 0;
        this.connectionsListBox.SelectedIndexChanged += new System.EventHandler(this.connectionsListBox_SelectedIndexChanged);
        // 
        // nameLabel
        // 
        this.nameLabel.Location = new System.Drawing.Point(355, 15);
        this.nameLabel.Name = "nameLabel";
        this.nameLabel.Size = new System.Drawing.Size(95, 20);
        this.nameLabel.Text = "Имя:";
        // 
        // nameTextBox
        // 
        this.nameTextBox.Location = new System.Drawing.Point(455, 12);
        this.nameTextBox.Name = "nameTextBox";
        this.nameTextBox.Size = new System.Drawing.Size(230, 20);
        this.nameTextBox.TabIndex = 2;
        // 
        // driverLabel
        // 
        this.driverLabel.Location = new System.Drawing.Point(355, 43);
        this.driverLabel.Name = "driverLabel";
        this.driverLabel.Size = new System.Drawing.Size(95, 20);
        this.driverLabel.Text = "Драйвер:";
        // 
        // driverComboBox
        // 
        this.driverComboBox.Location = new System.Drawing.Point(455, 40);
        this.driverComboBox.Name = "driverComboBox";
        this.driverComboBox.Size = new System.Drawing.Size(230, 21);
        this.driverComboBox.TabIndex = 4;
        this.driverComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.driverComboBox.SelectedIndexChanged += new System.EventHandler(this.driverComboBox_SelectedIndexChanged);
        // 
        // filePathLabel
        // 
        this.filePathLabel.Location = new System.Drawing.Point(355, 71);
        this.filePathLabel.Name = "filePathLabel";
        this.filePathLabel.Size = new System.Drawing.Size(95, 20);
        this.filePathLabel.Text = "Файл базы:";
        // 
        // filePathTextBox
        // 
        this.filePathTextBox.Location = new System.Drawing.Point(455, 68);
        this.filePathTextBox.Name = "filePathTextBox";
        this.filePathTextBox.Size = new System.Drawing.Size(195, 20);
        this.filePathTextBox.TabIndex = 6;
        // 
        // filePathButton
        // 
        this.filePathButton.Location = new System.Drawing.Point(655, 67);
        this.filePathButton.Name = "filePathButton";
        this.filePathButton.Size = new System.Drawing.Size(30, 23);
        this.filePathButton.TabIndex = 7;
        this.filePathButton.Text = "...";
        this.filePathButton.Click += new System.EventHandler(this.filePathButton_Click);
        // 
        // hostLabel
        // 
        this.hostLabel.Location = new System.Drawing.Point(355, 99);
        this.hostLabel.Name = "hostLabel";
        this.hostLabel.Size = new System.Drawing.Size(95, 20);
        this.hostLabel.Text = "Сервер:";
        // 
        // hostTextBox
        // 
        this.hostTextBox.Location = new System.Drawing.Point(455, 96);
        this.hostTextBox.Name = "hostTextBox";
        this.hostTextBox.Size = new System.Drawing.Size(230, 20);
        this.hostTextBox.TabIndex = 9;
        // 
        // portLabel
        // 
        this.portLabel.Location = new System.Drawing.Point(355, 127);
        this.portLabel.Name = "portLabel";
        this.portLabel.Size = new System.Drawing.Size(95, 20);
        this.portLabel.Text = "Порт:";
        // 
        // portTextBox
        // 
        this.portTextBox.Location = new System.Drawing.Point(455, 124);
        this.portTextBox.Name = "portTextBox";
        this.portTextBox.Size = new System.Drawing.Size(230, 20);
        this.portTextBox.TabIndex = 11;
        // 
        // databaseLabel
        // 
        this.databaseLabel.Location = new System.Drawing.Point(355, 155);
        this.databaseLabel.Name = "databaseLabel";
        this.databaseLabel.Size = new System.Drawing.Size(95, 20);
        this.databaseLabel.Text = "База:";
        // 
        // databaseTextBox
        // 
        this.databaseTextBox.Location = new System.Drawing.Point(455, 152);
        this.databaseTextBox.Name = "databaseTextBox";
        this.databaseTextBox.Size = new System.Drawing.Size(230, 20);
        this.databaseTextBox.TabIndex = 13;
        // 
        // userLabel
        // 
        this.userLabel.Location = new System.Drawing.Point(355, 183);
        this.userLabel.Name = "userLabel";
        this.userLabel.Size = new System.Drawing.Size(95, 20);
        this.userLabel.Text = "Пользователь:";
        // 
        // userTextBox
        // 
        this.userTextBox.Location = new System.Drawing.Point(455, 180);
        this.userTextBox.Name = "userTextBox";
        this.userTextBox.Size = new System.Drawing.Size(230, 20);
        this.userTextBox.TabIndex = 15;
        // 
        // passwordLabel
        // 
        this.passwordLabel.Location = new System.Drawing.Point(355, 211);
        this.passwordLabel.Name = "passwordLabel";
        this.passwordLabel.Size = new System.Drawing.Size(95, 20);
        this.passwordLabel.Text = "Пароль:";
        // 
        // passwordTextBox
        // 
        this.passwordTextBox.Location = new System.Drawing.Point(455, 208);
        this.passwordTextBox.Name = "passwordTextBox";
        this.passwordTextBox.Size = new System.Drawing.Size(230, 20);
        this.passwordTextBox.TabIndex = 17;
        this.passwordTextBox.UseSystemPasswordChar = true;
        // 
        // addButton
        // 
        this.addButton.Location = new System.Drawing.Point(355, 240);
        this.addButton.Name = "addButton";
        this.addButton.Size = new System.Drawing.Size(106, 23);
        this.addButton.TabIndex = 18;
        this.addButton.Text = "Добавить";
        this.addButton.Click += new System.EventHandler(this.addButton_Click);
        // 
        // saveButton
        // 
        this.saveButton.Location = new System.Drawing.Point(467, 240);
        this.saveButton.Name = "saveButton";
        this.saveButton.Size = new System.Drawing.Size(106, 23);
        this.saveButton.TabIndex = 19;
        this.saveButton.Text = "Изменить";
        this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
        // 
        // deleteButton
        // 
        this.deleteButton.Location = new System.Drawing.Point(579, 240);
        this.deleteButton.Name = "deleteButton";
        this.deleteButton.Size = new System.Drawing.Size(106, 23);
        this.deleteButton.TabIndex = 20;
        this.deleteButton.Text = "Удалить";
        this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
        // 
        // testButton
        // 
        this.testButton.Location = new System.Drawing.Point(355, 270);
        this.testButton.Name = "testButton";
        this.testButton.Size = new System.Drawing.Size(106, 23);
        this.testButton.TabIndex = 21;
        this.testButton.Text = "Проверить";
        this.testButton.Click += new System.EventHandler(this.testButton_Click);
        // 
        // createButton
        // 
        this.createButton.Location = new System.Drawing.Point(467, 270);
        this.createButton.Name = "createButton";
        this.createButton.Size = new System.Drawing.Size(106, 23);
        this.createButton.TabIndex = 22;
        this.createButton.Text = "Создать базу";
        this.createButton.Click += new System.EventHandler(this.createButton_Click);
        // 
        // defaultButton
        // 
        this.defaultButton.Location = new System.Drawing.Point(579, 270);
        this.defaultButton.Name = "defaultButton";
        this.defaultButton.Size = new System.Drawing.Size(106, 23);
        this.defaultButton.TabIndex = 23;
        this.defaultButton.Text = "По умолчанию";
        this.defaultButton.Click += new System.EventHandler(this.defaultButton_Click);
        // 
        // statusLabel
        // 
        this.statusLabel.Location = new System.Drawing.Point(12, 312);
        this.statusLabel.Name = "statusLabel";
        this.statusLabel.Size = new System.Drawing.Size(673, 36);
        // 
        // OkButton
        // 
        this.OkButton.Location = new System.Drawing.Point(529, 355);
        this.OkButton.Name = "OkButton";
        this.OkButton.Size = new System.Drawing.Size(75, 23);
        this.OkButton.TabIndex = 25;
        this.OkButton.Text = "OK";
        this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        // 
        // cancelButton
        // 
        this.cancelButton.Location = new System.Drawing.Point(610, 355);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 26;
        this.cancelButton.Text = "Отмена";
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        // 
        // ConnectionsForm
        // 
        this.AcceptButton = this.OkButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(697, 390);
        this.Controls.Add(this.connectionsListBox);
        this.Controls.Add(this.nameLabel);
        this.Controls.Add(this.nameTextBox);
        this.Controls.Add(this.driverLabel);
        this.Controls.Add(this.driverComboBox);
        this.Controls.Add(this.filePathLabel);
        this.Controls.Add(this.filePathTextBox);
        this.Controls.Add(this.filePathButton);
        this.Controls.Add(this.hostLabel);
        this.Controls.Add(this.hostTextBox);
        this.Controls.Add(this.portLabel);
        this.Controls.Add(this.portTextBox);
        this.Controls.Add(this.databaseLabel);
        this.Controls.Add(this.databaseTextBox);
        this.Controls.Add(this.userLabel);
        this.Controls.Add(this.userTextBox);
        this.Controls.Add(this.passwordLabel);
        this.Controls.Add(this.passwordTextBox);
        this.Controls.Add(this.addButton);
        this.Controls.Add(this.saveButton);
        this.Controls.Add(this.deleteButton);
        this.Controls.Add(this.testButton);
        this.Controls.Add(this.createButton);
        this.Controls.Add(this.defaultButton);
        this.Controls.Add(this.statusLabel);
        this.Controls.Add(this.OkButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ConnectionsForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Подключения";
        this.ResumeLayout(false);
    }
}
