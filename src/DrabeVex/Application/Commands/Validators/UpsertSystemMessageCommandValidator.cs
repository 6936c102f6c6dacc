/*
 * Rejects system message upsert commands whose Content is empty; nothing else is checked.
 */
namespace DrabeVex.Application.Commands.Validators;

public class UpsertSystemMessageCommandValidator : AbstractValidator<UpsertSystemMessageCommand>
{
    public UpsertSystemMessageCommandValidator()
    {
        RuleFor(x => x.Content)
            .NotEmpty()
            .WithMessage("消息标题不能为空");
    }
}
