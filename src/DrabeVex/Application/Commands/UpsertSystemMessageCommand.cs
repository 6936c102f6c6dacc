using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

/// <summary>
/// Title defaults to the description text of MessageType.SystemMessage, so a caller may leave it
/// unset.
/// </summary>
public class UpsertSystemMessageCommand : IRequest, ICurrentUserId
{
    public string Title { get; set; } = MessageType.SystemMessage.GetDescription()!;

    /// <summary>
    /// Id is optional on this upsert command; the shown code does not decide between insert and
    /// update.
    /// </summary>
    public string? Id { get; set; }

    public string? CurrentUserId { get; set; }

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
    /// 消息内容
    /// </summary>
    public string? Content { get; set; }

    /// <summary>
    /// 是否发布
    /// </summary>
    public bool IsPublished { get; set; }
}
