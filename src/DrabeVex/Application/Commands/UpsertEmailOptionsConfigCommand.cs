/*
 * Carries email options and the acting user's id as a MediatR request with no response value.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands;

public class UpsertEmailOptionsConfigCommand : IRequest, ICurrentUserId
{
    public EmailOptions Options { get; set; } = default!;

    public string CurrentUserId { get; set; } = default!;
}
