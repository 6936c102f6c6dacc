/*
 * Applies only the shared IAuditInfoCommandValidator rules to a RecallCommand, with no
 * recall-specific checks.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators;

/// <summary>
/// 撤回命令验证器
/// </summary>
public class RecallAuditCommandValidator : AbstractValidator<RecallCommand>
{
    public RecallAuditCommandValidator()
    {
        Include(new IAuditInfoCommandValidator());
    }
}
