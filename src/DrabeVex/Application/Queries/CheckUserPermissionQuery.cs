/*
 * Carries the user id, permission kind and bit value that CheckUserPermissionHandler tests. Value
 * may hold several bits, and all of them must be granted.
 */
using DrabeVex.Security;
using MediatR;

namespace DrabeVex.Application.Queries;

public class CheckUserPermissionQuery : IRequest<bool>
{
    public CheckUserPermissionQuery(
        string userId,
        PermissionKind kind,
        int value)
    {
        UserId = userId;
        Kind = kind;
        Value = value;
    }

    public string UserId { get; set; }
    public PermissionKind Kind { get; set; }
    public int Value { get; set; }
}
