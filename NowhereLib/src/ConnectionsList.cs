using System.Reflection;

namespace NowhereLib;

/// <summary>
/// The connections kept in the config. A plain list, so DataContractSerializer writes it as a
/// collection of DBConnectionProperties.
/// </summary>
public class ConnectionsList : List<FB2LibDB.DBConnectionProperties>
{
    /// <summary>
    /// Index of the first connection whose property (its name matched ignoring case, so "name"
    /// finds Name) equals key, or -1.
    /// </summary>
    public int Find(string propertyName, string key)
    {
        var property = typeof(FB2LibDB.DBConnectionProperties).GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        return FindIndex(p => property.GetValue(p, null)?.ToString() == key);
    }
}
