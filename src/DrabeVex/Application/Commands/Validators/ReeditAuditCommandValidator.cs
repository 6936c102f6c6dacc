/*
 * Requires a non-null Id on a RejectCommand and reports it as an approval ID error.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators;

/// <summary>
/// 再次编辑命令验证器
/// </summary>
public class ReeditAuditCommandValidator : AbstractValidator<RejectCommand>
{
    public ReeditAuditCommandValidator()
    {
        RuleFor(x => x.Id).NotNull().WithMessage("审批 ID 不能为空");
    }
}
