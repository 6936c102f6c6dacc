/*
 * Project search queries get only the shared paging checks, pulled in from PageFilterValidator
 * through Include, and no rule of their own.
 */
using FluentValidation;
using DrabeVex.Application.Queries;
using DrabeVex.Application.Queries.Validators;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries.Validators
{
    public class ProjectSearchValidator : AbstractValidator<ProjectSearchQuery>
    {
        public ProjectSearchValidator() {
            Include(new PageFilterValidator());
        }
    }
}
