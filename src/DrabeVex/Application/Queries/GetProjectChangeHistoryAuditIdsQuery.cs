namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 获取项目审核历史的 Ids
    /// </summary>
    public class GetProjectChangeHistoryAuditIdsQuery : IRequest<string[]>
    {
        /// <summary>
        /// 项目 Puid
        /// </summary>
        public string Puid { get; set; }

        /// <summary>
        /// Returns only the audit ids of the project history, not the full records.
        /// </summary>
        public GetProjectChangeHistoryAuditIdsQuery(string puid)
        {
            Puid = puid;
        }
    }
}
