/*
 * Dialog for choosing the author that the given authors are combined into. The list box is bound
 * through a BindingSource to a DataView of the authors table. A row filter keeps only names that
 * contain the search text and leaves out every id being combined. FillForm loads the first given
 * author to set the title and seed the search. OK stores the chosen row's id in newAuthorId.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FB2LibDB;
using FB2Lib.HeaderItems;

namespace NowhereLib;
public partial class CombineAuthorForm : Form
{
    private readonly FB2LibDB.FB2LibDB _DB;
    private AuthorType authorToCombine;

    private System.Data.DataView authorsDV;
    private BindingSource authorsBS;

    private Guid? _token;

    public int newAuthorId;
    private int[] _authorsIds; //authors that needs combine to authorToCombine

    public CombineAuthorForm(Guid? token, FB2LibDB.FB2LibDB DB, int[] authorsIds)
    {
        _DB = DB;
        _authorsIds = authorsIds;
        InitializeComponent();

        authorsDV = new System.Data.DataView(_DB.tbAuthors);
        authorsBS = new BindingSource();
        authorsBS.DataSource = authorsDV;

        AuthorsListBox.DataSource = authorsBS;
        AuthorsListBox.DisplayMember = "author";

        FillForm(token, _authorsIds);
    }

    /// <summary>
    /// Escapes text for a quoted DataView LIKE pattern: "50%" becomes "50[%]" and "O'Neil" becomes
    /// "O''Neil".
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
        return Regex.Replace(value, @"[\[\]\*%]", "[$0]").Replace("'", "''");
    }

    private void SearchTextBox_TextChanged(object sender, EventArgs e)
    {
        authorsBS.Filter = $"author like '%{EscapeLikeValue(SearchTextBox.Text)}%' and id not in ({string.Join(",", _authorsIds)})";
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        if (AuthorsListBox.SelectedItem != null)
        {
            DataRowView selectedAuthorDataRow = (DataRowView)AuthorsListBox.SelectedItem;
            // Column 0 of the row is read as the id. With nothing selected the form stays open,
            // since the button's DialogResult is None.
            newAuthorId = (int)selectedAuthorDataRow.Row[0];
            this.DialogResult = DialogResult.OK;
            // FillForm resumes the binding.
            authorsBS.SuspendBinding();

            this.Close();
        }
    }

    private void AuthorsListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (AuthorsListBox.SelectedItem != null)
        {
            DataRowView selectedAuthorDataRow = (DataRowView) AuthorsListBox.SelectedItem;
            // The id follows the selection, so after Cancel it can still hold the last selected
            // row's id.
            newAuthorId = (int)selectedAuthorDataRow.Row[0];
            IDlabel.Text = $"ID: {newAuthorId}";
        }
    }

    public void FillForm(Guid? token, int[] authorIds)
    {
        _token = token;
        _authorsIds = authorIds;
        authorToCombine = _DB.GetAuthor(_token, authorIds[0], false);
        this.Text = string.Format(GlobalStrings.CombineAuthorFormHeader, authorToCombine.FullName);

        if (!string.IsNullOrEmpty(authorToCombine.LastName?.Text))
        {
            SearchTextBox.Text = authorToCombine.LastName?.Text + ",";
        }
        else if (!string.IsNullOrEmpty(authorToCombine.NickName?.Text))
        {
            SearchTextBox.Text = authorToCombine.NickName?.Text;
        }
        else
        {
            SearchTextBox.Text = "";
        }

        // This also runs here because TextChanged does not fire when the seeded text equals the
        // old text, and the excluded ids may have changed.
        authorsBS.Filter = $"author like '%{EscapeLikeValue(SearchTextBox.Text)}%' and id not in ({string.Join(",", _authorsIds)})";

        authorsBS.ResumeBinding();
    }

    private void CombineAuthorForm_Shown(object sender, EventArgs e)
    {
    }

    private void buttonClearFilter_Click(object sender, EventArgs e)
    {
        // An empty pattern keeps every author name except the excluded ids.
        this.SearchTextBox.Text = "";
    }
}
