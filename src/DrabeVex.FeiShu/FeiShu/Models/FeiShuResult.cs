namespace DrabeVex.FeiShu.Models;

/// <summary>
/// 结果数据
/// </summary>
public record FeiShuResult
{
    public int Code { get; set; }

    /// <summary>
    /// Only a zero code counts as success; any other code means Msg holds the error.
    /// </summary>
    public bool IsSuccessful()
    {
        return Code == 0;
    }

    /// <summary>
    /// 错误信息
    /// </summary>
    public string Msg { get; set; }
}

/// <summary>
/// 结果数据
/// </summary>
public record FeiShuResult<T>
{
    /// <summary>
    /// Same success rule as the non-generic result; Data may be null even on success.
    /// </summary>
    public int Code { get; set; }

    public bool IsSuccessful()
    {
        return Code == 0;
    }

    /// <summary>
    /// 错误信息
    /// </summary>
    public string Msg { get; set; }

    /// <summary>
    /// 返回的数据
    /// </summary>
    public T? Data { get; set; }
}

/// <summary>
/// 页面请求结果数据
/// </summary>
public record FeiShuPageResult<T> : FeiShuResult
{
    /// <summary>
    /// 分页数据
    /// </summary>
    public FeiShuPageData<T> Data { get; set; }
}

/// <summary>
/// 分页数据
/// </summary>
public record FeiShuPageData<T>
{
    /// <summary>
    /// When true, pass PageToken back to fetch the next page.
    /// </summary>
    public bool HasMore { get; set; }

    public string PageToken { get; set; }

    /// <summary>
    /// 返回对象
    /// </summary>
    public IEnumerable<T> Items { get; set; } = Enumerable.Empty<T>();
}
