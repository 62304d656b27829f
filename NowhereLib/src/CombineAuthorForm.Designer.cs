using System.Windows.Forms;

namespace NowhereLib;

partial class CombineAuthorForm
{
    private TextBox SearchTextBox;
    private Button cancelButton;
    private Button OkButton;
    private ListBox AuthorsListBox;
    private Label IDlabel;
    private Button buttonClearFilter;

    private System.ComponentModel.IContainer components = null;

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CombineAuthorForm));
        this.SearchTextBox = new System.Windows.Forms.TextBox();
        this.cancelButton = new System.Windows.Forms.Button();
        this.OkButton = new System.Windows.Forms.Button();
        this.AuthorsListBox = new System.Windows.Forms.ListBox();
        this.IDlabel = new System.Windows.Forms.Label();
        this.buttonClearFilter = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // SearchTextBox
        // 
        resources.ApplyResources(this.SearchTextBox, "SearchTextBox");
        this.SearchTextBox.Name = "SearchTextBox";
        this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
        // 
        // cancelButton
        // 
        resources.ApplyResources(this.cancelButton, "cancelButton");
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.UseVisualStyleBackColor = true;
        // 
        // OkButton
        // 
        resources.ApplyResources(this.OkButton, "OkButton");
        this.OkButton.DialogResult = System.Windows.Forms.DialogResult.None;
        this.OkButton.Name = "OkButton";
        this.OkButton.UseVisualStyleBackColor = true;
        this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
        // 
        // AuthorsListBox
        // 
        resources.ApplyResources(this.AuthorsListBox, "AuthorsListBox");
        this.AuthorsListBox.FormattingEnabled = true;
        this.AuthorsListBox.Name = "AuthorsListBox";
        this.AuthorsListBox.SelectedIndexChanged += new System.EventHandler(this.AuthorsListBox_SelectedIndexChanged);
        // 
        // IDlabel
        // 
        resources.ApplyResources(this.IDlabel, "IDlabel");
        this.IDlabel.Name = "IDlabel";
        //
        // buttonClearFilter
        //
        resources.ApplyResources(this.buttonClearFilter, "buttonClearFilter");
        this.buttonClearFilter.Name = "buttonClearFilter";
        this.buttonClearFilter.UseVisualStyleBackColor = true;
        this.buttonClearFilter.Click += new System.EventHandler(this.buttonClearFilter_Click);
        // 
        // CombineAuthorForm
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.ControlBox = false;
        this.Controls.Add(this.buttonClearFilter);
        this.Controls.Add(this.IDlabel);
        this.Controls.Add(this.AuthorsListBox);
        this.Controls.Add(this.OkButton);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.SearchTextBox);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
        this.Name = "CombineAuthorForm";
        this.ShowInTaskbar = false;
        this.Shown += new System.EventHandler(this.CombineAuthorForm_Shown);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
