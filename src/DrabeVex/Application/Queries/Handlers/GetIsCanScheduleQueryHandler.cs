/*
 * Decides whether a user may schedule a project. It returns false when the project or its named
 * parent cannot be loaded, or when the project's status forbids scheduling or it shows as
 * completed or delay-completed. Otherwise the user qualifies as the project's manager or liable
 * person or, for a child project, through responsibility for the parent.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Database.Application;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Queries.Handlers;

public class GetIsCanScheduleQueryHandler: IRequestHandler<GetIsCanScheduleQuery, bool>
{
    private readonly IDbContext _db;
    private readonly ISender  _sender;
    private readonly ILogger<GetIsCanScheduleQueryHandler> _logger;

    public GetIsCanScheduleQueryHandler(IDbContext db, ISender sender, ILogger<GetIsCanScheduleQueryHandler>  logger)
    {
        _db = db;
        _sender = sender;
        _logger = logger;
    }

    public async Task<bool> Handle(GetIsCanScheduleQuery request, CancellationToken cancellationToken)
    {
        // This is set only by the parent checks, so it stays false for a project with no parent.
        var isResponsibleUser = false;
        using var conn = _db.GetConnection();
        var project = await _sender.Send(new GetWorkflowProjectModelByPuidQuery { ProjectPuid = request.ProjectPuid},cancellationToken);

        if (project == null)
        {
            _logger.LogWarning("待调度的计划: {id} 不存在", request.ProjectPuid);
            return false;
        }

        if (!project.ParentPuid.IsNullOrEmpty())
        {
            var parentProject = await _sender.Send(new GetWorkflowProjectModelByPuidQuery { ProjectPuid = project.ParentPuid},cancellationToken);

            if (parentProject == null)
            {
                _logger.LogWarning("待调度的计划 {title} 父项目不存在", project.Title);
                return false;
            }

            // The user counts as responsible for the parent when any non-deleted audit keyed by
            // the parent puid names them as responsible_person and its status is not -1.
            var exist = await conn.ExecuteScalarAsync<bool>(
                "select exists(select id from audit_info where data_key=@ProjectId and responsible_person=@UserId and status != -1 and is_deleted=false)",
                new { ProjectId = parentProject.Puid, UserId = request.UserId });
            if (exist || parentProject.PersonLiableId == request.UserId || parentProject.ManageBy == request.UserId)
            {
                isResponsibleUser = true;
            }
        }

        var isEndStatus = project.ShowStatus is ProjectShowStatus.Completed or ProjectShowStatus.DelayCompleted;

        // The status checks run after the parent lookup, so even a user responsible for the parent
        // is refused for an ended project.
        if (project.Status.IsCannotScheduleStatus() || isEndStatus)
        {
            return false;
        }

        if (isResponsibleUser)
        {
            return true;
        }

        return project.ManageBy == request.UserId || project.PersonLiableId == request.UserId;
    }
}
