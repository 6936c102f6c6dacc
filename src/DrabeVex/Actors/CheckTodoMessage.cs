namespace DrabeVex.Actors;

/// <summary>
/// 检测 OA 待办是否需要重发
/// </summary>
public class CheckTodoMessage
{
    /// <summary>
    /// 空时检测全员待办
    /// </summary>
    public string? UserId { get; set; }
}
