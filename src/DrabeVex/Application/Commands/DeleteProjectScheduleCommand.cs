/*
 * Requests deleting a project schedule by string id for the current user.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class DeleteProjectScheduleCommand : IRequest<CommandResult>, ICurrentUserId
{
    public string Id { get; set; }
    public string CurrentUserId { get; set; }
}
