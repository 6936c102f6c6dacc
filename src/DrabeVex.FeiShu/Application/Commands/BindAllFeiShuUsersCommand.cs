using DrabeVex.Events;
using MediatR;

namespace DrabeVex.Application.Commands;

/// <summary>
/// 绑定系统所有用户到飞书
/// </summary>
public class BindAllFeiShuUsersCommand : IRequest
{

}
