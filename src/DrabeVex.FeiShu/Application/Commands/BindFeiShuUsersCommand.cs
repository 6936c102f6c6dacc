/*
 * Requests FeiShu binding for the given system user ids, passed as a params list.
 */
using DrabeVex.Events;
using MediatR;

namespace DrabeVex.Application.Commands;

public class BindFeiShuUsersCommand : IRequest
{

    public string[] UserIds { get; set; }
    public BindFeiShuUsersCommand(params string[] userIds)
    {
        UserIds = userIds;
    }
}
