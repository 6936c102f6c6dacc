/*
 * Validates a SubmitCommand for an audit submission. It combines shared audit-info rules, required
 * header fields, and, for project issue and change types, per-project checks against enabled
 * project attributes, a check that no person in the flow is disabled, and a uniqueness check sent
 * through MediatR. Services are resolved once in the constructor and captured by the rule lambdas.
 * Each async rule opens its own connection. Type-specific validators are included last, chosen by
 * AuditType.
 */
using FluentValidation;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using Microsoft.Extensions.Logging;
using Dapper.Smoothie;
using System.Linq;
using MediatR;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands.Validators;

public class SubmitAuditCommandValidator : AbstractValidator<SubmitCommand>
{
    public SubmitAuditCommandValidator(IServiceProvider provider)
    {
        // Within one rule chain, the first failing validator stops the rest of that chain, but
        // separate RuleFor calls still run independently.
        RuleLevelCascadeMode = CascadeMode.Stop;

        // 审核基础信息
        Include(new IAuditInfoCommandValidator());

        // Resolved once when the validator is built; the rule closures below keep using these same
        // instances for every validation.
        var date = provider.GetOrCreateService<IDateTime>();
        var db = provider.GetOrCreateService<IDbContext>();
        var sender = provider.GetOrCreateService<ISender>();
        var logger = provider.GetOrCreateService<ILogger<SubmitAuditCommandValidator>>();
        var currentDate = NodaTime.LocalDate.FromDateTime(date.Now);
        // Formatted as yyyy-MM-dd when the validator is built, and used only in the
        // planned-end-date failure message.
        var currentDateStr = DateTime.Now.ToString("yyyy-MM-dd");

        // Id and AuditType are required only when IsUpdate returns false.
        RuleFor(x => x.Id).NotEmpty().WithMessage("审批Id不能为空")
            .When(x => !x.IsUpdate());

        RuleFor(x => x.AuditType).NotNull().WithMessage("审批类型不能为空")
            .When(x => !x.IsUpdate());

        RuleFor(x => x.Title).NotEmpty().WithMessage("审批主题不能为空");

        RuleFor(x => x.Flow).NotNull().WithMessage("审批流程不能为空");

        When(x => x.AuditType == AuditType.ProjectIssue || x.AuditType == AuditType.ProjectChange, () =>
        {
            RuleFor(x => x.Data.Projects).NotNull().WithMessage("项目信息不能为空");
            RuleFor(x => x.Data.Projects).NotEmpty().WithMessage("项目信息不能为空");
            // Only unsaved projects (Id 0) are checked against the current attribute
            // configuration; if there are none, it returns before querying. Enabled attributes are
            // grouped by Type and then keyed by Code, so two enabled attributes of one type
            // sharing a code make ToDictionary throw.
            RuleFor(x => x.Data.Projects).CustomAsync(async (items, ctx, token) =>
            {
                using var conn = db.GetConnection();
                var projects = items?.Where(i => i.Id == 0);
                if (projects == null || !projects.Any())
                {
                    return;
                }

                var attrs = await conn.Where<ProjectAttribute>(at => at.IsDisabled == false).QueryAsync();
                var attrsDict = attrs.GroupBy(a => a.Type).ToDictionary(a => a.Key, a => a.ToDictionary(t => t.Code, t => t));

                _ValidateTypes(projects, attrsDict, ctx);
                _ValidateLevels(projects, attrsDict, ctx);
                _ValidateGroups(projects, attrsDict, ctx);
                _ValidateCategories(projects, attrsDict, ctx);
            }
            );
        });

        // Collects the distinct user ids of every person in every step, then loads the names of
        // those users that are disabled. If any are found, their names are joined with commas into
        // the {msg} argument, e.g. 「A,B」, and the rule fails with that text.
        When(x => x.Flow?.Steps != null, () =>
        {
            RuleFor(x => x.Flow).MustAsync(async (_, flow, context, _) =>
            {
                var userIds = flow.Steps.SelectMany(s => s.Persons.Select(p => p.UserId)).Distinct().ToArray();
                using var conn = db.GetConnection();
                var invalidNames = await conn.Where<UserInfo>("user_id=ANY(@UserIds)", new { UserIds = userIds })
                .And(u => u.IsDisabled).QueryAsync(u => u.Name);
                if (invalidNames.Any())
                {
                    var msg = $"流程中存在禁用人员「{invalidNames.Join(",")}」,";
                    context.MessageFormatter.AppendArgument("msg", msg + "请检查修改人员后再提交");
                    return false;
                }
                return true;
            }
            ).WithMessage("{msg}");


        });


        When(x => x.AuditType == AuditType.ProjectIssue || x.AuditType == AuditType.ProjectChange, () =>
        {
            // Required-field checks for every submitted project, existing or new. Each failure is
            // keyed by the project's Sn so the message attaches to that row.
            RuleFor(x => x.Data.Projects).Custom((items, ctx) =>
            {
                if (items == null)
                {
                    return;
                }
                foreach (var item in items)
                {
                    _ValidateRequest(item.Sn, item.Title, "项目名称不能为空", ctx);
                    // A null GroupCodes array counts as length zero and fails the same way as an
                    // empty one.
                    if ((item.GroupCodes?.Length ?? 0) == 0)
                    {
                        ctx.AddFailure(item.Sn, "项目群不能为空");
                    }
                    _ValidateRequest(item.Sn, item.Target, "项目目标不能为空", ctx);
                    _ValidateRequest(item.Sn, item.PersonLiableId, "责任人不能为空", ctx);
                    _ValidateRequest(item.Sn, item.AccountabilityUnitId, "责任单位不能为空", ctx);
                    _ValidateRequest(item.Sn, item.LevelCode, "项目等级不能为空", ctx);
                    _ValidateRequest(item.Sn, item.TypeCode, "项目类型不能为空", ctx);
                    _ValidateRequest(item.Sn, item.CategoryCode, "业务分类不能为空", ctx);
                    _ValidateRequest(item.Sn, item.ManageBy, "管理员不能为空", ctx);
                    _ValidateRequest(item.Sn, item.AssignerId, "指令人不能为空", ctx);

                    // Only new projects must finish today or later. An end date equal to today
                    // passes, and yesterday's date fails.
                    if (item.Id == 0)
                    {
                        if (!(item.FinalEndOn >= NodaTime.LocalDate.FromDateTime(DateTime.Now)))
                        {
                            ctx.AddFailure(item.Sn, "项目计划完成时间不能选择 " + currentDateStr + " 之前的时间");
                        }
                    }
                }
            });

            // 检查单位下项目重复性
            RuleFor(x => x).CustomAsync(async (cmd, context, cancellationToken) =>
            {
                var items = cmd.Data.Projects;
                var result = await sender.Send(new CheckProjectUniquenessCommand
                {
                    Projects = items,
                    CurrentUserId = cmd.UserId
                }, cancellationToken);

                logger.LogInformation("项目重复性检查结果: {@result}", result);

                if (result.IsInvalid)
                {
                    // Maps each project by Puid to find the row for each duplicate; for a shared
                    // Puid the first submitted project is kept. Every returned Puid is in it.
                    var projectDict = items.GroupBy(item => item.Puid).ToDictionary(g => g.Key, g => g.First());
                    foreach (var puid in result.DuplicatedPuids)
                    {
                        var item = projectDict[puid];
                        context.AddFailure(item.Sn, $"项目已存在，项目名称、项目目标、责任人、完成时间相同的项目不能重复");
                    }
                }
            });
        });

        // Issue and change types each get their own validator. Receipt types, selected through
        // IsReceiptType(false), get two, and process-schedule types get one.
        When(x => x.AuditType == AuditType.ProjectIssue, () =>
        {
            Include(new ProjectIssueValidator());
        });
        When(x => x.AuditType == AuditType.ProjectChange, () =>
        {
            Include(new ProjectChangeValidator(provider));
        });

        When(x => x.AuditType.IsReceiptType(false), () =>
        {
            Include(new ProjectReceiptValidator(provider));
            Include(new ProjectReceiptThridPartyFormValidator(provider));
        });

        When(x => x.AuditType.IsProcessSchedule(), () =>
        {
            Include(new ProjectScheduleValidator());
        });
    }

