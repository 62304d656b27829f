/*
 * Holds one saved database connection profile as a data contract, and raises change notifications
 * for the file-path settings. Passwords live encrypted in private fields, and those fields are
 * what gets serialized. The public Password and SavedPassword properties therefore decrypt on read
 * and encrypt on write through Encryptor. ToString builds a display label that depends on LocalDb,
 * and Copy builds a new profile from the connection fields.
 */
using System.Data.Common;
using System.Runtime.Serialization;
using System.ComponentModel;
using FB2LibDB.Encryption;

namespace FB2LibDB;
[DataContract]
public class DBConnectionProperties : INotifyPropertyChanged
{
	[DataMember]
	public string Name { get; set; } = string.Empty;
	[DataMember]
	public string DriverName { get; set; } = string.Empty;
	[DataMember(Name = "FilePath")]
	private string _filePath = string.Empty;

	/// <summary>
	/// Raises PropertyChanged on every set, even when the value is unchanged, unlike the path
	/// properties below which compare first.
	/// </summary>
	public string FilePath
	{
		get => _filePath;
		set
		{
			_filePath = value;
			NotifyPropertyChanged("FilePath");
		}
	}

	[DataMember]
	public string Host { get; set; } = string.Empty;
	[DataMember]
	public string Port { get; set; } = string.Empty;
	[DataMember]
	public string Username { get; set; } = string.Empty;
	[DataMember]
	public string SavedUsername { get; set; } = string.Empty;
	/// <summary>
	/// Only this backing field is a data member, so the serialized Password entry holds the
	/// encrypted text rather than the plain value.
	/// </summary>
	[DataMember(Name = "Password")]
	private string _password = string.Empty;
	[DataMember]
	public string Database { get; set; } = string.Empty;
	
	/// <summary>
	/// Has no initializer, so it stays null until set or deserialized; the getter treats null and
	/// empty alike and returns "".
	/// </summary>
	[DataMember(Name = "SavedPassword")]
	private string _savedPassword;

	#region Added localDB file locations
	private string _badFilesPath= string.Empty;
	[DataMember]
	public string BadFilesPath
	{
		get => _badFilesPath;
		set
		{
			if (_badFilesPath != value)
			{
				_badFilesPath = value;
				NotifyPropertyChanged("BadFilesPath");
			}
		}
	}

	private string _sourceFilesPath = string.Empty;
	/// <summary>
	/// location of book files (archives)
	/// </summary>
	[DataMember]
	public string SourceFilesPath
	{
		get => _sourceFilesPath;
		set
		{
			if (_sourceFilesPath != value)
			{
				_sourceFilesPath = value;
				NotifyPropertyChanged("SourceFilesPath");
			}
		}
	}
	/// <summary>
	/// last given import folder
	/// used as default import folder next time
	/// </summary>
	private string _lastImportPath = string.Empty;
	[DataMember]
	public string LastImportPath
	{
		get => _lastImportPath;
		set
		{
			if (_lastImportPath != value)
			{
				_lastImportPath = value;
				NotifyPropertyChanged("LastImportPath");
			}
		}
	}

	/// <summary>
	/// last given bookfile save location
	/// used as default save folder next time
	/// </summary>
	private string _lastSavePath = string.Empty;

	[DataMember]
	public string LastSavePath
	{
		get => _lastSavePath;
		set
		{
			if (_lastSavePath != value)
			{
				_lastSavePath = value;
				NotifyPropertyChanged("LastSavePath");
			}
		}
	}

	#endregion
	#region encrypted passwords

	public string SavedPassword
	{
		get
		{
			if (string.IsNullOrEmpty(_savedPassword))
			{
				return "";
			}

			return Encryptor.Decrypt(_savedPassword);
		}
		set
		{
			// A null value is stored without encryption, so the getter then returns "".
			if (value == null)
			{
				_savedPassword = value;
			}
			else
			{
				_savedPassword = Encryptor.Encrypt(value);
			}
		}
	}

	public string Password
	{
		get
		{
			if (string.IsNullOrEmpty(_password))
			{
				return "";
			}

			return Encryptor.Decrypt(_password);
		}
		set
		{
			_password = Encryptor.Encrypt(value);
		}
	}

	/// <summary>
	/// Not a data member, so it is not serialized and reads false after deserialization.
	/// </summary>
	public bool LocalDb { get; set; }

	public event PropertyChangedEventHandler PropertyChanged;

	private void NotifyPropertyChanged(string name)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
	}
	#endregion

	/// <summary>
	/// For example, a non-local profile with Name "Main", DriverName "Pg", Username "u", Host "h"
	/// and Port "5432" gives "Main: Pg - u@h:5432".
	/// </summary>
	public override string ToString()
	{
		if (LocalDb)
			return Name + ": " + DriverName + " - " + FilePath;
		else
			return Name + ": " + DriverName + " - " + Username + "@" + Host + ":" + Port;
	}

	private readonly Encryptor encryptor;

	public DBConnectionProperties()
	{
		encryptor = new Encryptor();
	}

	public DBConnectionProperties Copy()
	{
		// Password goes through the decrypting getter and the encrypting setter, so the copy
		// stores its own ciphertext; saved credentials and the file-location paths are not copied.
		return new DBConnectionProperties
		{
			Name = Name,
			DriverName = DriverName,
			FilePath = FilePath,
			Host = Host,
			Port = Port,
			Username = Username,
			Password = Password,
			Database = Database,
			LocalDb = LocalDb
		};
	}
}
