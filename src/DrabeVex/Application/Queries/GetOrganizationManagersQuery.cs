/*
 * Defines a paged request for the managers of OrgNumber, defaulting to page 1 with 15 rows, and
 * its FluentValidation validator. The validator reuses the PageFilterValidator rules through
 * Include and rejects an empty OrgNumber with a Chinese message.
 */
using FluentValidation;
using DrabeVex.Application;
using DrabeVex.Models;
using DrabeVex.Security;
using MediatR;
namespace DrabeVex.Application.Queries;
public class GetOrganizationManagersQuery : IRequest<OrganizationManagersResult>, IPageFilter
{
    public string OrgNumber { get; set; }

    public int Page { get; set; } = 1;

    public int Limit { get; set; } = 15;
    
}

public class GetOrganizationManagerQueryValidator : AbstractValidator<GetOrganizationManagersQuery>
{
    public GetOrganizationManagerQueryValidator()
    {
        Include(new PageFilterValidator());
        RuleFor(x => x.OrgNumber).NotEmpty().WithMessage("组织代码不能为空");
    }
}