    /// <summary>
    /// Flags each project whose TypeCode is set but missing from the enabled Type attributes. A
    /// null code is skipped here, because the required-field rule reports it separately.
    /// </summary>
    private void _ValidateTypes(IEnumerable<WorkflowProjectModel> projects, Dictionary<ProjectAttributeType, Dictionary<string, ProjectAttribute>> attrsDict, ValidationContext<SubmitCommand> ctx)
    {
        // Needs at least one enabled attribute of the Type type. Otherwise the indexer throws
        // instead of adding a failure.
        var typeDict = attrsDict[ProjectAttributeType.Type];
        var invalidProjects = projects.Where(p => p.TypeCode != null && !typeDict.ContainsKey(p.TypeCode));
        foreach (var p in invalidProjects)
        {
            ctx.AddFailure(p.Sn, "项目类型 " + p.TypeName + " 属性配置已变更，请重新设置");
        }
    }

    /// <summary>
    /// Same lookup for LevelCode against enabled Level attributes. It needs at least one enabled
    /// Level attribute for the indexer to succeed.
    /// </summary>
    private void _ValidateLevels(IEnumerable<WorkflowProjectModel> projects, Dictionary<ProjectAttributeType, Dictionary<string, ProjectAttribute>> attrsDict, ValidationContext<SubmitCommand> ctx)
    {
        var typeDict = attrsDict[ProjectAttributeType.Level];
        var invalidProjects = projects.Where(p => p.LevelCode != null && !typeDict.ContainsKey(p.LevelCode));
        foreach (var p in invalidProjects)
        {
            ctx.AddFailure(p.Sn, "项目级别 " + p.LevelName + " 属性配置已变更，请重新设置");
        }
    }

