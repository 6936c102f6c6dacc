/*
 * Supplies the name claim's value; null or empty adds no claim.
 */
namespace AspNetCore.AuthLess
{
    using AspNetCore.AuthLess.Events;
    using System.Threading.Tasks;

    public interface IUserNameResolver
    {
        Task<string> GetUserNameAsync(AuthLessContext context);
    }
}
