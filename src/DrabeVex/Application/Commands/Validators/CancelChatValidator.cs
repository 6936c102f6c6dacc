/*
 * Requires a cancel-chat command to carry a non-null Id, failing with its message otherwise.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators;

public class CancelChatValidator : AbstractValidator<CancelChatCommand>
{
    public CancelChatValidator()
    {
        RuleFor(x => x.Id).NotNull().WithMessage("沟通 ID 不能为空");
    }
}
