namespace NowhereLib;

partial class BookCompareForm
{
    private System.ComponentModel.IContainer components = null;
    public System.Windows.Forms.ListView leftListView;
    private System.Windows.Forms.ColumnHeader leftNumberColumn;
    private System.Windows.Forms.ColumnHeader leftTextColumn;
    public System.Windows.Forms.ListView rightListView;
    private System.Windows.Forms.ColumnHeader rightNumberColumn;
    private System.Windows.Forms.ColumnHeader rightTextColumn;
    private System.Windows.Forms.SplitContainer splitContainer;
    public System.Windows.Forms.Label diffCountLabel;
    private System.Windows.Forms.Button nextDiffButton;
    private System.Windows.Forms.Button closeButton;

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
        this.splitContainer = new System.Windows.Forms.SplitContainer();
        this.leftListView = new System.Windows.Forms.ListView();
        this.leftNumberColumn = new System.Windows.Forms.ColumnHeader();
        this.leftTextColumn = new System.Windows.Forms.ColumnHeader();
        this.rightListView = new System.Windows.Forms.ListView();
        this.rightNumberColumn = new System.Windows.Forms.ColumnHeader();
        this.rightTextColumn = new System.Windows.Forms.ColumnHeader();
        this.diffCountLabel = new System.Windows.Forms.Label();
        this.nextDiffButton = new System.Windows.Forms.Button();
        this.closeButton = new System.Windows.Forms.Button();
        this.splitContainer.Panel1.SuspendLayout();
        this.splitContainer.Panel2.SuspendLayout();
        this.splitContainer.SuspendLayout();
        this.SuspendLayout();
        // 
        // splitContainer
        // 
        this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.splitContainer.Location = new System.Drawing.Point(0, 0);
        this.splitContainer.Name = "splitContainer";
        this.splitContainer.Panel1.Controls.Add(this.leftListView);
        this.splitContainer.Panel2.Controls.Add(this.rightListView);
        this.splitContainer.Size = new System.Drawing.Size(1000, 600);
        this.splitContainer.SplitterDistance = 497;
        this.splitContainer.TabIndex = 0;
        // 
        // leftListView
        // 
        this.leftListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.leftNumberColumn, this.leftTextColumn });
        this.leftListView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.leftListView.Font = new System.Drawing.Font("Courier New", 9F);
        this.leftListView.FullRowSelect = true;
        this.leftListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.leftListView.HideSelection = false;
        this.leftListView.MultiSelect = false;
        this.leftListView.Name = "leftListView";
        this.leftListView.TabIndex = 0;
        this.leftListView.View = System.Windows.Forms.View.Details;
        this.leftListView.VirtualMode = true;
        this.leftListView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
        // 
        // leftNumberColumn
        // 
        this.leftNumberColumn.Text = "№";
        this.leftNumberColumn.Width = 55;
        // 
        // leftTextColumn
        // 
        this.leftTextColumn.Text = "Книга 1";
        this.leftTextColumn.Width = 420;
        // 
        // rightListView
        // 
        this.rightListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.rightNumberColumn, this.rightTextColumn });
        this.rightListView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.rightListView.Font = new System.Drawing.Font("Courier New", 9F);
        this.rightListView.FullRowSelect = true;
        this.rightListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.rightListView.HideSelection = false;
        this.rightListView.MultiSelect = false;
        this.rightListView.Name = "rightListView";
        this.rightListView.TabIndex = 1;
        this.rightListView.View = System.Windows.Forms.View.Details;
        this.rightListView.VirtualMode = true;
        this.rightListView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
        // 
        // rightNumberColumn
        // 
        this.rightNumberColumn.Text = "№";
        this.rightNumberColumn.Width = 55;
        // 
        // rightTextColumn
        // 
        this.rightTextColumn.Text = "Книга 2";
        this.rightTextColumn.Width = 420;
        // 
        // diffCountLabel
        // 
        this.diffCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.diffCountLabel.Location = new System.Drawing.Point(12, 612);
        this.diffCountLabel.Name = "diffCountLabel";
        this.diffCountLabel.Size = new System.Drawing.Size(300, 20);
        // 
        // nextDiffButton
        // 
        this.nextDiffButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.nextDiffButton.Location = new System.Drawing.Point(752, 608);
        this.nextDiffButton.Name = "nextDiffButton";
        this.nextDiffButton.Size = new System.Drawing.Size(155, 23);
        this.nextDiffButton.TabIndex = 2;
        this.nextDiffButton.Text = "Следующее отличие";
        this.nextDiffButton.Click += new System.EventHandler(this.nextDiffButton_Click);
        // 
        // closeButton
        // 
        this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.closeButton.Location = new System.Drawing.Point(913, 608);
        this.closeButton.Name = "closeButton";
        this.closeButton.Size = new System.Drawing.Size(75, 23);
        this.closeButton.TabIndex = 3;
        this.closeButton.Text = "Закрыть";
        this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
        // 
        // BookCompareForm
        // 
        this.CancelButton = this.closeButton;
        this.ClientSize = new System.Drawing.Size(1000, 640);
        this.Controls.Add(this.splitContainer);
        this.Controls.Add(this.diffCountLabel);
        this.Controls.Add(this.nextDiffButton);
        this.Controls.Add(this.closeButton);
        this.Name = "BookCompareForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Сравнение книг";
        this.splitContainer.Panel1.ResumeLayout(false);
        this.splitContainer.Panel2.ResumeLayout(false);
        this.splitContainer.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
