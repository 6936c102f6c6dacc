/*
 * Applies user actions on an approval: approve, recall, reject, transfer, abandon and reset. Each
 * action loads the stored AuditInfo by the command's Id, folds in the command's changes and sends
 * the matching inner workflow command through the mediator. A missing record throws
 * NotFoundException before anything is sent. OnApply replies with an empty ActorResult on success,
 * including for unrecognised messages, and with the exception inside an ActorResult on failure.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using MediatR;
using Proto;
using Dapper.Smoothie;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Data;
using Proto.Mailbox;
using Dapper;
using DrabeVex.Database;

namespace DrabeVex.Actors;

public class WorkflowActor : PersistActor
{
    private readonly IMediator _mediator;
    private readonly IDbContext _db;
    private readonly ILogger<WorkflowActor> _logger;

    public WorkflowActor(IMediator mediator,
        IDbContext db,
        IActorProvider provider,
        ILogger<WorkflowActor> logger) : base(provider, logger)
    {
        _mediator = mediator;
        _db = db;
        _logger = logger;
    }

    /// <summary>
    /// 获取并检查流程数据是否存在
    /// </summary>
    /// <exception cref="NotFoundException"></exception>
    private async Task<AuditInfo> GetAndCheckWorkflowExistence(string id)
    {
        // The connection is disposed when the method returns, before the loaded record is used.
        using var conn = _db.GetConnection();
        var workflow = await conn.GetAsync<AuditInfo>(id);
        if (workflow == null)
        {
            throw new NotFoundException($"ID 为 {id} 的审批数据不存在");
        }
        return workflow;
    }

    private async Task ProcessMessageAsync(object message)
    {
        switch (message)
        {
            case ApproveCommand cmd:
                {
                    var workflow = await GetAndCheckWorkflowExistence(cmd.Id);

                    // The command's Attachments and Data replace the stored values only when
                    // supplied; a null keeps what is stored.
                    if (cmd.Attachments != null)
                        workflow.Attachments = cmd.Attachments;

                    if (cmd.Data != null)
                        workflow.Data = cmd.Data;

                    // If the stored Flow is null, the null-conditional leaves it null and the
                    // command's Flow is not applied; otherwise Merge combines the two.
                    workflow.Flow = workflow.Flow?.Merge(cmd.Flow);

                    await _mediator.Send<WorkflowUserApproveCommand>(
                        new WorkflowUserApproveCommand
                        {
                            DirectEndFlow = cmd.DirectEndFlow,
                            Workflow = workflow,
                            Remark = cmd.Remark,
                            UserId = cmd.UserId,
                            IsFromMobile = cmd.IsFromMobile
                        });

                    break;
                }

            case RecallCommand cmd:
                {
                    var workflow = await GetAndCheckWorkflowExistence(cmd.Id);

                    // Recall and abandon map the command's fields across and attach the loaded
                    // record without touching its flow.
                    var c = cmd.FastMapTo<WorkflowUserRecallCommand>();
                    c.Workflow = workflow;

                    await _mediator.Send(c);

                    break;
                }

            case RejectCommand cmd:
                {
                    var workflow = await GetAndCheckWorkflowExistence(cmd.Id);

                    workflow.Flow = workflow.Flow?.Merge(cmd.Flow);

                    var c = cmd.FastMapTo<WorkflowUserRejectCommand>();
                    c.Workflow = workflow;

                    await _mediator.Send(c);

                    break;
                }

            case TransferCommand cmd:
                {
                    var workflow = await GetAndCheckWorkflowExistence(cmd.Id);

                    workflow.Flow = workflow.Flow?.Merge(cmd.Flow);

                    var c = cmd.FastMapTo<WorkflowTransferCommand>();
                    c.Workflow = workflow;
                    // Remark is assigned explicitly after the mapping, so the transfer carries it
                    // whatever the mapper copies.
                    c.Remark = cmd.Remark;

                    await _mediator.Send(c);

                    break;
                }

            case AbandonCommand cmd:
                {
                    var workflow = await GetAndCheckWorkflowExistence(cmd.Id);

                    var c = cmd.FastMapTo<WorkflowAbandonCommand>();
                    c.Workflow = workflow;

                    await _mediator.Send(c);

                    break;
                }

            case ResetCommand cmd:
                {
                    var workflow = await GetAndCheckWorkflowExistence(cmd.Id);

                    // Reset passes only the record and the acting user; no other field of the
                    // command goes along.
                    await _mediator.Send(new WorkflowResetCommand { Workflow = workflow, UserId = cmd.UserId });

                    break;
                }
        }
    }

    public override async Task OnApply(object message, IContext context)
    {
        _logger.LogInformation("{actor} 开始处理工作流审批 {@message}", ActorId, message);

        try
        {
            await ProcessMessageAsync(message);
            // The success reply is sent only after the inner command completes, so a caller
            // awaiting it sees the change already done.
            context.Respond(new ActorResult());
        }
        catch (Exception ex)
        {
            _logger.LogError("流程处理异常: {@ex}", ex);
            // Failures, including NotFoundException, travel back in ActorResult.Exception instead
            // of escaping the actor.
            context.Respond(new ActorResult() { Exception = ex });
        }

        _logger.LogInformation("{actor} 完成处理工作流审批", ActorId);
    }
}
