/*
 * Checks only that an AbandonCommand carries a non-null Id before the abandon proceeds.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators;

/// <summary>
/// 弃审命令验证器
/// </summary>
public class AbandonAuditCommandValidator : AbstractValidator<AbandonCommand>
{
    public AbandonAuditCommandValidator()
    {
        RuleFor(x => x.Id).NotNull().WithMessage("审批 ID 不能为空");
    }
}
