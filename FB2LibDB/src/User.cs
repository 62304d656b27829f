/*
 * Holds a user account; username and password hash start as empty strings rather than null.
 */
namespace FB2LibDB
{
	public class User
	{
		public int Id { get; set; }
		public string Username { get; set; } = string.Empty;
		public string PasswordHash { get; set; } = string.Empty;
		public UserRights Rights { get; set; }

	}
}
