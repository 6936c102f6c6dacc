/*
 * Three validators for project tree queries follow one pattern. The id must be greater than zero,
 * and an async rule asks the read-only project repository whether that id exists. The repository
 * comes in through the constructor, so these validators are built with dependency injection.
 * Because of MustAsync, they must be run through the async validation API.
 */
using FluentValidation;
using DrabeVex.Application.Queries;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetProjectModelChildrenValidator : AbstractValidator<GetProjectModelChildrenQuery>
    {
        private readonly IProjectReadOnlyRepository _repo;
        public GetProjectModelChildrenValidator(IProjectReadOnlyRepository repo)
        {
            _repo = repo;
            RuleFor(x => x.Id).GreaterThan(0).WithMessage("Id不正确");
            // The existence rule sits on the whole query as a separate rule, so it still runs and
            // hits the repository even when the id check fails. For example, Id 0 can produce both
            // messages.
            RuleFor(x => x).MustAsync(ExistProject).WithMessage("项目ID不存在");
        }

        /// <summary>
        /// Returns the repository's answer for query.Id; a false result adds the "not found"
        /// message.
        /// </summary>
        public async Task<bool> ExistProject( GetProjectModelChildrenQuery query, CancellationToken a)
        {
            return await _repo.ExistProjectAsync(query.Id);
        }
    }

    public class GetSubProjectsValidator : AbstractValidator<GetSubProjectsQuery>
    {
        private readonly IProjectReadOnlyRepository _repo;

        public GetSubProjectsValidator(IProjectReadOnlyRepository repo)
        {
            _repo = repo;
            RuleFor(x => x.Id).GreaterThan(0).WithMessage("Id不正确");
            // Same pair of rules as above: a positive id check, then a repository lookup by
            // query.Id.
            RuleFor(x => x).MustAsync(ExistProject).WithMessage("项目ID不存在");
        }
        public async Task<bool> ExistProject(GetSubProjectsQuery query, CancellationToken a)
        {
            return await _repo.ExistProjectAsync(query.Id);
        }
    }

    public class GetProjectModelTreeFullValidator : AbstractValidator<GetProjectModelTreeFullQuery>
    {
        private readonly IProjectReadOnlyRepository _repo;
        public GetProjectModelTreeFullValidator(IProjectReadOnlyRepository repo)
        {
            _repo = repo;
            RuleFor(x => x.Id).GreaterThan(0).WithMessage("Id不正确");
            // Same pair of rules again, applied to the full tree query.
            RuleFor(x => x).MustAsync(ExistProject).WithMessage("项目ID不存在");
        }

        public async Task<bool> ExistProject(GetProjectModelTreeFullQuery query, CancellationToken a)
        {
            return await _repo.ExistProjectAsync(query.Id);
        }
    }

}
