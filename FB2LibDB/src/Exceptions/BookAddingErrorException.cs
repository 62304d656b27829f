namespace FB2LibDB.Exceptions;

public class BookAddingErrorException : Exception
{
	public BookAddingErrorException() { }
	/// <summary>
	/// bookId fills the placeholder in the ErrorAddingBook format string.
	/// </summary>
	public BookAddingErrorException(string bookId) : base(string.Format(ExceptionMessages.ErrorAddingBook, bookId)) { }
	public BookAddingErrorException(string bookId, Exception inner) : base(string.Format(ExceptionMessages.ErrorAddingBook, bookId) + " " + inner.Message, inner) { }
}
