/*
 * Lets the user manage the connection list held in the shared Config. The list box mirrors
 * _config.dBConnections, the fields on the right edit one entry, and the add, save, delete and
 * default buttons write straight into _config, after which RefreshList rebuilds the list. Whether
 * a driver is local comes from the plugin list passed in; it decides which fields are enabled and
 * which are stored. Test and create build a fresh entry from the fields, so they work on unsaved
 * input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FB2LibDB;

namespace NowhereLib;

/// <summary>
/// Adds, edits and deletes the connections of the config, tests them, creates new databases and
/// picks the default one. The selected entry is the one MainForm connects to after OK.
/// </summary>
public partial class ConnectionsForm : Form
{
    private readonly Config _config;
    private readonly List<DBDriverProperties> _availablePlugins;

    public ConnectionsForm(Config config, List<DBDriverProperties> availablePlugins)
    {
        _config = config;
        _availablePlugins = availablePlugins;
        InitializeComponent();
        driverComboBox.Items.AddRange(_availablePlugins.Select(p => (object)p.Name).ToArray());
        if (driverComboBox.Items.Count > 0)
        {
            // Setting the index raises driverComboBox_SelectedIndexChanged, which enables the file
            // or server fields for the first driver.
            driverComboBox.SelectedIndex = 0;
        }
        // FirstOrDefault yields null when no entry has the default name, leaving nothing selected.
        RefreshList(_config.dBConnections.FirstOrDefault(p => p.Name == _config.DefaultConnectionName));
    }

    private void RefreshList(DBConnectionProperties selected)
    {
        connectionsListBox.Items.Clear();
        foreach (DBConnectionProperties props in _config.dBConnections)
        {
            // LocalDb is recomputed from the current plugins; a driver name no plugin matches
            // counts as server-based.
            props.LocalDb = IsLocal(props.DriverName);
            connectionsListBox.Items.Add(props);
        }
        // Assigning the selection raises connectionsListBox_SelectedIndexChanged, which copies
        // that entry into the fields.
        connectionsListBox.SelectedItem = selected;
    }

    private bool IsLocal(string driverName)
    {
        return _availablePlugins.Any(p => p.Name == driverName && p.LocalDb);
    }

    /// <summary>
    /// Writes the fields into props; a local database keeps only its file, a server one the rest.
    /// </summary>
    private DBConnectionProperties ReadFields(DBConnectionProperties props)
    {
        props.Name = nameTextBox.Text;
        props.DriverName = driverComboBox.Text;
        props.LocalDb = IsLocal(props.DriverName);
        props.FilePath = props.LocalDb ? filePathTextBox.Text : "";
        props.Host = props.LocalDb ? "" : hostTextBox.Text;
        props.Port = props.LocalDb ? "" : portTextBox.Text;
        props.Database = props.LocalDb ? "" : databaseTextBox.Text;
        props.Username = props.LocalDb ? "" : userTextBox.Text;
        props.Password = props.LocalDb ? "" : passwordTextBox.Text;
        return props;
    }

    private void connectionsListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (connectionsListBox.SelectedItem is DBConnectionProperties props)
        {
            nameTextBox.Text = props.Name;
            // On this drop-down list a matching name selects that driver, which also updates which
            // fields are enabled.
            driverComboBox.Text = props.DriverName;
            filePathTextBox.Text = props.FilePath;
            hostTextBox.Text = props.Host;
            portTextBox.Text = props.Port;
            databaseTextBox.Text = props.Database;
            userTextBox.Text = props.Username;
            passwordTextBox.Text = props.Password;
        }
    }

    private void driverComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        bool local = IsLocal(driverComboBox.Text);
        filePathTextBox.Enabled = filePathButton.Enabled = local;
        hostTextBox.Enabled = portTextBox.Enabled = databaseTextBox.Enabled = userTextBox.Enabled = passwordTextBox.Enabled = !local;
    }

    private void filePathButton_Click(object sender, EventArgs e)
    {
        using SaveFileDialog dialog = new SaveFileDialog { OverwritePrompt = false, FileName = filePathTextBox.Text };
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            filePathTextBox.Text = dialog.FileName;
        }
    }

    private void addButton_Click(object sender, EventArgs e)
    {
        // Names must be non-empty and unused; Find compares exact strings, so with "Home" stored,
        // "Home" is rejected but "home" is accepted.
        if (string.IsNullOrEmpty(nameTextBox.Text) || _config.dBConnections.Find("Name", nameTextBox.Text) >= 0)
        {
            statusLabel.Text = "Укажите новое имя подключения.";
            return;
        }
        DBConnectionProperties props = ReadFields(new DBConnectionProperties());
        _config.dBConnections.Add(props);
        RefreshList(props);
    }

    private void saveButton_Click(object sender, EventArgs e)
    {
        if (connectionsListBox.SelectedItem is DBConnectionProperties props)
        {
            // Checked before ReadFields overwrites props.Name, so renaming the default entry from
            // "A" to "B" moves the default to "B".
            if (_config.DefaultConnectionName == props.Name)
            {
                _config.DefaultConnectionName = nameTextBox.Text;
            }
            // ReadFields changes the selected object itself, so the entry in the config list is
            // updated in place.
            RefreshList(ReadFields(props));
        }
    }

    private void deleteButton_Click(object sender, EventArgs e)
    {
        if (connectionsListBox.SelectedItem is DBConnectionProperties props)
        {
            _config.dBConnections.Remove(props);
            // Null clears the selection, and the fields keep the deleted entry's values.
            RefreshList(null);
        }
    }

    private void testButton_Click(object sender, EventArgs e)
    {
        try
        {
            using var db = new FB2LibDB.FB2LibDB();
            // A new properties object is built from the fields, so unsaved edits are tested and
            // the config is left unchanged.
            db.TestConnection(ReadFields(new DBConnectionProperties()));
            statusLabel.Text = GlobalStrings.ConnectionTestSuccesful;
        }
        catch (Exception ex)
        {
            // Any exception from the test is shown with its message rather than propagated.
            statusLabel.Text = GlobalStrings.ConnectionTestFail + " " + ex.Message;
        }
    }

    private void createButton_Click(object sender, EventArgs e)
    {
        try
        {
            using var db = new FB2LibDB.FB2LibDB();
            db.Create(ReadFields(new DBConnectionProperties()));
            statusLabel.Text = "База создана.";
        }
        catch (Exception ex)
        {
            statusLabel.Text = ex.Message;
        }
    }

    private void defaultButton_Click(object sender, EventArgs e)
    {
        if (connectionsListBox.SelectedItem is DBConnectionProperties props)
        {
            // Only the name is stored, so the default follows whichever entry carries that name.
            _config.DefaultConnectionName = props.Name;
            statusLabel.Text = "По умолчанию: " + props.Name;
        }
    }
}
