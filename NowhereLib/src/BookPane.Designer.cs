namespace NowhereLib;

partial class BookPane
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.SplitContainer authorsBookDescriptionSplitContainer;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.LinkLabel authorsLabel;
    private System.Windows.Forms.LinkLabel genresLabel;
    private System.Windows.Forms.Label titleLabel;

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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.authorsBookDescriptionSplitContainer = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.authorsLabel = new System.Windows.Forms.LinkLabel();
            this.genresLabel = new System.Windows.Forms.LinkLabel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.annotationLabel = new System.Windows.Forms.Label();
            this.richTextBoxAnnotation = new System.Windows.Forms.RichTextBox();
            this.nextCoverButton = new System.Windows.Forms.Button();
            this.previousCoverButton = new System.Windows.Forms.Button();
            this.coverPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.authorsBookDescriptionSplitContainer)).BeginInit();
            this.authorsBookDescriptionSplitContainer.Panel1.SuspendLayout();
            this.authorsBookDescriptionSplitContainer.Panel2.SuspendLayout();
            this.authorsBookDescriptionSplitContainer.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.coverPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // authorsBookDescriptionSplitContainer
            // 
            this.authorsBookDescriptionSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.authorsBookDescriptionSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.authorsBookDescriptionSplitContainer.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.authorsBookDescriptionSplitContainer.Name = "authorsBookDescriptionSplitContainer";
            // 
            // authorsBookDescriptionSplitContainer.Panel1
            // 
            this.authorsBookDescriptionSplitContainer.Panel1.Controls.Add(this.flowLayoutPanel1);
            // 
            // authorsBookDescriptionSplitContainer.Panel2
            // 
            this.authorsBookDescriptionSplitContainer.Panel2.Controls.Add(this.nextCoverButton);
            this.authorsBookDescriptionSplitContainer.Panel2.Controls.Add(this.previousCoverButton);
            this.authorsBookDescriptionSplitContainer.Panel2.Controls.Add(this.coverPictureBox);
            this.authorsBookDescriptionSplitContainer.Size = new System.Drawing.Size(737, 423);
            this.authorsBookDescriptionSplitContainer.SplitterDistance = 509;
            this.authorsBookDescriptionSplitContainer.SplitterWidth = 5;
            this.authorsBookDescriptionSplitContainer.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.authorsLabel);
            this.flowLayoutPanel1.Controls.Add(this.genresLabel);
            this.flowLayoutPanel1.Controls.Add(this.titleLabel);
            this.flowLayoutPanel1.Controls.Add(this.annotationLabel);
            this.flowLayoutPanel1.Controls.Add(this.richTextBoxAnnotation);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(100, 100);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(509, 423);
            this.flowLayoutPanel1.TabIndex = 5;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // authorsLabel
            // 
            this.authorsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.authorsLabel.AutoEllipsis = true;
            this.authorsLabel.AutoSize = true;
            this.flowLayoutPanel1.SetFlowBreak(this.authorsLabel, true);
            this.authorsLabel.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold);
            this.authorsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.authorsLabel.LinkColor = System.Drawing.Color.Black;
            this.authorsLabel.Location = new System.Drawing.Point(4, 0);
            this.authorsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.authorsLabel.Name = "authorsLabel";
            this.authorsLabel.Size = new System.Drawing.Size(501, 21);
            this.authorsLabel.TabIndex = 0;
            this.authorsLabel.TabStop = true;
            this.authorsLabel.Text = "AuthorLabel";
            this.authorsLabel.UseCompatibleTextRendering = true;
            this.authorsLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.authorsLabel_LinkClicked);
            // 
            // genresLabel
            // 
            this.genresLabel.AutoSize = true;
            this.genresLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.genresLabel.LinkColor = System.Drawing.SystemColors.ControlText;
            this.genresLabel.Location = new System.Drawing.Point(4, 21);
            this.genresLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.genresLabel.Name = "genresLabel";
            this.genresLabel.Size = new System.Drawing.Size(70, 15);
            this.genresLabel.TabIndex = 4;
            this.genresLabel.TabStop = true;
            this.genresLabel.Text = "genresLabel";
            this.genresLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.genresLabel_LinkClicked);
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.titleLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.titleLabel.Location = new System.Drawing.Point(4, 36);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(501, 19);
            this.titleLabel.TabIndex = 2;
            this.titleLabel.Text = "Long Book title!";
            // 
            // annotationLabel
            // 
            this.annotationLabel.AutoSize = true;
            this.annotationLabel.Location = new System.Drawing.Point(3, 55);
            this.annotationLabel.Name = "annotationLabel";
            this.annotationLabel.Size = new System.Drawing.Size(38, 15);
            this.annotationLabel.TabIndex = 6;
            this.annotationLabel.Text = "label1";
            // 
            // richTextBoxAnnotation
            // 
            this.richTextBoxAnnotation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxAnnotation.Location = new System.Drawing.Point(3, 73);
            this.richTextBoxAnnotation.Name = "richTextBoxAnnotation";
            this.richTextBoxAnnotation.Size = new System.Drawing.Size(503, 367);
            this.richTextBoxAnnotation.TabIndex = 5;
            this.richTextBoxAnnotation.Text = "";
            // 
            // nextCoverButton
            // 
            this.nextCoverButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nextCoverButton.Location = new System.Drawing.Point(177, 397);
            this.nextCoverButton.Name = "nextCoverButton";
            this.nextCoverButton.Size = new System.Drawing.Size(23, 23);
            this.nextCoverButton.TabIndex = 2;
            this.nextCoverButton.Text = ">";
            this.nextCoverButton.UseVisualStyleBackColor = true;
            this.nextCoverButton.Click += new System.EventHandler(this.nextCoverButton_Click);
            // 
            // previousCoverButton
            // 
            this.previousCoverButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.previousCoverButton.Location = new System.Drawing.Point(3, 397);
            this.previousCoverButton.Name = "previousCoverButton";
            this.previousCoverButton.Size = new System.Drawing.Size(23, 23);
            this.previousCoverButton.TabIndex = 1;
            this.previousCoverButton.Text = "<";
            this.previousCoverButton.UseVisualStyleBackColor = true;
            this.previousCoverButton.Click += new System.EventHandler(this.previousCoverButton_Click);
            // 
            // coverPictureBox
            // 
            this.coverPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.coverPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.coverPictureBox.Location = new System.Drawing.Point(0, 0);
            this.coverPictureBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.coverPictureBox.Name = "coverPictureBox";
            this.coverPictureBox.Size = new System.Drawing.Size(223, 423);
            this.coverPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.coverPictureBox.TabIndex = 0;
            this.coverPictureBox.TabStop = false;
            // 
            // BookPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.authorsBookDescriptionSplitContainer);
            this.Name = "BookPane";
            this.Size = new System.Drawing.Size(737, 423);
            this.authorsBookDescriptionSplitContainer.Panel1.ResumeLayout(false);
            this.authorsBookDescriptionSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.authorsBookDescriptionSplitContainer)).EndInit();
            this.authorsBookDescriptionSplitContainer.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.coverPictureBox)).EndInit();
            this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.RichTextBox richTextBoxAnnotation;
    private System.Windows.Forms.PictureBox coverPictureBox;
    private System.Windows.Forms.Button nextCoverButton;
    private System.Windows.Forms.Button previousCoverButton;
    private System.Windows.Forms.Label annotationLabel;
}
