/*
 * Declares two role name constants, admin and staff, in one static class.
 */
namespace DrabeVex
{
	/// <summary>
	/// 系统角色
	/// </summary>
	public static class AppUserRoles
	{
		public const string Admin = "admin";

		public const string Staff = "staff";
	}
}
