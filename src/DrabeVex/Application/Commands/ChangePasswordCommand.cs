/*
 * MediatR request in which a user supplies the old password, a new one and its confirmation.
 */
using MediatR;

namespace DrabeVex.Application.Commands;


public class ChangePasswordCommand : IRequest<CommandResult>
{
    public string? Password { get; set; }
    public string? ConfirmPassword { get; set; }
    public string OldPassword { get; set; } = null!;
    public string UserId { get; set; } = null!;
}
