using System;
using System.Globalization;
using System.Windows.Forms;
using FB2LibDB;

namespace NowhereLib;

/// <summary>
/// Shows the current connection (name, driver, where the database is) and the database's
/// figures: the number of books, the number of authors and the size.
/// </summary>
public partial class DatabaseInformationForm : Form
{
    public DatabaseInformationForm(Guid? token, FB2LibDB.FB2LibDB DB, DBConnectionProperties props)
    {
        InitializeComponent();
        nameValueLabel.Text = props.Name;
        driverValueLabel.Text = props.DriverName;
        // LocalDb is not saved with the connection, so a connection with a file and no host also
        // counts as local.
        bool local = props.LocalDb || string.IsNullOrEmpty(props.Host) && !string.IsNullOrEmpty(props.FilePath);
        placeValueLabel.Text = local ? props.FilePath : $"{props.Host}:{props.Port}/{props.Database}";
        booksCountValueLabel.Text = Figure(() => DB.GetBooksCount(token).ToString(CultureInfo.InvariantCulture));
        authorsCountValueLabel.Text = Figure(() => DB.GetAuthorsCount(token).ToString(CultureInfo.InvariantCulture));
        dbSizeValueLabel.Text = Figure(() => SizeText(DB.GetDBSize(token)));
    }

    /// <summary>
    /// A figure that cannot be read shows the error instead of closing the form.
    /// </summary>
    private static string Figure(Func<string> read)
    {
        try
        {
            return read();
        }
        catch (Exception e)
        {
            return "ошибка: " + e.Message;
        }
    }

    /// <summary>
    /// A size in bytes is shown in megabytes with the exact bytes, e.g. "3,9 МБ (4096000 байт)";
    /// any other text (a server's own formatting) is shown as it is.
    /// </summary>
    private static string SizeText(string size)
    {
        if (!long.TryParse(size, NumberStyles.Integer, CultureInfo.InvariantCulture, out long bytes))
        {
            return size;
        }
        return $"{bytes / 1048576.0:0.0} МБ ({size} байт)";
    }

    private void closeButton_Click(object sender, EventArgs e)
    {
        Close();
    }
}
