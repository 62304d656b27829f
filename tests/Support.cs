using System.IO;
using System.Xml;
using System.Xml.Linq;
using FB2Lib;
using FB2LibDB;
using Npgsql;

namespace NowhereLib.Tests;

/// <summary>
/// Books kept in tests/data and the places the tests create their databases in.
/// </summary>
public static class Support
{
	public static readonly string DataDir = Path.Combine(Path.GetDirectoryName(typeof(Support).Assembly.Location), "data");

	/// <summary>
	/// Reads a book the way the program does (MainForm's load settings).
	/// </summary>
	public static FB2File Read(string name)
	{
		using var stream = File.OpenRead(Path.Combine(DataDir, name));
		return Read(stream);
	}

	public static FB2File Read(Stream stream)
	{
		return new FB2Reader().Read(stream, new XmlLoadSettings(new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }, LoadOptions.PreserveWhitespace));
	}

	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "nowherelib-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	public static DBConnectionProperties NewSQLite()
	{
		return new DBConnectionProperties { Name = "sqlite-" + Guid.NewGuid().ToString("N").Substring(0, 8), DriverName = "SQLite", FilePath = Path.Combine(NewFolder(), "library.db") };
	}

	static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable("NOWHERELIB_PG_" + name) ?? fallback;

	/// <summary>
	/// An empty database on the test server (NOWHERELIB_PG_* settings), ready for FB2LibDB.Create.
	/// </summary>
	public static DBConnectionProperties NewPostgres()
	{
		var props = new DBConnectionProperties
		{
			Name = "pg-" + Guid.NewGuid().ToString("N").Substring(0, 8),
			DriverName = "Postgresql",
			Host = Setting("HOST", "127.0.0.1"),
			Port = Setting("PORT", "5432"),
			Username = Setting("USER", "postgres"),
			Password = Setting("PASSWORD", "postgres"),
			Database = "nowherelib_" + Guid.NewGuid().ToString("N")
		};
		using var conn = new NpgsqlConnection($"Host={props.Host};Port={props.Port};Username={props.Username};Password={props.Password};Database=postgres");
		conn.Open();
		using var command = new NpgsqlCommand($"CREATE DATABASE {props.Database}", conn);
		command.ExecuteNonQuery();
		return props;
	}

	/// <summary>
	/// Where a new database of the driver goes: a file path, or an empty server database.
	/// </summary>
	public static DBConnectionProperties NewPlace(string driver) => driver == "SQLite" ? NewSQLite() : NewPostgres();

	public static DBConnectionProperties NewDatabase(string driver)
	{
		var props = NewPlace(driver);
		using var db = new FB2LibDB.FB2LibDB();
		db.Create(props);
		return props;
	}
}
