/*
 * MediatR command with no response that carries an optional target user id.
 */
using MediatR;

namespace DrabeVex.Application;

public class ReceiveAllTodosCommand: IRequest
{
    /// <summary>
    /// 指定用户推送，如果不传，将以当前登录用户作为条件
    /// </summary>
    public string UserId { get; set; }
}
