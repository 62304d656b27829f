namespace FB2LibDB.Exceptions;

public class BookAddingErrorException : Exception
{
	public BookAddingErrorException() { }
	/// <summary>
	/// bookTitle fills the placeholder in the ErrorAddingBook format string.
	/// </summary>
	public BookAddingErrorException(string bookTitle) : base(string.Format(ExceptionMessages.ErrorAddingBook, bookTitle)) { }
	public BookAddingErrorException(string bookTitle, Exception inner) : base(string.Format(ExceptionMessages.ErrorAddingBook, bookTitle) + " " + inner.Message, inner) { }
}
