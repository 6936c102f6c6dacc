using MediatR;
using DrabeVex.Data;
using DrabeVex.Domain;


namespace DrabeVex.Application.Queries;
/// <summary>
/// 根据 projectId 返回包含 projectId 的父级树(包含本身)
/// </summary>
[RequestPerformanceLogger(30000, LogLevel.Information)]
public class GetProjectParentIdTreeQuery : IRequest<IEnumerable<long>>
{
    /// <summary>
    /// 为空或 0 则返回树干根节点
    /// </summary>
    /// <value></value>
    public long[] Ids { get; set; } = [];
}
