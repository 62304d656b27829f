namespace NowhereLib;

partial class UserAuthForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label userNameLabel;
    private System.Windows.Forms.TextBox userNameTextBox;
    private System.Windows.Forms.Label passwordLabel;
    private System.Windows.Forms.TextBox passwordTextBox;
    private System.Windows.Forms.CheckBox rememberCheckBox;
    private System.Windows.Forms.Label errorLabel;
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
        this.userNameLabel = new System.Windows.Forms.Label();
        this.userNameTextBox = new System.Windows.Forms.TextBox();
        this.passwordLabel = new System.Windows.Forms.Label();
        this.passwordTextBox = new System.Windows.Forms.TextBox();
        this.rememberCheckBox = new System.Windows.Forms.CheckBox();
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
        this.passwordTextBox.Size = new System.Drawing.Size(200, 20);
        this.passwordTextBox.TabIndex = 1;
        this.passwordTextBox.UseSystemPasswordChar = true;
        // 
        // rememberCheckBox
        // 
        this.rememberCheckBox.Location = new System.Drawing.Point(115, 70);
        this.rememberCheckBox.Name = "rememberCheckBox";
        this.rememberCheckBox.Size = new System.Drawing.Size(200, 20);
        this.rememberCheckBox.TabIndex = 2;
        this.rememberCheckBox.Text = "Запомнить";
        // 
        // errorLabel
        // 
        this.errorLabel.ForeColor = System.Drawing.Color.Red;
        this.errorLabel.Location = new System.Drawing.Point(12, 96);
        this.errorLabel.Name = "errorLabel";
        this.errorLabel.Size = new System.Drawing.Size(303, 20);
        // 
        // OkButton
        // 
        this.OkButton.Location = new System.Drawing.Point(159, 122);
        this.OkButton.Name = "OkButton";
        this.OkButton.Size = new System.Drawing.Size(75, 23);
        this.OkButton.TabIndex = 3;
        this.OkButton.Text = "OK";
        this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(240, 122);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 4;
        this.cancelButton.Text = "Отмена";
        // 
        // UserAuthForm
        // 
        this.AcceptButton = this.OkButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(327, 157);
        this.Controls.Add(this.userNameLabel);
        this.Controls.Add(this.userNameTextBox);
        this.Controls.Add(this.passwordLabel);
        this.Controls.Add(this.passwordTextBox);
        this.Controls.Add(this.rememberCheckBox);
        this.Controls.Add(this.errorLabel);
        this.Controls.Add(this.OkButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "UserAuthForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Вход в базу";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
