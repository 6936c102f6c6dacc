/*
 * Saves an audit's workflow, data and attachments. One handler serves three requests. A
 * SaveCommand first connects receipt data when it updates a receipt-type audit, then syncs project
 * attribute names for types that are not receipts, and finally saves through the actor service. A
 * SaveAuditDataCommand loads the stored workflow, overlays the new data, marks update mode and
 * sends it again as a SaveCommand. A NewIssueWorkflowCommand gets a new code, may tag the audit's
 * source, saves an empty ProjectIssue audit and returns the new id.
 */
using FluentValidation;
using DrabeVex.Actors;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Models;
using DrabeVex.Application.Queries;
using System.ComponentModel;

namespace DrabeVex.Application.Commands;

public class SaveCommand : IRequest, IAuditInfo, NorvoRix.Actors.IActorHash
{
    [Description("审批类型")]
    public AuditType AuditType { get; set; }

    [Description("审批主题")]
    public string Title { get; set; }

    [Description("审批 ID")]
    public string Id { get; set; }

    [Description("审批前端 URL 地址")]
    public string Url { get; set; }

    [Description("工作流数据")]
    public WorkflowSteps? Flow { get; set; }

    [Description("附件数据")]
    public WorkflowAttachmentData? Attachments { get; set; }

    [Description("审批数据")]
    public WorkflowData? Data { get; set; }

    [Description("关联回执流程ID")]
    public string[] ConnectedAuditIds { get; set; } = Array.Empty<string>();

    public string UserId { get; set; }

    public string ResponsiblePerson { get; set; }

    [Description("意见说明")]
    public string Remark { get; set; }

    /// <summary>
    /// Starts false and is set only through EnableUpdateMode; the handler's receipt-connect step
    /// runs only when it is true.
    /// </summary>
    private bool _isUpdate = false;

    public void EnableUpdateMode()
    {
        _isUpdate = true;
    }

    public bool IsUpdate()
    {
        return _isUpdate;
    }

    /// <summary>
    /// Saves for the same audit Id give the same hash.
    /// </summary>
    public string HashBy()
    {
        return Id;
    }
}

public class SaveCommandValidator: AbstractValidator<SaveCommand>
{
    public SaveCommandValidator()
    {
        // These rules check for null only, so an empty Title or Id still passes.
        RuleFor(x=>x.Title).NotNull().WithMessage("标题不能为空");
        RuleFor(x => x.AuditType).NotNull().WithMessage("流程类型不能为空");
        RuleFor(x => x.Id).NotNull().WithMessage("ID 不能为空");
    }
}


public class SaveCommandHandler : IRequestHandler<SaveCommand> ,
    IRequestHandler<SaveAuditDataCommand>,
    IRequestHandler<NewIssueWorkflowCommand,string>
{
    private readonly IActorService _actor;
    private readonly ISender _sender;


    public SaveCommandHandler(IActorService actor, ISender sender)
    {
        _actor = actor;
        _sender = sender;
    }
    public async Task Handle(SaveCommand request, CancellationToken cancellationToken)
    {

        // Receipt connect runs only in update mode; a missing Data or ReceiptData leaves
        // CompleteType at the enum default and DelayEndTime null.
        if (request.AuditType.IsReceiptType(false) && request.IsUpdate()) //如果是回执或交办流程
        {
            await _sender.Send(new ConnectReceiptCommand
            {
                AuditId = request.Id,
                UserId = request.UserId,
                Type = request.Data?.ReceiptData?.CompleteType ?? default,
                DelayEndTime = request.Data?.ReceiptData?.DelayEndTime,
                ConnectedAuditIds = request.ConnectedAuditIds
            }, cancellationToken);
        }
        
        if (!request.AuditType.IsReceiptType(true))//如果不是【回执/交办/签报】则同步项目属性名称
        {
            // Projects can be null here when Data is null, and are passed on as they are.
            await _sender.Send(new SyncProjectAttributeNamesCommand(request.Data?.Projects), cancellationToken);
        }
        
        // The actor save runs only after the connect and sync requests have completed.
        await _actor.SaveAsync(request);
    }


    public async Task Handle(SaveAuditDataCommand request, CancellationToken cancellationToken)
    {
        // If no workflow is found, the method returns without saving anything.
        var model = await _sender.Send(new GetWorkflowInfoQuery()
        {
            Id = request.AuditId,
            CurrentUserId = request.CurrentUserId
        });

        var data = new SaveCommand();

        if (model is not null)
        {
            // Stored values are mapped first and then overridden, so the request's data, id and
            // user win; Title is replaced only when the new one is not blank.
            model.MapTo(data);

            if (request.Title.IsNotNullAndWhiteSpace())
            {
                data.Title = request.Title;
            }

            data.Data = request.Data;
            data.EnableUpdateMode();
            data.Id = request.AuditId;
            data.UserId = request.CurrentUserId;
            // Goes back through the sender, so it takes the SaveCommand path above, with update
            // mode already on.
            await _sender.Send(data);
        }
    }

    public async Task<string> Handle(NewIssueWorkflowCommand request, CancellationToken cancellationToken)
    {
        var newId = await _sender.Send(new GetNewCodeQuery());
        var user = request.CurrentUserId;
        var data = new WorkflowData();

        if (request.Puid.IsNotNullAndWhiteSpace())
        {
            // Seeds the cached puids only when the request names a project.
            data.CachedProjectPuids = [request.Puid];
        }
        var saveCmd = new SaveCommand()
        {
            AuditType = AuditType.ProjectIssue,
            Title = string.Empty,
            Id = newId,
            Data = data,
            UserId = user
        };


        // The tag message goes to the actor service before the save is sent and is not awaited
        // here.
        if (request.FromSource.IsNotNullAndWhiteSpace())
        {
            _actor.Send(new TagAuditInfoCommand
            {
                AuditId = newId,
                FromSource = request.FromSource,
                CurrentUserId = user,
                Type = AuditType.ProjectIssue
            });
        }

        await _sender.Send(saveCmd);
        // Returns the code from GetNewCodeQuery that was used as the saved audit's Id.
        return newId;
    }
}
