/*
 * Replaces the attachment list of an existing audit workflow, and only admin users may do this.
 * The handler checks the caller's admin status and loads the workflow by AuditId. It then logs the
 * change and writes a user log whose remark holds the previous attachments as JSON. Finally it
 * saves the new list.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class UpdateWorkflowAttachmentsCommandHandler : IRequestHandler<UpdateWorkflowAttachmentsCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly IIdentityService _identityService;
    private readonly ILogger<UpdateWorkflowAttachmentsCommandHandler> _logger;
    private readonly ISender _sender;

    public UpdateWorkflowAttachmentsCommandHandler(IDbContext db, ISender sender, IIdentityService identityService, ILogger<UpdateWorkflowAttachmentsCommandHandler> logger, IDateTime time)
    {
        _db = db;
        _time = time;
        _logger = logger;
        _identityService = identityService;
        _sender = sender;
    }

    public async Task Handle(UpdateWorkflowAttachmentsCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();

        // 检查权限 管理员
        var user = await _identityService.GetUserAsync(request.UserId);

        // A non-admin caller or a missing workflow stops the handler with PreconditionException
        // before anything is logged or written.
        if (!user.IsAdmin())
        {
            throw new PreconditionException("权限不足");
        }

        var workflow = await conn.GetAsync<AuditInfo>(request.AuditId);
        if(workflow == null)
        {
            throw new PreconditionException($"待更新的工作流 {request.AuditId} 不存在");
        }

        _logger.LogInformation("管理员: {user} 更新了流程 {id} 的附件 {@new} 为 {@old}", user.UserId, workflow.Id, workflow.Attachments, request.Attachments);
        // The user log is sent before Attachments is overwritten, so its remark keeps the old
        // value.
        await _sender.Send(new CreateUserLogCommand
        {
            UserId = user.UserId,
            Type = UserLogType.WorkflowAttachmentUpdation,
            DataKey = workflow.Id,
            Desc = "更新流程附件",
            Remark = workflow.Attachments.ToJson(),
        }, cancellationToken);

        workflow.Attachments = request.Attachments;
        // The whole row is written back, with only Attachments changed.
        await conn.UpdateAsync(workflow);
    }
}
