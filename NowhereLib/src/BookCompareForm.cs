using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DiffPlex;
using DiffPlex.DiffBuilder;
using DiffPlex.DiffBuilder.Model;

namespace NowhereLib;

/// <summary>
/// Shows two FB2 texts side by side, line against line, with the differing lines coloured:
/// deleted red, inserted green, modified yellow, and the padding opposite them grey.
/// </summary>
public partial class BookCompareForm : Form
{
    /// <summary>
    /// Longer lines (such as a binary's base64) are cut to this many characters on screen.
    /// </summary>
    private const int MaxShownLength = 1000;

    private readonly SideBySideDiffModel _model;
    private bool _syncing;

    /// <summary>
    /// The number of rows where the two texts differ.
    /// </summary>
    public int DifferentLinesCount { get; }

    public BookCompareForm(string book1, string book2)
    {
        InitializeComponent();
        _model = new SideBySideDiffBuilder(new Differ()).BuildDiffModel(book1 ?? "", book2 ?? "");
        DifferentLinesCount = Enumerable.Range(0, RowCount).Count(IsDifferent);
        diffCountLabel.Text = $"Различающихся строк: {DifferentLinesCount}";
        SetUpList(leftListView, _model.OldText);
        SetUpList(rightListView, _model.NewText);
    }

    private int RowCount => Math.Max(_model.OldText.Lines.Count, _model.NewText.Lines.Count);

    private bool IsDifferent(int row)
    {
        return Type(_model.OldText, row) != ChangeType.Unchanged || Type(_model.NewText, row) != ChangeType.Unchanged;
    }

    private static ChangeType Type(DiffPaneModel pane, int row)
    {
        return row < pane.Lines.Count ? pane.Lines[row].Type : ChangeType.Imaginary;
    }

    public static Color LineColor(ChangeType type)
    {
        switch (type)
        {
            case ChangeType.Deleted: return Color.FromArgb(255, 200, 200);
            case ChangeType.Inserted: return Color.FromArgb(200, 255, 200);
            case ChangeType.Modified: return Color.FromArgb(255, 255, 170);
            case ChangeType.Imaginary: return Color.FromArgb(225, 225, 225);
            default: return SystemColors.Window;
        }
    }

    /// <summary>
    /// The lists are virtual, so a whole book's lines cost nothing until they are scrolled to.
    /// </summary>
    private void SetUpList(ListView list, DiffPaneModel pane)
    {
        int longest = pane.Lines.Select(l => Math.Min(DisplayText(l.Text).Length, MaxShownLength)).DefaultIfEmpty(0).Max();
        int charWidth = Math.Max(1, TextRenderer.MeasureText(new string('0', 10), list.Font).Width / 10);
        // The text column is as wide as the longest line, and at least as wide as the list.
        int textWidth = longest * charWidth + 20;
        list.Resize += (sender, e) => list.Columns[1].Width = Math.Max(textWidth, list.ClientSize.Width - list.Columns[0].Width - 4);
        list.Columns[1].Width = Math.Max(textWidth, list.ClientSize.Width - list.Columns[0].Width - 4);
        list.RetrieveVirtualItem += (sender, e) =>
        {
            ChangeType type = Type(pane, e.ItemIndex);
            DiffPiece line = e.ItemIndex < pane.Lines.Count ? pane.Lines[e.ItemIndex] : null;
            string text = DisplayText(line?.Text);
            if (text.Length > MaxShownLength)
            {
                text = text.Substring(0, MaxShownLength) + "…";
            }
            e.Item = new ListViewItem(new[] { line?.Position?.ToString() ?? "", text }) { BackColor = LineColor(type) };
        };
        list.VirtualListSize = RowCount;
    }

    private static string DisplayText(string text)
    {
        return (text ?? "").Replace("\t", "    ");
    }

    /// <summary>
    /// Selecting a row in one list selects and shows the same row in the other.
    /// </summary>
    private void listView_SelectedIndexChanged(object sender, EventArgs e)
    {
        var from = (ListView)sender;
        if (_syncing || from.SelectedIndices.Count == 0)
        {
            return;
        }
        SelectRow(from.SelectedIndices[0]);
    }

    private void SelectRow(int row)
    {
        _syncing = true;
        try
        {
            foreach (ListView list in new[] { leftListView, rightListView })
            {
                if (list.SelectedIndices.Count != 1 || list.SelectedIndices[0] != row)
                {
                    list.SelectedIndices.Clear();
                    list.SelectedIndices.Add(row);
                }
                list.EnsureVisible(row);
            }
        }
        finally
        {
            _syncing = false;
        }
    }

    /// <summary>
    /// Goes to the first row of the next block of differing rows after the selected one, and
    /// from the end back to the first such block.
    /// </summary>
    private void nextDiffButton_Click(object sender, EventArgs e)
    {
        if (DifferentLinesCount == 0)
        {
            return;
        }
        int start = leftListView.SelectedIndices.Count > 0 ? leftListView.SelectedIndices[0] : -1;
        for (int i = 1; i <= RowCount; i++)
        {
            int r = (start + i) % RowCount;
            if (IsDifferent(r) && (r == 0 || !IsDifferent(r - 1)))
            {
                SelectRow(r);
                return;
            }
        }
    }

    private void closeButton_Click(object sender, EventArgs e)
    {
        Close();
    }
}
