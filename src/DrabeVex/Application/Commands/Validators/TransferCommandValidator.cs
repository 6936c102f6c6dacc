/*
 * Validates an approval transfer: audit-info rules are included, and the approval ID, Account and
 * UserId must be non-null. When UserId differs from the current processor, an async rule loads the
 * approval and runs a project query that may throw a PreconditionException instead of adding a
 * validation failure.
 */
using Dapper.Smoothie;
using FluentValidation;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using MediatR;

namespace DrabeVex.Application.Commands.Validators
{
    public class TransferCommandValidator : AbstractValidator<TransferCommand>
    {
        public TransferCommandValidator(IServiceProvider provider)
        {
            Include(new IAuditInfoCommandValidator());

            RuleFor(x => x.Id)
                .NotNull().WithMessage("审批 ID 不能为空");

            RuleFor(x => x.Account)
                .NotNull().WithMessage("接收人不能为空");

            RuleFor(x => x.UserId)
                .NotNull().WithMessage("转办人不能为空");

            // The permission check applies only when UserId is not the current processor.
            When(x => x.UserId != x.CurrentProcessPersonId, () =>
            {
                // These services are resolved once, while the validator is being built, not on
                // each validation.
                var sender = provider.GetOrCreateService<ISender>();
                var db = provider.GetOrCreateService<IDbContext>();

                // 确定用户具有回执处理权限
                RuleFor(x => x)
                    .MustAsync(async (cmd, a, token) =>
                    {
                        AuditInfo approval = await db.GetConnection().GetAsync<AuditInfo>(cmd.Id);
                        if (approval != null && approval.AuditType.IsReceiptType() && approval != null && approval.Status.IsUnSubmitted())
                        {
                            // The query gets the approval's DataKey as a one-element list; any
                            // result means UserId is refused.
                            if((await sender.Send(new CheckProjectsCannotTurnReceiptQuery([approval.DataKey]) { CurrentUserId = cmd.UserId}, token)).Any())
                            {
                                throw new PreconditionException("权限不足");
                            }
                        }

                        // Approvals that are missing, not of a receipt type, or already submitted
                        // pass without a query.
                        return true;
                    });
            });


        }
    }
}
