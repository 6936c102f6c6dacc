/*
 * Passes approved issue-projects events on to the actor service as an IssueProjectsRequest that
 * wraps the whole event. A ProjectIssue approval and a ProjectChange approval are logged with
 * different messages.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Actors;
using DrabeVex.Actors.Messages;
using DrabeVex.Events;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

public class IssuesProjectsApprovedHandler(ILogger<IssuesProjectsApprovedHandler> logger, IActorService actor)
    : IEventConsumer<IssueProjectsEvent>
{
    /// <summary>
    /// Both approval types start the same project issuing; any other audit type is ignored.
    /// </summary>
    public Task ConsumeAsync(IssueProjectsEvent message, CancellationToken cancellationToken = default)
    {
        switch (message.AuditType)
        {
            case AuditType.ProjectIssue:
                logger.LogInformation("收到项目下发审批通过事件: {@message}", message);

                actor.IssueProjects(new IssueProjectsRequest { Event = message });

                break;
            case AuditType.ProjectChange:
                logger.LogInformation("收到项目变更审批通过事件: {@message}", message);
                actor.IssueProjects(new IssueProjectsRequest { Event = message });

                break;
        }

        // The method does no asynchronous work of its own, so it returns an already completed task
        // and never reads cancellationToken.
        return Task.CompletedTask;
    }
}
