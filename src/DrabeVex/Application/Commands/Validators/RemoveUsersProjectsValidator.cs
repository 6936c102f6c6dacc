/*
 * Validates RemoveUsersProjectsCommand: the user id and the project id must be non-empty. When
 * IsNotNullAndEmpty holds for the project id, the helper repository must confirm, asynchronously,
 * that the current user is a stakeholder of that project.
 */
using FluentValidation;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Commands.Validators
{
    public class RemoveUsersProjectsValidator : AbstractValidator<RemoveUsersProjectsCommand>
    {
        public RemoveUsersProjectsValidator(IHelperRepository helper)
        {
            RuleFor(x => x.UserId).NotEmpty()
                .WithMessage("请指定用户");

            RuleFor(x => x.ProjectPuid).NotEmpty()
                .WithMessage("请指定项目");

            When(x => x.ProjectPuid.IsNotNullAndEmpty(), () =>
            {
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
