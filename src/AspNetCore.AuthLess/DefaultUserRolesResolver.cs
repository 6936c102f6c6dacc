/*
 * Reads roles from X-UserRoles split on commas without trimming, so "a, b" gives "a" and " b"; a
 * missing header gives null.
 */
namespace AspNetCore.AuthLess
{
    using AspNetCore.AuthLess.Events;
    using System.Threading.Tasks;
    public class DefaultUserRolesResolver : IUserRolesResolver
    {
        public Task<System.Collections.Generic.IEnumerable<string>> GetUserRolesAsync(AuthLessContext context) => Task.FromResult<System.Collections.Generic.IEnumerable<string>>(((string)context.Request.Headers["X-UserRoles"])?.Split(','));
    }
}
