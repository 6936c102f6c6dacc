/*
 * MediatR request naming one user, with a validator that rejects an empty user id.
 */
using MediatR;
using FluentValidation;

namespace DrabeVex.Application.Commands;

public class RefreshUserCacheCommand : IRequest<CommandResult>
{
    public string UserId { get; set; } = null!;
}

public class RefreshUserCacheValidator : AbstractValidator<RefreshUserCacheCommand>
{
    public RefreshUserCacheValidator()
    {
        RuleFor(x => x.UserId).NotEmpty().WithMessage("用户账号不能为空");
    }
}
