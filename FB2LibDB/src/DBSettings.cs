/*
 * Remembers the last selected author and book, and sets the public settingsChanged flag only when
 * either value actually changes; nothing here clears it.
 */
namespace FB2LibDB;
public class DBSettings
{
	private string _LastSelectedAuthor = string.Empty;
	private string _lastSelectedBookId = string.Empty;
	public bool settingsChanged;
	public string LastSelectedAuthor
	{
		get { return _LastSelectedAuthor; }
		set
		{
			if (value != _LastSelectedAuthor)
			{
				settingsChanged = true;
				_LastSelectedAuthor = value;
			}
		}
	}

	public string LastSelectedBookId
	{
		get { return _lastSelectedBookId; }
		set
		{
			if (value != _lastSelectedBookId)
			{
				settingsChanged = true;
				_lastSelectedBookId = value;
			}
		}
	}

	public object this[string propertyName]
	{
		get
		{
			// Looks the property up by name through reflection. An unknown name makes GetProperty
			// return null and this getter throw, while the setter below silently ignores it.
			return GetType().GetProperty(propertyName)!.GetValue(this, null);
		}
		set
		{
			GetType().GetProperty(propertyName)?.SetValue(this, value, null);
		}
	}
}
