/*
 * Request that creates a TaskInfo, with its validator. The workflow is identified either by a full
 * AuditInfo or by AuditId. IsLatest starts as true unless the caller overrides it.
 */
using FluentValidation;
using DrabeVex.Data;
using DrabeVex.Domain;
using MediatR;
using System;

namespace DrabeVex.Application.Commands
{
    public class CreateTaskInfoCommand : IRequest<TaskInfo>
    {
        public AuditInfo Workflow { get; set; }

        public string AuditId { get; set; }

        public TaskInfoType? Type { get; set; }

        public string Url { get; set; }

        public string FromSource { get; set; }
               
        public string TodoId { get; set; }

        public string UserId { get; set; }

        public string TaskId { get; set; }

        public DateTime? CreatedOn { get; set; }

        public TaskInfoStatus Status { get; set; }

        public bool? IsLatest { get; set; } = true;
    }

    public class CreateTaskInfoCommandValidator : AbstractValidator<CreateTaskInfoCommand>
    {
        public CreateTaskInfoCommandValidator()
        {
            RuleFor(x => x.UserId).NotNull().WithMessage("用户名不能为空");

            // AuditId may be null only when Workflow is supplied; with both null, validation
            // fails. NotNull still accepts an empty UserId or AuditId.
            RuleFor(x => x.AuditId).NotNull().WithMessage("工作流不能为空")
                .When(x => x.Workflow is null);
        }
    }
}
