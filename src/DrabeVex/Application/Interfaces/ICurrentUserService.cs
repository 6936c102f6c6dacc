/*
 * Gives a read-only view of the current user: id, avatar, admin flag and roles.
 */
namespace DrabeVex.Application.Interfaces
{
    public interface ICurrentUserService
    {
        string UserId { get; }

        string Avatar { get; }

        bool IsAdmin { get; }

        string[] Roles { get; }
    }
}
