/*
 * Declares user-list filters, all nullable: text Q, roles string, status, disabled flag and org
 * number.
 */
using DrabeVex.Application.Models;
using DrabeVex.Data;
using MediatR;

namespace DrabeVex.Application.Queries;

public interface IGetAllUsers
{
    string? Q { get; set; }
    string? Roles { get; set; }
    UserStatus? Status { get; set; }
    bool? IsDisabled { get; set; }
    string? OrgNumber { get; set; }
}
