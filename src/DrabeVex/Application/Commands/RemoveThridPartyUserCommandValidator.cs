/*
 * Rejects a RemoveThridPartyUserCommand whose UserId or FromSource is null, empty or whitespace,
 * giving each its own message.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands
{
    public class RemoveThridPartyUserCommandValidator : AbstractValidator<RemoveThridPartyUserCommand>
    {
        public RemoveThridPartyUserCommandValidator()
        {

            RuleFor(x => x.UserId).NotEmpty().WithMessage("解除绑定用户不能为空");
            RuleFor(x => x.FromSource).NotEmpty().WithMessage("解除平台不能为空");
        }
    }
}
