/*
 * Carries a new project attribute's type, name, code, remark and rank for the current user; its
 * handler answers with a ProjectAttribute.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using MediatR;

namespace DrabeVex.Application.Commands;

public class AddProjectAttributeCommand : IRequest<ProjectAttribute>, ICurrentUserId
{
    public ProjectAttributeType Type { get; set; }

    public string Name { get; set; }

    public string Code { get; set; }
    public string Remark { get; set; }

    public int Rank { get; set; }
    public string CurrentUserId { get; set; }
}
