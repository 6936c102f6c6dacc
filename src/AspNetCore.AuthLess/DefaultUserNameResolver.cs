/*
 * Gives the raw X-UserName header as the user name, or null when the header is absent.
 */
namespace AspNetCore.AuthLess
{
    using AspNetCore.AuthLess.Events;
    using System.Threading.Tasks;

    public class DefaultUserNameResolver : IUserNameResolver
    {
        public Task<string> GetUserNameAsync(AuthLessContext context) => Task.FromResult((string)context.Request.Headers["X-UserName"]);
    }
}
