/*
 * Requests deletion of a project attribute chosen by integer id.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class DeleteProjectAttributeCommand : IRequest, ICurrentUserId
{
    public int Id { get; set; }
    public string CurrentUserId { get; set; }
}
