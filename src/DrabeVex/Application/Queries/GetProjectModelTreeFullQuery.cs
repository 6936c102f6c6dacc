/*
 * Request for the project tree under Id as center models, with an optional schedule flag and a
 * SubIds list.
 */
using MediatR;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries;

/// <summary>  
/// 后台任务主动调用，后台加入缓存供用户使用
/// </summary>  
[RequestPerformanceLogger(10000)]
public class GetProjectModelTreeFullQuery : IRequest<IEnumerable<IProjectCenterModel>>
{
    public long Id { get; set; }

    public bool IncludeSchedule { get; set; }

    public long[] SubIds { get; set; }
}
