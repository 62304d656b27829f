/*
 * Session record cached per token by the session cache; UserName starts empty rather than null.
 */
namespace FB2LibDB
{
	public class UserSessionData
	{
		public int UserId;
		public Guid token;
		public DateTime TokenIssueDate;
		public UserRights UserRights;
		public string UserName = string.Empty;
	}
}
