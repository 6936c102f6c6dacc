namespace DrabeVex.Events;

/// <summary>
/// 组织用户数据同步类型
/// </summary>
public enum IdmRefreshType
{
    /// <summary>
    /// 组织
    /// </summary>
    Org,
    
    /// <summary>
    /// 用户
    /// </summary>
    User,
}
