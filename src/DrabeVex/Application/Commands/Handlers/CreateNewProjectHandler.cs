/*
 * Creates one project for a user. A uniqueness check is sent through the mediator first, then an
 * actor stores the project, and only after that succeeds are the receipt event, the index refresh
 * and the statistics update sent. A failure returns a null id with a message, and success returns
 * the new id with a null message.
 */
using NorvoRix.Actors;
using DrabeVex.Actors;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Notifications;
using DrabeVex.Domain;
using DrabeVex.Events;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// 创建新项目
/// </summary>
public class CreateNewProjectHandler : IRequestHandler<CreateNewProjectCommand, (long? ProjectId, string? Message)>
{
	private readonly INorvoRixActorService _actor;
	private readonly ISender _sender;
	private readonly IEventBus _bus;
	public CreateNewProjectHandler(INorvoRixActorService actor, ISender sender, IEventBus bus)
	{
		_actor = actor;
		_sender = sender;
		_bus = bus;
	}

	public async Task<(long? ProjectId, string? Message)> Handle(CreateNewProjectCommand request, CancellationToken cancellationToken)
	{
		return await CreateProjectAsync(request.Project, request.UserId);
	}

	private async Task<(long? ProjectId, string? Message)> CreateProjectAsync(IProject project, string userId)
	{
		// Checks the single project through the same batch uniqueness command; an invalid result
		// returns its message and creates nothing.
		var check = await _sender.Send<ProjectsCheckResult>(new CheckProjectUniquenessCommand
		{
			Projects = new IProject[] { project },
			CurrentUserId = userId
		});

		if (check.IsInvalid)
		{
			return (null, check.Message);
		}

		//OK

		//创建项目数据
		var rlt = await _actor.RequestAsync<NewProjectActor, NewProjectResponse>(project.MapTo<NewProjectRequest>());
		// An actor error returns here, before any event is published, so a failed create sends no
		// receipt, index refresh or statistics update.
		if (rlt.Error != null) return (null, rlt.Error);
		var projectId = rlt.Id;

		//通知可以删除项目的校验记录了
		await _bus.PublishAsync(new CreateProjectReceiptEvent()
		{
			ProjectPuid = project.Puid,
			IssuedByUserId = project.CreatedBy
		});

		//刷新项目搜索索引
		_actor.Publish(new RefreshProjectIndexNotify { ProjectId = projectId });

		//更新项目上次的统计
		_actor.Send<ProjectLightActor>(new UpdateProjectLightMessage { ProjectId = projectId });

		// The id is returned after the receipt event is awaited; the index refresh and statistics
		// messages are issued without awaiting.
		return (projectId, null);
	}
}
