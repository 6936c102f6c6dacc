/*
 * Requests a yes-or-no answer for the user identified by UserId.
 */
using DrabeVex.Application;
using MediatR;

namespace DrabeVex.Application.Queries;
public class GetIsAdminQuery : IRequest<bool>
{
    public string UserId { get; set; }

    public GetIsAdminQuery(string userId)
    {
        UserId = userId;
    }
}
