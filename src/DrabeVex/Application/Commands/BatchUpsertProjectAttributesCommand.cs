/*
 * Carries a list of attribute models for the current user; no response value.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class BatchUpsertProjectAttributesCommand : IRequest, ICurrentUserId
{
    public string CurrentUserId { get; set; }
    public List<ProjectAttributeModel> Attributes { get; set; }
}
