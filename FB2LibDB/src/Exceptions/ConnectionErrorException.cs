/*
 * Signals a connection failure; each message starts with a fixed English text and adds either the
 * inner message or a book id, never both.
 */
namespace FB2LibDB.Exceptions;

public class ConnectionErrorException : Exception
{
	public ConnectionErrorException() { }
	public ConnectionErrorException(Exception inner) : base("Connection error: " + inner.Message, inner) { }
	public ConnectionErrorException(int bookId) : base("Connection error. Book id is " + bookId.ToString()) { }
	public ConnectionErrorException(int bookId, Exception inner) : base("Connection error. Book id is " + bookId.ToString(), inner) { }
}
