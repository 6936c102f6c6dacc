/*
 * Requires both UserId and AuditId of a CreateTodoInfoCommand to be non-null, and reports each
 * failure on its own property.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators;

/// <summary>
/// 创建代办命令验证器
/// </summary>
public class CreateTodoInfoValidator : AbstractValidator<CreateTodoInfoCommand>
{
    public CreateTodoInfoValidator()
    {
        RuleFor(x => x.UserId).NotNull().WithMessage("用户 ID 不能为空");
        RuleFor(x => x.AuditId).NotNull().WithMessage("流程 ID 不能为空");
    }
}
