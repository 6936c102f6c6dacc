/*
 * Two MediatR requests with no result value: one changes a user's avatar and, through
 * ICurrentUserId, also carries the id of the user making the change; the other describes one user
 * log entry.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands
{

    public class UpdateUserAvatarCommand : IRequest, ICurrentUserId
    {
        public string CurrentUserId { get; set; }
        public string UserId { get; set; }
        public string Avatar { get; set; }
    }

    public class CreateUserLogCommand : IRequest
    {
        public UserLogType Type { get; set; }
        public string DataKey { get; set; }
        public string Desc { get; set; }
        public string Remark { get; set; }
        public string UserId { get; set; }
    }
}
