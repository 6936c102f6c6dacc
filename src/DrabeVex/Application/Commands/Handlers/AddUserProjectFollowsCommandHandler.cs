/*
 * Records that the current user follows a project. The project is loaded first, and a failed
 * result with a message is returned if it does not exist. Otherwise a ProjectFollow row is
 * inserted, an in-process RefreshProjectIndexNotify is published for the project, and a
 * ProjectFollowedEvent is published on the event bus. An exception in any of these three steps
 * skips the steps after it and is only logged, so the caller still gets success.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Notifications;
using DrabeVex.Data;
using DrabeVex.Events;
using DrabeVex.Repositories;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class AddUserProjectFollowsCommandHandler
    : IRequestHandler<AddUserProjectFollowCommand, CommandResult> {
    private readonly IProjectRepository _repo;
    private readonly ICurrentUserService _currentUserService;
    private readonly IDateTime _time;
    private readonly IEventBus _bus;
    private readonly IPublisher _publisher;
    private readonly ILogger<AddUserProjectFollowsCommandHandler> _logger;

    public AddUserProjectFollowsCommandHandler(IProjectRepository repo, 
        ICurrentUserService currentUserService,
        ILogger<AddUserProjectFollowsCommandHandler> logger,
        IDateTime time,
        IEventBus bus,
        IPublisher publisher) {
        _repo = repo;
        _currentUserService = currentUserService;
        _time = time;
        _logger = logger;
        _bus = bus;
        _publisher = publisher;
    }

    public async Task<CommandResult> Handle(AddUserProjectFollowCommand request, CancellationToken cancellationToken) {
        var project = await _repo.GetProjectAsync(request.ProjectId);
        if (project is null) {
            // Only this not-found case yields a failed result; no other failure reaches the
            // caller.
            return new CommandResult("未能找到该项目！");
        }

        try {
            await _repo.InsertAsync(
                new ProjectFollow() { ProjectId = request.ProjectId, UserId = _currentUserService.UserId, CreatedOn = _time.Now });
            await _publisher.Publish(new RefreshProjectIndexNotify {
                ProjectId = project.Id
            }, cancellationToken);
            var e = new ProjectFollowedEvent { ProjectId = request.ProjectId, FollowedBy = _currentUserService.UserId };
            await _bus.PublishAsync(e, cancellationToken);
        }
        catch (Exception ex) {
            // The user id, project id and exception are logged as structured properties, with the
            // exception destructured through @.
            _logger.LogWarning("用户 {user} 添加项目 {id} 关注失败！: {@ex}", _currentUserService.UserId, request.ProjectId, ex);
        }

        return CommandResult.SuccessResult;
    }
}
