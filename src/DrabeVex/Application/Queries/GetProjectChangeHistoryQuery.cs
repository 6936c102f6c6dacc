using DrabeVex.Data;

namespace DrabeVex.Application.Queries;

/// <summary>
/// 获取项目审核历史
/// </summary>
public class GetProjectChangeHistoryQuery : IRequest<IEnumerable<AuditInfo>>
{
    /// <summary>
    /// 项目 Puid
    /// </summary>
    public string Puid { get; set; }

    /// <summary>
    /// Project puid whose audit history is returned.
    /// </summary>
    public GetProjectChangeHistoryQuery(string puid)
    {
        Puid = puid;
    }
}
