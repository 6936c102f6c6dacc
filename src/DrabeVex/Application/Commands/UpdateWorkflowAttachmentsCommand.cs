/*
 * Request carrying new attachment data for an audit, with a validator that requires a user and an
 * audit id.
 */
using FluentValidation;
using System.ComponentModel;

namespace DrabeVex.Application.Commands;

public class UpdateWorkflowAttachmentsCommand : IRequest
{
    [Description("审批流ID")]
    public string AuditId { get; set; }
    public string UserId { get; set; }
    public WorkflowAttachmentData Attachments { get; set; }
}

public class UpdateWorkflowAttachmentsCommandValidator : AbstractValidator<UpdateWorkflowAttachmentsCommand>
{
    public UpdateWorkflowAttachmentsCommandValidator()
    {
        // These are NotNull checks only: empty strings pass, and Attachments is not checked at
        // all.
        RuleFor(x => x.UserId).NotNull().WithMessage("用户不能为空");
        RuleFor(x => x.AuditId).NotNull().WithMessage("流程 ID 不能为空");
    }
}
