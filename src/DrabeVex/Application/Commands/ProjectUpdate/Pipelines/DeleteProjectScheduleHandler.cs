/*
 * Deletes the process schedule tied to an audit and then cancels that audit's workflow as deleted.
 * The request Id is an audit id: the schedule row is looked up by audit_id, and only when one
 * exists is it removed and a CancelWorkflowCommand sent; otherwise nothing happens. Success is
 * returned in both cases.
 */
using DrabeVex.Database;
using MediatR;
using Microsoft.Extensions.Logging;
using Dapper;

namespace DrabeVex.Application.Commands.ProjectUpdate.Pipelines
{
    /// <summary>
    /// 删除过程调度
    /// </summary>
    public class DeleteProjectScheduleHandler : IRequestHandler<DeleteProjectScheduleCommand, CommandResult>
    {
        readonly IDbContext _db;
        readonly ILogger<DeleteProjectScheduleHandler> _logger;
        readonly ISender _sender;

        public DeleteProjectScheduleHandler(IDbContext db, ILogger<DeleteProjectScheduleHandler> logger, ISender sender)
        {
            _db = db;
            _logger = logger;
            _sender = sender;
        }

        public async Task<CommandResult> Handle(DeleteProjectScheduleCommand request, CancellationToken cancellationToken)
        {
            return await CancelProjectScheduleAsync(request.Id, request.CurrentUserId);
        }

        async Task<CommandResult> CancelProjectScheduleAsync(string scheduleId, string userId)
        {
            const string sql = "select id from project_schedule where audit_id=@AuditId";
            // When no row matches, the scalar comes back as 0, which the check below treats as no
            // schedule.
            var id = await _db.GetConnection().ExecuteScalarAsync<long>(sql, new { AuditId = scheduleId });
            if (id > 0)
            {
                //删除关联项目之前创建的过程调度
                const string delProjectSchedule = "delete from project_schedule where id=@ScheduleId";
                // The schedule row is deleted first, then the workflow cancel is awaited with
                // ShouldNotThrowWhenInvalid set, and its result is not inspected.
                await _db.GetConnection().ExecuteAsync(delProjectSchedule, new { ScheduleId = id });
                _logger.LogInformation("开始处理 {user} 删除过程调度 {audit} 请求", userId, scheduleId);
                //删除流程
                await _sender.Send(
                    new CancelWorkflowCommand
                    {
                        WorkflowId = scheduleId,
                        IsDeleted = true,
                        ShouldNotThrowWhenInvalid = true,
                        UserId = userId,
                        Remark = "管理员删除"
                    });
            }

            return CommandResult.SuccessResult;
        }
    }
}
