/*
 * Checks a GetOrganizationsProjectsQuery: the paging rules from PageFilterValidator apply, and a
 * project id must be given.
 */
using FluentValidation;
using DrabeVex.Domain;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Database;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetOrganizationsProjectsValidator : AbstractValidator<GetOrganizationsProjectsQuery>
    {
        public GetOrganizationsProjectsValidator()
        {
            Include(new PageFilterValidator());
            RuleFor(x => x.ProjectPuid).NotEmpty().WithMessage("请指定项目");
        }
    }
}
