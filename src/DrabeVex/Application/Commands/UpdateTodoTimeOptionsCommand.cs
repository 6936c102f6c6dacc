using MediatR;
using DrabeVex.Application.Interfaces;
using FluentValidation;

namespace DrabeVex.Application.Commands;

public class UpsertTodoTimeOptionsCommand : IRequest, ICurrentUserId
{
    public string CurrentUserId { get; set; } = null!;
    public TodoTimeOptions Options { get; set; } = null!;
}

public class UpsertTodoTimeOptionsCommandValidator : AbstractValidator<UpsertTodoTimeOptionsCommand>
{
    public UpsertTodoTimeOptionsCommandValidator()
    {
        RuleFor(x => x.Options)
            .NotNull().WithMessage("待办发送时间不能为空");

        // The When guard keeps IsValid from being read on a null Options; a null value is reported
        // only by the NotNull rule above.
        RuleFor(x => x.Options).Must(x => x.IsValid).WithMessage("待办发送时间设置不正确")
            .When(x => x.Options != null);
        
        // Zero days passes and -1 fails; this rule is also guarded against a null Options.
        RuleFor(x => x.Options).Must(x => x.Days >= 0).WithMessage("待办发送天数设置不正确， 不能小于 0")
            .When(x => x.Options != null);
    }
}
