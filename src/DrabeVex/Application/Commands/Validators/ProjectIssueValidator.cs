/*
 * Synchronously checks, within one submission only, that each child project's completion date does
 * not exceed its submitted parent's; failures are keyed by the child's Sn.
 */
using FluentValidation;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands.Validators;

public class ProjectIssueValidator :  AbstractValidator<ISubmitAuditInfo>
{
    public ProjectIssueValidator()
    {
        RuleFor(x => x).Custom((cmd, context) =>
        {
            var projects = cmd.Data.Projects;
            if (projects == null) return;
            var list = projects.Where(p => p.ParentPuid.IsNotNullAndEmpty());
            foreach (var item in list)
            {
                // A parent missing from the submission is skipped without failure, and equal dates
                // pass because the comparison is strict.
                var project = projects.Find(x => x.Puid == item.ParentPuid);
                if (project is not null && project.FinalEndOn  < item.FinalEndOn)
                {
                    context.AddFailure(item.Sn, $"完成时间 {item.FinalEndOn.ToDateString("yyyy-MM-dd")} 不能超过父项目『{project.Title}』的完成时间 {project.FinalEndOn.ToDateString("yyyy-MM-dd")}");
                }
            }
        });
    }
}
