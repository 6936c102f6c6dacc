/*
 * Carries one attribute's type, name, code, remark, rank, disabled flag and optional Id for the
 * current user; no response value.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using MediatR;

namespace DrabeVex.Application.Commands;

public class UpsertProjectAttributeCommand : IRequest, ICurrentUserId
{
    public ProjectAttributeType Type { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Remark { get; set; }

    public int Rank { get; set; }

    public bool IsDisabled { get; set; }

    public string CurrentUserId { get; set; }

    /// <summary>
    /// Nullable, unlike UpdateProjectAttributeCommand.Id, so a request may leave it out.
    /// </summary>
    public int? Id { get; set; }
}
