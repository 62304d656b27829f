namespace NowhereLib
{
    partial class SettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.checkBoxResetAuthor = new System.Windows.Forms.CheckBox();
            this.TextBoxBadFilesPath = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonSavePathSelect = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxLastSavePath = new System.Windows.Forms.TextBox();
            this.buttonSourceFilesPathSelect = new System.Windows.Forms.Button();
            this.textBoxSourceFilesPath = new System.Windows.Forms.TextBox();
            this.labelSourceFilesPath = new System.Windows.Forms.Label();
            this.buttonBadFilePathSelect = new System.Windows.Forms.Button();
            this.labelBadFilesPath = new System.Windows.Forms.Label();
            this.externalReaderLabel = new System.Windows.Forms.Label();
            this.externalReaderPathSelectButton = new System.Windows.Forms.Button();
            this.usersGroupBox = new System.Windows.Forms.GroupBox();
            this.delUserButton = new System.Windows.Forms.Button();
            this.editUserButton = new System.Windows.Forms.Button();
            this.addUserButton = new System.Windows.Forms.Button();
            this.usersListBox = new System.Windows.Forms.ListBox();
            this.checkBoxUseCache = new System.Windows.Forms.CheckBox();
            this.checkBoxUseWinMerge = new System.Windows.Forms.CheckBox();
            this.labelWinMergePath = new System.Windows.Forms.Label();
            this.textBoxWinMergePath = new System.Windows.Forms.TextBox();
            this.buttonSelectWinMergePath = new System.Windows.Forms.Button();
            this.textBoxExtReaderPath = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.usersGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // OkButton
            // 
            resources.ApplyResources(this.OkButton, "OkButton");
            this.OkButton.Name = "OkButton";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // checkBoxResetAuthor
            // 
            resources.ApplyResources(this.checkBoxResetAuthor, "checkBoxResetAuthor");
            this.checkBoxResetAuthor.Name = "checkBoxResetAuthor";
            this.checkBoxResetAuthor.UseVisualStyleBackColor = true;
            // 
            // TextBoxBadFilesPath
            // 
            resources.ApplyResources(this.TextBoxBadFilesPath, "TextBoxBadFilesPath");
            this.TextBoxBadFilesPath.Name = "TextBoxBadFilesPath";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.buttonSavePathSelect);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBoxLastSavePath);
            this.groupBox1.Controls.Add(this.buttonSourceFilesPathSelect);
            this.groupBox1.Controls.Add(this.textBoxSourceFilesPath);
            this.groupBox1.Controls.Add(this.labelSourceFilesPath);
            this.groupBox1.Controls.Add(this.buttonBadFilePathSelect);
            this.groupBox1.Controls.Add(this.labelBadFilesPath);
            this.groupBox1.Controls.Add(this.TextBoxBadFilesPath);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // buttonSavePathSelect
            // 
            resources.ApplyResources(this.buttonSavePathSelect, "buttonSavePathSelect");
            this.buttonSavePathSelect.Name = "buttonSavePathSelect";
            this.buttonSavePathSelect.UseVisualStyleBackColor = true;
            this.buttonSavePathSelect.Click += new System.EventHandler(this.buttonSavePathSelect_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxLastSavePath
            // 
            resources.ApplyResources(this.textBoxLastSavePath, "textBoxLastSavePath");
            this.textBoxLastSavePath.Name = "textBoxLastSavePath";
            // 
            // buttonSourceFilesPathSelect
            // 
            resources.ApplyResources(this.buttonSourceFilesPathSelect, "buttonSourceFilesPathSelect");
            this.buttonSourceFilesPathSelect.Name = "buttonSourceFilesPathSelect";
            this.buttonSourceFilesPathSelect.UseVisualStyleBackColor = true;
            this.buttonSourceFilesPathSelect.Click += new System.EventHandler(this.buttonSourceFilesPathSelect_Click);
            // 
            // textBoxSourceFilesPath
            // 
            resources.ApplyResources(this.textBoxSourceFilesPath, "textBoxSourceFilesPath");
            this.textBoxSourceFilesPath.Name = "textBoxSourceFilesPath";
            // 
            // labelSourceFilesPath
            // 
            resources.ApplyResources(this.labelSourceFilesPath, "labelSourceFilesPath");
            this.labelSourceFilesPath.Name = "labelSourceFilesPath";
            // 
            // buttonBadFilePathSelect
            // 
            resources.ApplyResources(this.buttonBadFilePathSelect, "buttonBadFilePathSelect");
            this.buttonBadFilePathSelect.Name = "buttonBadFilePathSelect";
            this.buttonBadFilePathSelect.UseVisualStyleBackColor = true;
            this.buttonBadFilePathSelect.Click += new System.EventHandler(this.buttonBadFilePathSelect_Click);
            // 
            // labelBadFilesPath
            // 
            resources.ApplyResources(this.labelBadFilesPath, "labelBadFilesPath");
            this.labelBadFilesPath.Name = "labelBadFilesPath";
            // 
            // externalReaderLabel
            // 
            resources.ApplyResources(this.externalReaderLabel, "externalReaderLabel");
            this.externalReaderLabel.Name = "externalReaderLabel";
            // 
            // externalReaderPathSelectButton
            // 
            resources.ApplyResources(this.externalReaderPathSelectButton, "externalReaderPathSelectButton");
            this.externalReaderPathSelectButton.Name = "externalReaderPathSelectButton";
            this.externalReaderPathSelectButton.UseVisualStyleBackColor = true;
            this.externalReaderPathSelectButton.Click += new System.EventHandler(this.externalReaderPathSelectButton_Click);
            // 
            // usersGroupBox
            // 
            resources.ApplyResources(this.usersGroupBox, "usersGroupBox");
            this.usersGroupBox.Controls.Add(this.delUserButton);
            this.usersGroupBox.Controls.Add(this.editUserButton);
            this.usersGroupBox.Controls.Add(this.addUserButton);
            this.usersGroupBox.Controls.Add(this.usersListBox);
            this.usersGroupBox.Name = "usersGroupBox";
            this.usersGroupBox.TabStop = false;
            // 
            // delUserButton
            // 
            resources.ApplyResources(this.delUserButton, "delUserButton");
            this.delUserButton.Name = "delUserButton";
            this.delUserButton.UseVisualStyleBackColor = true;
            this.delUserButton.Click += new System.EventHandler(this.delUserButton_Click);
            // 
            // editUserButton
            // 
            resources.ApplyResources(this.editUserButton, "editUserButton");
            this.editUserButton.Name = "editUserButton";
            this.editUserButton.UseVisualStyleBackColor = true;
            this.editUserButton.Click += new System.EventHandler(this.editUserButton_Click);
            // 
            // addUserButton
            // 
            resources.ApplyResources(this.addUserButton, "addUserButton");
            this.addUserButton.Name = "addUserButton";
            this.addUserButton.UseVisualStyleBackColor = true;
            this.addUserButton.Click += new System.EventHandler(this.addUserButton_Click);
            // 
            // usersListBox
            // 
            resources.ApplyResources(this.usersListBox, "usersListBox");
            this.usersListBox.FormattingEnabled = true;
            this.usersListBox.Name = "usersListBox";
            // 
            // checkBoxUseCache
            // 
            resources.ApplyResources(this.checkBoxUseCache, "checkBoxUseCache");
            this.checkBoxUseCache.Name = "checkBoxUseCache";
            this.checkBoxUseCache.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseWinMerge
            // 
            resources.ApplyResources(this.checkBoxUseWinMerge, "checkBoxUseWinMerge");
            this.checkBoxUseWinMerge.Name = "checkBoxUseWinMerge";
            this.checkBoxUseWinMerge.UseVisualStyleBackColor = true;
            // 
            // labelWinMergePath
            // 
            resources.ApplyResources(this.labelWinMergePath, "labelWinMergePath");
            this.labelWinMergePath.Name = "labelWinMergePath";
            // 
            // textBoxWinMergePath
            // 
            resources.ApplyResources(this.textBoxWinMergePath, "textBoxWinMergePath");
            this.textBoxWinMergePath.Name = "textBoxWinMergePath";
            // 
            // buttonSelectWinMergePath
            // 
            resources.ApplyResources(this.buttonSelectWinMergePath, "buttonSelectWinMergePath");
            this.buttonSelectWinMergePath.Name = "buttonSelectWinMergePath";
            this.buttonSelectWinMergePath.UseVisualStyleBackColor = true;
            this.buttonSelectWinMergePath.Click += new System.EventHandler(this.buttonSelectWinMergePath_Click);
            // 
            // textBoxExtReaderPath
            // 
            resources.ApplyResources(this.textBoxExtReaderPath, "textBoxExtReaderPath");
            this.textBoxExtReaderPath.Name = "textBoxExtReaderPath";
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.OkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.textBoxExtReaderPath);
            this.Controls.Add(this.buttonSelectWinMergePath);
            this.Controls.Add(this.textBoxWinMergePath);
            this.Controls.Add(this.labelWinMergePath);
            this.Controls.Add(this.checkBoxUseWinMerge);
            this.Controls.Add(this.checkBoxUseCache);
            this.Controls.Add(this.usersGroupBox);
            this.Controls.Add(this.externalReaderPathSelectButton);
            this.Controls.Add(this.externalReaderLabel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.checkBoxResetAuthor);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SettingsForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.usersGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.CheckBox checkBoxResetAuthor;
        private System.Windows.Forms.TextBox TextBoxBadFilesPath;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonSourceFilesPathSelect;
        private System.Windows.Forms.TextBox textBoxSourceFilesPath;
        private System.Windows.Forms.Label labelSourceFilesPath;
        private System.Windows.Forms.Button buttonBadFilePathSelect;
        private System.Windows.Forms.Label labelBadFilesPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxLastSavePath;
        private System.Windows.Forms.Button buttonSavePathSelect;
        private System.Windows.Forms.Label externalReaderLabel;
        private System.Windows.Forms.Button externalReaderPathSelectButton;
        private System.Windows.Forms.GroupBox usersGroupBox;
        private System.Windows.Forms.Button delUserButton;
        private System.Windows.Forms.Button editUserButton;
        private System.Windows.Forms.Button addUserButton;
        private System.Windows.Forms.ListBox usersListBox;
        private System.Windows.Forms.CheckBox checkBoxUseCache;
        private System.Windows.Forms.CheckBox checkBoxUseWinMerge;
        private System.Windows.Forms.Label labelWinMergePath;
        private System.Windows.Forms.TextBox textBoxWinMergePath;
        private System.Windows.Forms.Button buttonSelectWinMergePath;
        private System.Windows.Forms.TextBox textBoxExtReaderPath;
    }
}
