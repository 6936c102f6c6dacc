/*
 * Carries a project search request, a file name and the acting user's id as a MediatR request with
 * no response value.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

[RequestPerformanceLogger(false)]
public class EmailReportCommand : IRequest, ICurrentUserId
{
    public string CurrentUserId { get; set; } = default!;

    public Queries.SearchProjectsRequest Request { get; set; } = default!;

    public string FileName { get; set; } = default!;
}
