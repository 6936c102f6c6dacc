/*
 * When a RemoveProjectIndexEvent arrives, removes or rewrites the project's index entry depending
 * on the project's level in the ProjectIdTree. Level 1 sends RemoveProjectIndexCommand, and any
 * other level sends WriteProjectIndexCommand for the same id.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

public class RemoveProjectIndexHandler :
    IEventConsumer<RemoveProjectIndexEvent>
{
    private readonly ISender _sender;
    private readonly ProjectIdTree _projectIdTree;

    public RemoveProjectIndexHandler(ISender sender, ProjectIdTree projectIdTree)
    {
        _sender = sender;
        _projectIdTree = projectIdTree; ;
    }
    public async Task ConsumeAsync(RemoveProjectIndexEvent message, CancellationToken cancellationToken = default)
    {
        var level = _projectIdTree.LevelOf(message.ProjectId);
        // For example, if LevelOf returns 2, the entry is rewritten instead of removed.
        if (level == 1)
        {
            await _sender.Send(new RemoveProjectIndexCommand() { Id = message.ProjectId }, cancellationToken);
        }
        else
        {
            await _sender.Send(new WriteProjectIndexCommand() { Id = message.ProjectId }, cancellationToken);
        }
    }
}
