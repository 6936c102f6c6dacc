/*
 * Cancels a project's pending process-schedule workflows. The handler first loads the acting user.
 * It then finds every non-deleted ProcessSchedule audit record for the project puid whose status
 * is not Approved. For each record it sends one CancelWorkflowCommand through the actor service.
 * The remark, delete flag and causing workflow id from the request are copied unchanged into every
 * command.
 */
using Dapper;
using DrabeVex.Actors;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class CancelProjectScheudleHandler(IDbContext db, ILogger<CancelProjectScheudleHandler> logger, IActorService actor) : IRequestHandler<CancelProjectScheduleCommand>
{
    private readonly IDbContext _db = db;
    private readonly ILogger<CancelProjectScheudleHandler> _logger = logger;
    private readonly IActorService _actor = actor;

    public async Task Handle(CancelProjectScheduleCommand request, CancellationToken cancellationToken)
    {
        _logger.LogInformation("开始处理项目 {puid} 的未完成过程调度: {@data}", request.ProjectPuid, request);

        // Only user_id and name are selected into PersonItem, and its UserId becomes the canceller
        // named on each command.
        var user = await _db.GetConnection()
            .QueryFirstOrDefaultAsync<PersonItem>("select user_id, name from user_info where user_id = @UserId", new
            {
                UserId = request.CurrentUserId
            });

        await CancelProcessSchedules(request.ProjectPuid, user, request.Remark, request.IsDelete, request.CausingWorkflowId);
    }

    private async Task CancelProcessSchedules(string puid, PersonItem user, string remark, bool isDeleted, string causingWorkflowId = "")
    {
        // Records are matched by DataKey equal to the project puid, and only their Ids are read,
        // each Id serving as the workflow id to cancel.
        var auditIds = await _db.GetConnection()
            .Where<AuditInfo>(ai => ai.DataKey == puid)
            .And(ai => ai.AuditType == AuditType.ProcessSchedule)
            .And(ai => ai.IsDeleted == false)
            .And(ai => ai.Status != AuditStatus.Approved) //通过的不能取消 
            .QueryAsync(ai => ai.Id);

        foreach (var auditId in auditIds)
        {
            CancelWorkflow(auditId, user, remark, isDeleted, causingWorkflowId);
        }
    }

    private void CancelWorkflow(string auditId, PersonItem user, string remark, bool isDeleted, string causingWorkflowId = "")
    {
        // Every command built here carries ShouldNotThrowWhenInvalid = true, whichever audit id it
        // targets.
        var cmd = new CancelWorkflowCommand
        {
            WorkflowId = auditId,
            UserId = user.UserId,
            ShouldNotThrowWhenInvalid = true,
            Remark = remark,
            CausingWorkflowId = causingWorkflowId,
            IsDeleted = isDeleted
        };

        // Commands go out one per audit id, and the handler does not wait on or inspect what the
        // actor service does with them.
        _actor.Send(cmd);
    }
}
