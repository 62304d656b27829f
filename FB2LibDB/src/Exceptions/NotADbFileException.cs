/*
 * Reports a file that is not a database, appending the file name directly to
 * ExceptionMessages.NotADbFile.
 */
namespace FB2LibDB.Exceptions;

public class NotADbFileException : Exception
{
	public NotADbFileException() { }
	public NotADbFileException(string fileName) : base(ExceptionMessages.NotADbFile + fileName) { }
	public NotADbFileException(string fileName, Exception inner) : base(ExceptionMessages.NotADbFile + fileName, inner) { }
}
