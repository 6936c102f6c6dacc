/*
 * Paged request keyed by a project puid, where Page defaults to 1 and Limit to 15.
 */
using MediatR;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries;
/// <summary>
/// 获取人员列表管理的项目，附带项目文件夹信息
/// </summary>
public class GetUsersProjectsQuery : IRequest<UsersProjectsResult>, IPageFilter
{
    public string ProjectPuid { get; set; }

    public int Page { get; set; } = 1;

    public int Limit { get; set; } = 15;
}
