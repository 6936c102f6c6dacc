/*
 * MediatR request that removes one user as manager of one organization, together with its
 * FluentValidation validator.
 */
using MediatR;
using FluentValidation;

namespace DrabeVex.Application.Commands;

public class DeleteOrganizationManagerCommand : IRequest<CommandResult>
{
    public string UserId { get; set; } = null!;
    public string OrgNumber { get; set; } = null!;
}

public class DeleteOrganizationManagerCommandValidator : AbstractValidator<DeleteOrganizationManagerCommand>
{
    public DeleteOrganizationManagerCommandValidator()
    {
        // Each RuleFor is evaluated on its own, so a request with both fields empty reports two
        // messages.
        RuleFor(x => x.UserId).NotEmpty().WithMessage("请指定用户");
        RuleFor(x => x.OrgNumber).NotEmpty().WithMessage("请指定组织");
    }
}
