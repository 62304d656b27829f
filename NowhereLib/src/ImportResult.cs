namespace NowhereLib;

/// <summary>
/// What became of a file of the import list; the import grid shows it.
/// </summary>
public enum ImportResult
{
    Ok,
    ValidationError,
    Duplicate,
    Bug,
    ArchiveError
}
