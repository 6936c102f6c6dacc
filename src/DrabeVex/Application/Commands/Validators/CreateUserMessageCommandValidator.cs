/*
 * Requires a title and content, rejects MessageType.SystemMessage, and needs a non-empty UserIds
 * array.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class CreateUserMessageCommandValidator : AbstractValidator<CreateUserMessageCommand>
    {
        public CreateUserMessageCommandValidator()
        {
            RuleFor(x => x.Title).NotEmpty().WithMessage("消息标题不能为空");
            RuleFor(x => x.Content).NotEmpty().WithMessage("消息内容不能为空");
            RuleFor(x => x.Type).Must(x => x != MessageType.SystemMessage).WithMessage("用户消息不支持系统通知类型");
            // A null array gives null > 0, which is false, so null fails the same way as an empty
            // array.
            RuleFor(x => x.UserIds).Must(x => x?.Length > 0).WithMessage("用户列表不能为空");

        }
    }
}
