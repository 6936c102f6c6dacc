/*
 * MediatR request with no response that stores the caller's navbar options; its validator checks
 * only that Options is not null.
 */
using MediatR;
using DrabeVex.Application.Interfaces;
using FluentValidation;

namespace DrabeVex.Application.Commands;

public class UpsertUserNavbarOptionsCommand : IRequest, ICurrentUserId
{
    /// <summary>
    /// Declared non-nullable here, unlike the nullable CurrentUserId in many of the other
    /// ICurrentUserId requests.
    /// </summary>
    public string CurrentUserId { get; set; } = null!;
    public NavbarOptions Options { get; set; } = null!;
}

public class UpsertUserNavbarOptionsCommandValidator : AbstractValidator<UpsertUserNavbarOptionsCommand>
{
    public UpsertUserNavbarOptionsCommandValidator()
    {
        RuleFor(x => x.Options)
            .NotNull().WithMessage("导航栏设置不能为空");
    }
}
