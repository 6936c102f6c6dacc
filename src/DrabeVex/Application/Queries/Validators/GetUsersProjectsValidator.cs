/*
 * Requires the paged users-of-project query to pass the shared paging rules and to name a project
 * through a non-empty ProjectPuid.
 */
using FluentValidation;
using DrabeVex.Application.Queries;
using DrabeVex.Application.Queries.Validators;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetUsersProjectsValidator : AbstractValidator<GetUsersProjectsQuery>
    {
        public GetUsersProjectsValidator()
        {
            Include(new PageFilterValidator());
            RuleFor(x => x.ProjectPuid).NotEmpty().WithMessage("请指定项目");
        }       
    }
}
