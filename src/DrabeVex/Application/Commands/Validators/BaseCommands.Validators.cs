/*
 * FluentValidation validators for commands that change project attributes, user project follows,
 * project deletion and organization-to-project grants. Each validator registers its rules in its
 * constructor, and the framework runs them against a command before it is handled. Several rules
 * query a repository or the database through Dapper inside MustAsync, so these validators need the
 * async validation path. Some messages are built at run time: the predicate fills a {msg}
 * placeholder with AppendArgument, and WithMessage("{msg}") shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using FluentValidation;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Repositories;
using DrabeVex.Security;

namespace DrabeVex.Application.Commands.Validators
{
    //#region Projects, Project

    public class BatchUpsertProjectAttributesValidator : AbstractValidator<BatchUpsertProjectAttributesCommand>
    {
        /// <summary>
        /// The repository is used only by the rule that stops every attribute of a type from being
        /// disabled.
        /// </summary>
        public BatchUpsertProjectAttributesValidator(IProjectRepository repo)
        {
            RuleFor(x => x.Attributes)
                .NotNull()
                .WithMessage("待更新的数据不能为空");

            // This rule is skipped when Attributes is null, because the NotNull rule above does
            // not stop later rules, since the default cascade keeps going. An empty
            // list gives a count of 0, which also fails this rule.
            RuleFor(x => x.Attributes.Select(a => a.Type).Distinct().Count())
                .Equal(1)
                .WithMessage("不能同时更新多个不同类型的项目属性")
                .When(x => x.Attributes != null);

            // Checks each attribute on its own. An attribute whose Type is not a defined
            // ProjectAttributeType fails at once, and its name and code are not checked.
            RuleForEach(x => x.Attributes).Must((cmd, x, ctx) =>
            {
                var errors = new List<string>();
                var valid = Enum.IsDefined(typeof(ProjectAttributeType), x.Type);
                if (!valid)
                {
                    errors.Add("请指定数据类型");
                    return false;
                }
                if (x.Name.IsNullOrWhiteSpace())
                    errors.Add("名称不能为空");
                if (x.Code.IsNullOrWhiteSpace())
                    errors.Add("编码不能为空");

                // Errors are joined with ";", so an item with both name and code blank reports
                // "名称不能为空;编码不能为空" as one failure.
                if (errors.Count > 0)
                    ctx.MessageFormatter.AppendArgument("msg", errors.Join(";"));

                return errors.Count == 0;
            })
            .WithMessage("{msg}");

            // Runs only when at least one attribute is sent and all of them are disabled.
            RuleFor(x => x.Attributes)
                .MustAsync(async (cmd, x, ctx, token) =>
                {
                    if (cmd.Attributes?.Count > 0 && cmd.Attributes.All(a => a.IsDisabled))
                    {
                        // The stored attributes are read for the first item's type only.
                        var type = cmd.Attributes.First().Type;
                        var attributes = await repo.GetProjectAttributesAsync(type);
                        // If every stored attribute of that type is being disabled, the rule
                        // fails. With 3 stored and 3 sent, 3 <= 3 fails; with 4 stored and 3 sent,
                        // it passes.
                        if (attributes.Count() <= cmd.Attributes.Count)
                        {
                            ctx.MessageFormatter.AppendArgument("msg", type.GetDescription() + "不能全部禁用，请至少保留一项启用");
                            return false;
                        }
                    }
                    return true;
                })
                .WithMessage("{msg}");

            // Finds attributes that share both type and code within one batch.
            RuleFor(x => x.Attributes)
                .Custom((attrs, ctx) =>
                {
                    if (attrs != null && attrs.Any())
                    {
                        // The grouping key joins the numeric type and the code, so type 2 with
                        // code "A01" gives "2_A01"; the same code under a different type is not a
                        // duplicate.
                        var duplicateGroups = attrs
                            .GroupBy(a => $"{(int)a.Type}_{a.Code}", a => a)
                            .Where(a => a.Count() > 1);
                        if (duplicateGroups.Any())
                        {
                            // Every member of a duplicate group gets its own failure, named by its
                            // code, so two clashing items give two failures.
                            foreach (var group in duplicateGroups)
                            {
                                foreach (var item in group)
                                    ctx.AddFailure(item.Code, item.Name + " 编码 " + item.Code + " 不能重复");
                            }
                        }
                    }
                });
        }
    }
    //#endregion

    //#region Users

    public class AddUserProjectFollowValidator : AbstractValidator<AddUserProjectFollowCommand>
    {
        /// <summary>
        /// The only rule is that ProjectId is positive, so 0 or a negative id is rejected.
        /// </summary>
        public AddUserProjectFollowValidator()
        {
            RuleFor(p => p.ProjectId)
                .GreaterThan(0)
                .WithMessage("请指定项目");
        }
    }

    /// <summary>
    /// Same rule as for adding a follow: ProjectId must be positive.
    /// </summary>
    public class RemoveUserProjectFollowValidator : AbstractValidator<RemoveUserProjectFollowCommand>
    {
        public RemoveUserProjectFollowValidator()
        {
            RuleFor(p => p.ProjectId)
                .GreaterThan(0)
                .WithMessage("请指定项目");
        }
    }

    //#endregion


    public class DeleteProjectValidator : AbstractValidator<DeleteProjectCommand>
    {
        private readonly ICurrentUserService _currentUser;
        private readonly IDbContext _db;

        public DeleteProjectValidator(ICurrentUserService currentUser, IDbContext db)
        {
            _currentUser = currentUser;
            _db = db;

            RuleFor(x => x.Id)
                .GreaterThan(0)
                .WithMessage("请指定项目");

            // Validates the whole command because the permission check depends on the current
            // user, not on a command field.
            RuleFor(x => x)
                .MustAsync(CurrentUserHasDeletelProjectPermssionAsync)
                .WithMessage("没有权限删除项目");
        }

        private async Task<bool> CurrentUserHasDeletelProjectPermssionAsync(DeleteProjectCommand a, CancellationToken _)
        {
            // Admins pass without a database query.
            if (_currentUser.IsAdmin) return true;

            // Passes only if the user has a Project-kind permission row whose bitmask contains
            // every bit of BatchDelete. For a flag of 4 and a stored value of 5, 5 & 4 = 4 passes.
            // With no matching row, Dapper returns false.
            var value = await _db.GetConnection("Default").ExecuteScalarAsync<bool>("SELECT true FROM user_permission up WHERE up.user_id=@userId AND kind = @kind AND value & @value = @value", new { userId = _currentUser.UserId, kind = PermissionKind.Project, value = (int)DrabeVex.Security.Permissions.ProjectPermission.BatchDelete });
            return value;
        }
    }


    public class AddOrganizationsProjectsValidator : AbstractValidator<AddOrganizationsProjectsCommand>
    {
        private readonly IProjectRepository _repo;

        public AddOrganizationsProjectsValidator(IProjectRepository repo)
        {
            _repo = repo;

            RuleFor(x => x.OrganizationId)
                .NotEmpty()
                .WithMessage("请指定组织");
            RuleFor(x => x.ProjectPuid)
                .NotEmpty()
                .WithMessage("请指定项目");

            // Existence checks run only when an id is given, so an empty id gets only the NotEmpty
            // failure and no repository query.
            When(x => x.OrganizationId.IsNotNullAndEmpty(), () =>
            {
                RuleFor(x => x.OrganizationId).MustAsync(ExistingOrganizationAsync).WithMessage(cmd => "组织" + cmd.OrganizationId + "不存在");
            });
            When(x => x.ProjectPuid.IsNotNullAndEmpty(), () =>
            {
                RuleFor(x => x.ProjectPuid).MustAsync(ExistingProjectAsync).WithMessage(cmd => "项目" + cmd.ProjectPuid + "不存在");
            });
            // The duplicate-grant check needs both ids, and it passes when no existing link
            // between this organization and project is found.
            When(x => !x.OrganizationId.IsNullOrWhiteSpace() && x.ProjectPuid.IsNotNullAndEmpty(), () =>
            {
                RuleFor(x => x).MustAsync(NotExistingOrganizationProjectAsync).WithMessage("请勿重复授权");
            });
        }

        private Task<bool> ExistingOrganizationAsync(string organizationId, CancellationToken _) => _repo.ExistOrganizationAsync(organizationId);
        private Task<bool> ExistingProjectAsync(string projectPuid, CancellationToken _) => _repo.ExistProjectAsync(projectPuid);
        private async Task<bool> NotExistingOrganizationProjectAsync(AddOrganizationsProjectsCommand cmd, CancellationToken _)
        {
            var exists = await _repo.ExistOrganizationsProjectsAsync(cmd.OrganizationId, cmd.ProjectPuid);
            return !exists;
        }
    }

    /// <summary>
    /// Only checks that both ids are present and makes no repository query.
    /// </summary>
    public class RemoveOrganizationsProjectsValidator : AbstractValidator<RemoveOrganizationsProjectsCommand>
    {
        public RemoveOrganizationsProjectsValidator()
        {
            RuleFor(x => x.OrganizationId)
                .NotEmpty()
                .WithMessage("请指定组织");
            RuleFor(x => x.ProjectPuid)
                .NotEmpty()
                .WithMessage("请指定项目");
        }
    }
}
