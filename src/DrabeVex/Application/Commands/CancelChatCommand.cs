/*
 * MediatR request with no result that names a chat room, the initiating account, and whether the
 * request came from a mobile client.
 */
using System.ComponentModel;
using NorvoRix.Actors;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands
{
    public class CancelChatCommand : IRequest
    {
        [Description("聊天室 ID")] public string Id { get; set; } = null!;
        [Description("发起人账号")] public string UserId { get; set; } = null!;

        public bool IsFromMobile { get; set; }
    }
}
