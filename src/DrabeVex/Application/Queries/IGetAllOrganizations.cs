/*
 * Declares organization-list filters: text Q, an include-disabled flag, and optional status and
 * type.
 */
using DrabeVex.Application.Models;
using MediatR;

namespace DrabeVex.Application.Queries;

public interface IGetAllOrganizations
{
    string? Q { get; set; }
    bool IncludeDisabled { get; set; }
    OrgStatus? OrgStatus { get; set; }
    OrgType? Type { get; set; }
}
