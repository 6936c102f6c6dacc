/*
 * Pairs the shared Code and Msg result with a message-details Data payload.
 */
namespace DrabeVex.FeiShu.Models;

/// <summary>
/// 飞书消息结果数据
/// </summary>
public record FeiShuMessageResult : FeiShuResult
{
    public FeiShuMessageDetails Data { get; set; }
}
