/*
 * Report search requests over SearchProjectsRequest filters: one returns matching project ids and
 * carries AncestorIds, the other returns a count and has a project-center flag.
 */
using MediatR;
using DrabeVex.Data;
using DrabeVex.Domain;


namespace DrabeVex.Application.Queries;

[RequestPerformanceLogger(10000)]
public class SearchProjectReportsQuery : SearchProjectsRequest, IRequest<IEnumerable<long>>
{
    public long[] AncestorIds { get; set; }
}

[RequestPerformanceLogger(10000)]
public class SearchProjectReportsCountQuery : SearchProjectsRequest, IRequest<int>
{    
    /// <summary>
    /// 是否是项目中心搜索
    /// </summary>
    /// <value></value>
    public bool IsProjectCenterSearch { get; set; }
}
