/*
 * MediatR request describing a new account, with login name, optional user id or user info,
 * password with confirmation and flags, answered with a CreateAccountResult instead of a
 * CommandResult.
 */
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands;

public class CreateAccountCommand : IRequest<CreateAccountResult>
{
    public IUserInfo? UserInfo { get; set; }
    public string? UserId { get; set; }
    public string Account { get; set; } = null!;
    public string? Password { get; set; }
    public bool? ShouldChangePassword { get; set; }

    public string? ConfirmPassword { get; set; }

    public string? CurrentProcessPersonId { get; set; }
    public bool IsDisabled { get; set; }
}
