/*
 * Looks up a user by id, returning just the display name or the full IUserInfo.
 */
using DrabeVex.Domain;
using System.Threading.Tasks;

namespace DrabeVex.Application
{
    public interface IIdentityService
    {
        Task<string> GetUserNameAsync(string userId);

        Task<IUserInfo> GetUserAsync(string userId);
    }
}
