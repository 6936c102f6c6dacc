namespace DrabeVex.Application;

/// <summary>
/// Used for bulk actions that take several users at once.
/// </summary>
public interface IUserIdListRequest
{
    /// <summary>
    /// 用户userId表单列表， 多选操作的时候使用
    /// </summary>
    IEnumerable<string> UserIds { get; set; }
}
