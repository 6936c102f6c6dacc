using DrabeVex.Events;
using MediatR;

namespace DrabeVex.Application.Commands;

/// <summary>
/// 同步飞书用户
/// </summary>
public class SyncFeiShuUsersCommand : IRequest
{

}
