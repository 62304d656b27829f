namespace NowhereLib;

partial class UserEditForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label userNameLabel;
    public System.Windows.Forms.TextBox userNameTextBox;
    private System.Windows.Forms.Label passwordLabel;
    public System.Windows.Forms.TextBox passwordTextBox;
    private System.Windows.Forms.Label rightsLabel;
    public System.Windows.Forms.ComboBox cbUserRights;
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
        this.userNameLabel = new System.Windows.Forms.Label();
        this.userNameTextBox = new System.Windows.Forms.TextBox();
        this.passwordLabel = new System.Windows.Forms.Label();
        this.passwordTextBox = new System.Windows.Forms.TextBox();
        this.rightsLabel = new System.Windows.Forms.Label();
        this.cbUserRights = new System.Windows.Forms.ComboBox();
        this.errorLabel = new System.Windows.Forms.Label();
        this.OkButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // userNameLabel
        // 
        this.userNameLabel.Location = new System.Drawing.Point(12, 15);
        this.userNameLabel.Name = "userNameLabel";
        this.userNameLabel.Size = new System.Drawing.Size(100, 20);
        this.userNameLabel.Text = "Пользователь:";
        // 
        // userNameTextBox
        // 
        this.userNameTextBox.Location = new System.Drawing.Point(115, 12);
        this.userNameTextBox.Name = "userNameTextBox";
        this.userNameTextBox.Size = new System.Drawing.Size(200, 20);
        this.userNameTextBox.TabIndex = 0;
        // 
        // passwordLabel
        // 
        this.passwordLabel.Location = new System.Drawing.Point(12, 45);
        this.passwordLabel.Name = "passwordLabel";
        this.passwordLabel.Size = new System.Drawing.Size(100, 20);
        this.passwordLabel.Text = "Пароль:";
        // 
        // passwordTextBox
        // 
        this.passwordTextBox.Location = new System.Drawing.Point(115, 42);
        this.passwordTextBox.Name = "passwordTextBox";
        this.passwordTextBox.PasswordChar = '*';
        this.passwordTextBox.Size = new System.Drawing.Size(200, 20);
        this.passwordTextBox.TabIndex = 1;
        // 
        // rightsLabel
        // 
        this.rightsLabel.Location = new System.Drawing.Point(12, 75);
        this.rightsLabel.Name = "rightsLabel";
        this.rightsLabel.Size = new System.Drawing.Size(100, 20);
        this.rightsLabel.Text = "Права:";
        // 
        // cbUserRights
        // 
        this.cbUserRights.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbUserRights.Location = new System.Drawing.Point(115, 72);
        this.cbUserRights.Name = "cbUserRights";
        this.cbUserRights.Size = new System.Drawing.Size(200, 21);
        this.cbUserRights.TabIndex = 2;
        // 
        // errorLabel
        // 
        this.errorLabel.ForeColor = System.Drawing.Color.Red;
        this.errorLabel.Location = new System.Drawing.Point(12, 100);
        this.errorLabel.Name = "errorLabel";
        this.errorLabel.Size = new System.Drawing.Size(303, 20);
        // 
        // OkButton
        // 
        this.OkButton.Location = new System.Drawing.Point(159, 126);
        this.OkButton.Name = "OkButton";
        this.OkButton.Size = new System.Drawing.Size(75, 23);
        this.OkButton.TabIndex = 3;
        this.OkButton.Text = "OK";
        this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(240, 126);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 4;
        this.cancelButton.Text = "Отмена";
        // 
        // UserEditForm
        // 
        this.AcceptButton = this.OkButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(327, 161);
        this.Controls.Add(this.userNameLabel);
        this.Controls.Add(this.userNameTextBox);
        this.Controls.Add(this.passwordLabel);
        this.Controls.Add(this.passwordTextBox);
        this.Controls.Add(this.rightsLabel);
        this.Controls.Add(this.cbUserRights);
        this.Controls.Add(this.errorLabel);
        this.Controls.Add(this.OkButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "UserEditForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Пользователь";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
