/*
 * MediatR request with no response that targets one system message by id; the deleted and
 * published flags are nullable, so either can be left unset.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class ChangeSystemMessageStatusCommand : IRequest, ICurrentUserId
{
    public string? Id { get; set; }


    public bool? IsDeleted { get; set; }

    public bool? IsPublished { get; set; }

    public string? CurrentUserId { get; set; }
}
