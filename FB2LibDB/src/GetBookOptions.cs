// Description:
// Class to hold options for getting a book from the database

namespace FB2LibDB
{
	/// <summary>
	/// Values combine as bits, e.g. Authors | Cover is 9; None asks for none of these parts.
	/// </summary>
	[Flags]
	public enum GetBookOptions
	{
		None = 0,
		Authors = 1,
		Genres = 2,
		Sequences = 4,
		Cover = 8,
		Body = 16,
		All = Authors | Genres | Sequences | Cover | Body,
		ForPreview = Authors | Genres | Cover,
		ForEditing = Authors | Genres | Sequences | Cover,
		WithSourceCode = All
	}
}
