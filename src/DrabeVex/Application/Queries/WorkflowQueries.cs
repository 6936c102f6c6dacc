using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 获取机构信息
    /// </summary>
    public class GetOrganizationQuery : IRequest<OrganizationInfo>
    {
        /// <summary>
        /// Holds the number of the organisation to look up.
        /// </summary>
        public GetOrganizationQuery(string orgNumber)
        {
            OrgNumber = orgNumber;
        }

        /// <summary>
        /// 机构编号
        /// </summary>
        public string OrgNumber { get; set; }
    }

    /// <summary>
    /// 获取机构下项目列表
    /// </summary>
    public class GetOrganizationsProjectsQuery :
        IRequest<OrganizationsProjectsResult>, IPageFilter
    {
        /// <summary>
        /// 项目Puid
        /// </summary>
        public string ProjectPuid { get; set; }

        /// <summary>
        /// 默认分页起始页码
        /// </summary>
        public int Page { get; set; } = 1;

        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int Limit { get; set; } = 15;
    }
}
