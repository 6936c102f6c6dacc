/*
 * Requests UserInfo records for the given ids. The params constructor accepts one id, several ids,
 * or an existing array.
 */
using DrabeVex.Domain;
using MediatR;
using System.Collections.Generic;

namespace DrabeVex.Application.Queries;

public class GetUsersQuery : IRequest<IEnumerable<UserInfo>>
{
    public GetUsersQuery(params string[] userIds)
    {
        UserIds = userIds;
    }
    public string[] UserIds { get; set; }
}
