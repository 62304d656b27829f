/*
 * Small value types describing a database driver and the flags of an insert operation.
 */
namespace FB2LibDB;

public struct DBDriverProperties
{
	public string Name { get; set; }
	public bool LocalDb { get; set; }
}
#region classes used for Saving / loading settings

public struct InsertState
{
	public bool Inserting { get; set; }
	public bool UpdateTables { get; set; }

}
#endregion
