/*
 * A parameterless request that starts a full user import.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

/// <summary>
/// 同步企业微信用户
/// </summary>
public class SyncWeWorkUsersCommand : IRequest
{
    public SyncWeWorkUsersCommand()
    {
    }
}
