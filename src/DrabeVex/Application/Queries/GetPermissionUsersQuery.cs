/*
 * Paged request for permission Kind and bit Value, defaulting to page 1 with 15 rows, that returns
 * a PermissionUsersResult.
 */
using DrabeVex.Application;
using DrabeVex.Models;
using DrabeVex.Security;
using MediatR;

namespace DrabeVex.Application.Queries;

public class GetPermissionUsersQuery : IRequest<PermissionUsersResult>, IPageFilter
{
    public PermissionKind Kind { get; set; }
    public int Value { get; set; }
    public int Page { get; set; } = 1;
    public int Limit { get; set; } = 15;
}
