/*
 * Requests deleting a project by id, with its ProjectCenterItemType, for the current user.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Commands;

public class DeleteProjectCommand : IRequest<CommandResult>, ICurrentUserId
{
    public long Id { get; set; }

    public string CurrentUserId { get; set; }
    public ProjectCenterItemType ItemType { get; set; }
}
