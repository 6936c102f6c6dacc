/*
 * Requests one MessageInfo by Id and carries CurrentUserId through ICurrentUserId for the handler.
 */
namespace DrabeVex.Application.Queries;

using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using MediatR;

public class GetSystemMessageDetailQuery : IRequest<MessageInfo>, ICurrentUserId
{
    public string CurrentUserId { get; set; }
    public string Id { get; set; }
}