    /// <summary>
    /// A project fails if any one of its group codes is missing from the enabled Group attributes.
    /// A null GroupCodes passes here. The message lists all of the project's GroupNames, not only
    /// the stale ones.
    /// </summary>
    private void _ValidateGroups(IEnumerable<WorkflowProjectModel> projects, Dictionary<ProjectAttributeType, Dictionary<string, ProjectAttribute>> attrsDict, ValidationContext<SubmitCommand> ctx)
    {
        var attrDict = attrsDict[ProjectAttributeType.Group];
        var invalidProjects = projects.Where(p => p.GroupCodes?.Any(g => !attrDict.ContainsKey(g)) ?? false);
        foreach (var p in invalidProjects)
        {
            ctx.AddFailure(p.Sn, "项目群 " + p.GroupNames.Join(",") + " 属性配置已变更，请重新设置");
        }
    }

    /// <summary>
    /// Same lookup for CategoryCode against enabled Category attributes. It needs at least one
    /// enabled Category attribute for the indexer to succeed.
    /// </summary>
    private void _ValidateCategories(IEnumerable<WorkflowProjectModel> projects, Dictionary<ProjectAttributeType, Dictionary<string, ProjectAttribute>> attrsDict, ValidationContext<SubmitCommand> ctx)
    {
        var typeDict = attrsDict[ProjectAttributeType.Category];
        var invalidProjects = projects.Where(p => p.CategoryCode != null && !typeDict.ContainsKey(p.CategoryCode));
        foreach (var p in invalidProjects)
        {
            ctx.AddFailure(p.Sn, "业务分类 " + p.CategoryName + " 属性配置已变更，请重新设置");
        }
    }

    /// <summary>
    /// Adds the message under the property name sn when val is blank according to
    /// IsNullOrWhiteSpace, so null, empty and whitespace-only values all fail.
    /// </summary>
    private void _ValidateRequest(string sn, string val, string message, ValidationContext<SubmitCommand> ctx)
    {
        if (val.IsNullOrWhiteSpace())
        {
            ctx.AddFailure(sn, message);
        }
    }
}
