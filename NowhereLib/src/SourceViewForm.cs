using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace NowhereLib
{
    public partial class SourceViewForm : Form
    {
        private int searchPoint;
        public SourceViewForm(string book)
        {
            InitializeComponent();
            this.sourceRichTextBox.Text = book;
            searchPoint = 0;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            string searchString = searchTextBox.Text;
            if (String.IsNullOrEmpty(searchString))
            {
                return;
            }

            // The search is case-sensitive and starts at searchPoint, not at the caret. With no
            // match after searchPoint it starts again from the top.
            int pos = sourceRichTextBox.Find(searchString, searchPoint, RichTextBoxFinds.MatchCase);
            if (pos == -1) pos = sourceRichTextBox.Find(searchString, 0, RichTextBoxFinds.MatchCase);
            if (pos != -1)
            { 
                // The next search resumes after this match. For example, "ab" found at 10 moves
                // searchPoint to 12. With no match at all, searchPoint and the selection stay
                // unchanged.
                searchPoint = pos + searchString.Length;
                sourceRichTextBox.Select(pos, searchString.Length);
                sourceRichTextBox.ScrollToCaret();
                sourceRichTextBox.Focus();
            }
        }
    }
}
