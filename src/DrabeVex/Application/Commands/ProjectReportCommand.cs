/*
 * Declares three MediatR requests with no response value: two carry no data and act as bare
 * triggers, while the insert request carries a project id and hashes by it.
 */
using Proto;
using Proto.Router;
using NorvoRix.Actors;
using DrabeVex.Actors;
using MediatR;
using FluentScheduler;

namespace DrabeVex.Application.Commands;

public class RefreshClosedProjectReportsCommand : IRequest
{
}

public class InsertClosedProjectReportCommand : IRequest, IActorHash
{
    public long ProjectId { get; set; }

    public string HashBy() => ProjectId.ToString();
}

[RequestPerformanceLogger(false)]
public class RefreshProjectReportCommand : IRequest
{
}
