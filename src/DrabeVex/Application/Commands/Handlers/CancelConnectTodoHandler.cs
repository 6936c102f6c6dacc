/*
 * Cancels the connected-receipt to-do for one approval and one user. It hands the actor service an
 * update that marks that user's task abandoned. Then, for a finished receipt-type approval whose
 * receive type differs from its own type, it finds the user's newest undeleted receive to-do with
 * status Done and asks the actor to eliminate it. A command with no Workflow only logs a warning.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class CancelConnectTodoHandler : IRequestHandler<CancelConnectTodoCommand>
{
    private readonly IDbContext _db;
    private readonly IActorService _actor;

    private readonly ILogger<CancelConnectTodoHandler> _logger;

    public CancelConnectTodoHandler(IActorService actor, ILogger<CancelConnectTodoHandler> logger, IDbContext db)
    {
        _db = db;
        _logger = logger;
        _actor = actor;
    }

    public async Task Handle(CancelConnectTodoCommand request, CancellationToken cancellationToken)
    {
        _logger.LogInformation("收到关联回执待办清理任务: {@data}", request);
        await ResendReceiptTaskAsync(request);
        _logger.LogInformation("完成关联回执待办清理任务");
    }

    /// <summary>
    /// Does the whole cancellation. A null Workflow logs a warning and returns before either step,
    /// so neither the task update nor the to-do cleanup runs.
    /// </summary>
    private async Task ResendReceiptTaskAsync(CancelConnectTodoCommand request)
    {
        var workflow = request.Workflow;
        if (workflow == null)
        {
            _logger.LogWarning("待取消待办的流程不存在: {@task}", request);
            return;
        }

        // Sent without awaiting; cancels the task and eliminates its to-do for the current user.
        _actor.Update(new UpdateTaskInfoCommand()
        {
            Workflow = workflow,
            UserId = request.CurrentProcessUserId,
            ShouldEliminateTodo = true,
            Status = TaskInfoStatus.Abandoned
        });

        // Uses the same CurrentProcessUserId as the task update, so only that user's receive to-do
        // is searched.
        await ClearReceiveTodo(workflow, request.CurrentProcessUserId);
    }

    private async Task ClearReceiveTodo(AuditInfo wf, string userId)
    {
        // Only a receipt-type approval that is no longer in progress can have a leftover receive
        // to-do.
        if (wf.AuditType.IsReceiptType(true)
            && wf.Status != AuditStatus.Reviewing)
        {
            // When the receive type equals the approval's own type, no query runs and nothing is
            // sent.
            var receiveType = wf.AuditType.GetReceiveType();
            if (receiveType != wf.AuditType)
            {
                // 如果本来是回执类型, 审批通过时待办已被清除
                var todo = await _db.GetConnection("Default").Where<TodoInfo>(todo => todo.Type == receiveType)
                    .And(todo => todo.AuditId == wf.Id)
                    .And(todo => todo.UserId == userId)
                    .And(todo => todo.IsDeleted == false)
                    .And(todo => todo.Status == TodoStatus.Done)
                    .OrderByDescing(w => w.Id)
                    .Limit(1)
                    .FirstOrDefaultAsync();
                // Ordering by Id descending with Limit(1) yields only the highest-Id match; with
                // no match, nothing is sent.
                if (todo is not null)
                {
                    _actor.Send(new EliminateOATaskCommand(todo.UserId, todo.Id));
                }
            }
        }
    }
}
