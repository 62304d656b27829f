/*
 * Exception for unusable data; message constructors append the inner message, the book id, or the
 * id directly followed by the inner message to ExceptionMessages.BadData.
 */
namespace FB2LibDB.Exceptions;

public class BadDataException : Exception
{
	public BadDataException() { }
	public BadDataException(Exception inner) : base(ExceptionMessages.BadData + inner.Message, inner) { }
	public BadDataException(int bookId) : base(ExceptionMessages.BadData + bookId.ToString()) { }
	public BadDataException(int bookId, Exception inner) : base(ExceptionMessages.BadData + bookId.ToString() + inner.Message, inner) { }
}
