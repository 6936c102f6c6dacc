/*
 * The all-organizations and all-users queries are both checked only by the shared paging rules,
 * merged in from PageFilterValidator with Include. Any change to those rules therefore affects
 * both queries.
 */
using FluentValidation;
using DrabeVex.Application.Queries;
using DrabeVex.Application.Queries.Validators;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetAllOrganizationsValidator : AbstractValidator<GetAllOrganizationsQuery>
    {
        public GetAllOrganizationsValidator() {
            Include(new PageFilterValidator());
        }
    }
    public class GetAllUsersValidator : AbstractValidator<GetAllUsersQuery>
    {
        public GetAllUsersValidator()
        {
            Include(new PageFilterValidator());
        }
    }
}
