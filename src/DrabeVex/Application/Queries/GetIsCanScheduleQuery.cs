/*
 * Keyed by project PUID and user id, and answered with a boolean.
 */
using MediatR;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 查询进度是否显示
    /// </summary>
    public class GetIsCanScheduleQuery : IRequest<bool>
    {
        public string ProjectPuid { get; set; }
        public string UserId { get; set; }
    }
}
