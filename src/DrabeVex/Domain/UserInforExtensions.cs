/*
 * A user counts as an admin only if non-null and Roles contains "admin".
 */
using System.Linq;

namespace DrabeVex.Domain
{
    public static class UserInforExtensions
    {
        public static bool IsAdmin(this IUserInfo userInfo)
        {
            return userInfo != null && userInfo.Roles.Contains("admin");
        }
    }
}
