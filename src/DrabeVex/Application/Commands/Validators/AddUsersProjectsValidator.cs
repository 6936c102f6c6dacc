/*
 * Validates AddUsersProjectsCommand by including the rules of an IUserIdListValidator built with
 * the MediatR sender, and by requiring a project id. When IsNotNullAndEmpty holds for that id, two
 * asynchronous checks run: the project must exist in the project repository, and the helper
 * repository must report the current user as a stakeholder of that project.
 */
using FluentValidation;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands.Validators
{
    public class AddUsersProjectsValidator : AbstractValidator<AddUsersProjectsCommand>
    {
        public AddUsersProjectsValidator(IProjectRepository repo, IHelperRepository helper, ISender sender)
        {
            Include(new IUserIdListValidator(sender));

            RuleFor(x => x.ProjectPuid).NotEmpty()
                .WithMessage("请指定项目");

            When(x => x.ProjectPuid.IsNotNullAndEmpty(), () =>
            {
                RuleFor(x => x)
                    .MustAsync(async (cmd, ctx, token) => 
                    {
                        var result = await repo.ExistProjectAsync(cmd.ProjectPuid);
                        return result;
                    })
                    .WithMessage(cmd => $"项目{cmd.ProjectPuid}不存在");

                RuleFor(x => x)
                    .MustAsync(async (cmd, ctx, token) =>
                    {
                        var result = await helper.IsProjectStakeholder(cmd.ProjectPuid, cmd.CurrentUserId, false);
                        return result;
                    })
                    .WithMessage(cmd => $"非项目干系人不能进行项目授权查看");
            });
        }
    }
}
