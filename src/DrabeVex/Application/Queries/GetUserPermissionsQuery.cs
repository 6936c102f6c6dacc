/*
 * Requests the PermissionModel entries for the user identified by UserId.
 */
using DrabeVex.Application.Models;
using MediatR;
using System.Collections.Generic;

namespace DrabeVex.Application.Queries;

public class GetUserPermissionsQuery:IRequest<IEnumerable<PermissionModel>>
{
    public string UserId { get; set; }
}
