using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

/// <summary>
/// Sends one message to every account in UserIds; Type and ContentType are value types and default
/// to their zero member when unset.
/// </summary>
public class CreateUserMessageCommand : IRequest, ICurrentUserId
{
    public string? CurrentUserId { get; set; }
    /// <summary>
    /// 消息类型
    /// </summary>
    public MessageType Type { get; set; }

    /// <summary>
    /// 内容类型
    /// </summary>
    public MessageContentType ContentType { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string? Remark { get; set; }

    /// <summary>
    /// 访问地址
    /// </summary>
    public string? Url { get; set; }

    /// <summary>
    /// 消息数据
    /// </summary>
    public string? Data { get; set; }

    /// <summary>
    /// 消息标题
    /// </summary>
    public string? Title { get; set; }

    /// <summary>
    /// 消息内容
    /// </summary>
    public string? Content { get; set; }

    /// <summary>
    /// Declared non-nullable but defaults to null, so a caller must always assign it.
    /// </summary>
    public string[] UserIds { get; set; } = null!;
}
