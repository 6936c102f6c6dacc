/*
 * Supplies role claim values; a null or empty sequence adds no role claims.
 */
namespace AspNetCore.AuthLess
{
    using AspNetCore.AuthLess.Events;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IUserRolesResolver
    {
        Task<IEnumerable<string>> GetUserRolesAsync(AuthLessContext context);
    }
}
