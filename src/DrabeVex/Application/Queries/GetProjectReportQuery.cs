/*
 * Report request over a set of project ids, sorted by end date unless Order is set.
 */
using FluentValidation;
using MediatR;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries;

[RequestPerformanceLogger(30000, LogLevel.Information)]
public class GetProjectReportQuery : IRequest<IEnumerable<ProjectReport>>
{
    public long[] Ids { get; set; } = [];

    /// <summary>
    /// 是否使用默认条件（左边树进入的条件）
    /// </summary>
    public bool IsDefaultQuery { get; set; }


    public ProjectOrder Order { get; set; } = ProjectOrder.EndOn;

}

public class GetProjectReportQueryValidator : AbstractValidator<GetProjectReportQuery>
{
    public GetProjectReportQueryValidator()
    {
        // NotEmpty rejects both a null and an empty Ids array, so a query must name at least one
        // id.
        RuleFor(x => x.Ids).NotEmpty().WithMessage("请指定查询条件");
    }
}
