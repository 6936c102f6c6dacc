namespace DrabeVex.Domain;

/// <summary>
/// IDM 数据
/// </summary>
public class IDMData<T>
{
    /// <summary>
    /// 成功或失败
    /// </summary>
    public string Status { get; set; } = "false";

    /// <summary>
    /// 错误消息
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// This has no description; it is kept as a list of integers exactly as received.
    /// </summary>
    public List<int> Cookie { get; set; }

    /// <summary>
    /// 错误代码
    /// </summary>
    public int? ReturnCode { get; set; }

    /// <summary>
    /// 数据内容
    /// </summary>
    public List<T> Results { get; set; }
}
