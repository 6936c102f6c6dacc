/*
 * MediatR request that sets a user's password with a confirmation copy and an optional change
 * flag.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class AdminChangePasswordCommand : IRequest<CommandResult>
{
    private string? _currentUserId;

    public string? Password { get; set; }
    public string? ConfirmPassword { get; set; }
    public string UserId { get; set; } = null!;
    public bool? ShouldChangePassword { get; set; }

    public string? CurrentProcessPersonId
    {
        // Falls back to UserId whenever nothing non-null was assigned, so by default the target
        // user is also reported as the processing person.
        get => _currentUserId ?? UserId;
        set => _currentUserId = value;
    }
}
