/*
 * Exposes one settable string holding the current user's id.
 */
namespace DrabeVex.Application.Interfaces
{
    public interface ICurrentUserId
    {
        string CurrentUserId { get; set; }
    }
}
