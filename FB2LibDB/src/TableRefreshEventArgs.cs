/*
 * Event argument holding one public Start flag, false unless the sender sets it.
 */
namespace FB2LibDB
{
	public class TableRefreshEventArgs
	{
		public bool Start;
	}
}
