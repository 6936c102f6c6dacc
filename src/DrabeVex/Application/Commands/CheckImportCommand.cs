/*
 * Carries import rows with an IsChange flag, audit id, OA token and Puid for the current user,
 * answered with a ProjectsImportResult.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Commands;

public class CheckImportCommand : IRequest<ProjectsImportResult>, ICurrentUserId
{
    public IEnumerable<ImportProjectModel> Projects { get; set; }

    public bool IsChange { get; set; }
    public string AuditId { get; set; }
    public string OAToken { get; set; }
    public string Puid { get; set; }
    public string CurrentUserId { get; set; }
}
