/*
 * Signals a failed database operation; the message is ExceptionMessages.DatabaseOperationError
 * followed directly by the book id, optionally with an inner exception attached.
 */
namespace FB2LibDB.Exceptions;

public class DatabaseOperationErrorException : Exception
{
	public DatabaseOperationErrorException()
	{ }
	public DatabaseOperationErrorException(int bookId) : base(ExceptionMessages.DatabaseOperationError + bookId.ToString()) { }
	public DatabaseOperationErrorException(int bookId, Exception inner) : base(ExceptionMessages.DatabaseOperationError + bookId.ToString(), inner) { }
}
