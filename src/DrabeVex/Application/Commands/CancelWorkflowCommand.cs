/*
 * Request to cancel a workflow, together with its FluentValidation validator. The command names
 * the workflow to cancel and the workflow that caused the cancellation. It also carries a receipt
 * description, the cancelling user, a remark and two flags. HashBy keys it by WorkflowId.
 */
using NorvoRix.Actors;

using FluentValidation;

using MediatR;

using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class CancelWorkflowCommand : IRequest, IActorHash
    {
        [Description("引发取消流程 ID")]
        public string CausingWorkflowId { get; set; }

        [Description("审批流ID")]
        public string WorkflowId { get; set; }

        /// <summary>
        /// 说明.
        /// </summary>
        [Description("回执说明")]
        public string ReceiptDescription { get; set; }

        public string UserId { get; set; }


        public string Remark { get; set; }


        public bool ShouldNotThrowWhenInvalid { get; set; }


        public bool IsDeleted { get; set; }

        public string HashBy()
        {
            return WorkflowId;
        }
    }


    public class CancelWorkflowCommandValidator : AbstractValidator<CancelWorkflowCommand>
    {
        public CancelWorkflowCommandValidator()
        {
            // NotNull lets an empty string through, so only a null UserId or WorkflowId fails
            // these two rules.
            RuleFor(x => x.UserId).NotNull().WithMessage("取消用户不能为空");
            RuleFor(x => x.WorkflowId).NotNull().WithMessage("计划取消触发流程不能为空");
        }
    }
}
