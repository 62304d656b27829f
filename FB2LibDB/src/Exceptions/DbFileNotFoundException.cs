/*
 * Reports a missing database file by appending the file name directly to
 * ExceptionMessages.DbFileNotFound; an inner exception is kept, not merged.
 */
namespace FB2LibDB.Exceptions;

public class DbFileNotFoundException : Exception
{
	public DbFileNotFoundException() { }
	public DbFileNotFoundException(string fileName) : base(ExceptionMessages.DbFileNotFound + fileName) { }
	public DbFileNotFoundException(string fileName, Exception inner) : base(ExceptionMessages.DbFileNotFound + fileName, inner) { }
}
