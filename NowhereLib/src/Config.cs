using System.Runtime.Serialization;
using System.Windows.Forms;

namespace NowhereLib;

/// <summary>
/// Represents the application settings, including database connections and external tool paths.
/// </summary>
[DataContract]
public class Config
{

    [DataMember]
    public string DefaultConnectionName { get; set; }

    [DataMember]
    public FormWindowState FormWindowState { get; set; }


    [DataMember]
    public bool ResetFilterOnAuthorSelect { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether caching is enabled.
    /// </summary>
    [DataMember]
    public bool UseCache { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the WinMerge integration is enabled.
    /// </summary>
    [DataMember]
    public bool UseWinMerge { get; set; }

    /// <summary>
    /// Gets or sets the path to the external reader application.
    /// </summary>
    [DataMember]
    public string ExternalReaderPath { get; set; } = "";

    /// <summary>
    /// Gets or sets the path to the WinMerge application.
    /// </summary>
    [DataMember]
    public string WinMergePath { get; set; } = "";

    /// <summary>
    /// Serialized as a public field, so its name becomes the stored element name.
    /// </summary>
    [DataMember]
    public ConnectionsList dBConnections = new ConnectionsList();

    /// <summary>
    /// Serializes the current configuration to a file.
    /// </summary>
    /// <param name="path">The path to the file where the configuration will be saved.</param>
    public void Save(string path)
    {
        DataContractSerializer serializer = new DataContractSerializer(typeof(Config));
        // FileMode.Create truncates an existing file, so a shorter new config leaves no trailing
        // bytes from the old one.
        using( FileStream file = File.Open(path, FileMode.Create) )
        {
            serializer.WriteObject(file, this);
            file.Close();
        }
    }

    /// <summary>
    /// Deserializes a configuration from a file.
    /// </summary>
    /// <param name="path">The path to the file containing the serialized configuration.</param>
    /// <returns>A new <see cref="Config"/> instance populated with data from the file.</returns>
    public static Config Read(string path)
    {
        Config conf;
        // A missing file yields a default Config, so first run needs no settings file.
        if (File.Exists(path))
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(Config));
            using (FileStream file = File.Open(path, FileMode.Open))
            {
                // DataContractSerializer skips constructors and field initializers, so members
                // absent from the file stay null instead of taking their declared defaults.
                conf = (Config)serializer.ReadObject(file);
            }
        }
        else
            return new Config();
        return conf;
    }
}
