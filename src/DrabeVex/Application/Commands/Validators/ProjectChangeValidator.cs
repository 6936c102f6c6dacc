/*
 * Validates submitted project changes asynchronously and reports each failure under the project's
 * Sn. The checks run in stages: projects the current user may not change, then projects already in
 * a change workflow, then projects in a receipt workflow. The first stage that finds a match
 * reports those projects and stops. If none does, stored and parent rows are loaded from the
 * project table. Each project's completion date is then checked against today, its sub-projects
 * and its parent.
 */
using FluentValidation;
using DrabeVex.Application.Queries;
using Dapper;
using MediatR;
using static DrabeVex.ServiceProviderExtensions;
using DrabeVex.Database;
using DrabeVex.Domain;
using NodaTime;

namespace DrabeVex.Application.Commands.Validators;

/// <summary>
/// One custom rule covers the whole submission, so each failure is keyed by a project's Sn rather
/// than by a property path.
/// </summary>
public class ProjectChangeValidator :  AbstractValidator<ISubmitAuditInfo>
{
    /// <summary>
    /// 项目变更校验
    /// </summary>
    public ProjectChangeValidator(IServiceProvider provider)
    {
        var sender = provider.GetService<ISender>();
        var db = provider.GetOrCreateService<IDbContext>();
        var logger = provider.GetOrCreateService<ILogger<ProjectChangeValidator>>();
        
        RuleFor(x => x).CustomAsync(async (cmd, context, token) =>
        {
            // Adds one failure per (Sn, Message) pair, so a stage can report several projects at
            // once.
            Action<IEnumerable<(string Sn, string Message)>> addErrors = (errors) =>
            {
                foreach (var q in errors)
                {
                    context.AddFailure(q.Sn, q.Message);
                }
            };
            
            var projects = cmd.Data.Projects;
            if (projects == null) return;
            // Submitted projects without a Puid are left out, and for a shared Puid the first
            // submitted project is kept.
            var projectDict = projects.Where(p => p.Puid.IsNotNullAndEmpty()).GroupBy(p => p.Puid).ToDictionary(g => g.Key, g => g.First());
            // Holds every submitted non-empty Puid, duplicates included; it feeds both workflow
            // queries, the project lookup and the sub-project filter.
            var existsIds = projects.Where(x => x.Puid.IsNotNullAndEmpty()).Select(x => x.Puid).ToArray();
            // Projects with a positive Id count as already stored, and only their Puids are
            // checked for change permission.
            var changeIds = projects.Where(x=> x.Id >0).Select(x => x.Puid).ToArray();
            // The query receives the submitting user, so the result depends on who submits.
            var noPermitChangeIds = (await sender.Send(new CheckProjectsCannotChangeQuery(changeIds){CurrentUserId = cmd.UserId}, token)).ToHashSet();
            // Any match ends validation here, so later stages run only when every earlier stage
            // found nothing.
            if (noPermitChangeIds.Count > 0)
            {
                var errors= projects.Where(p => noPermitChangeIds.Contains(p.Puid)).Select(p => (p.Sn, "项目不能变更"));
                addErrors(errors);
                return;
            }
            
            // The connection is used only by the two SQL queries further down and is disposed when
            // the rule ends.
            using var conn = db.GetConnection("Default");
            var reviewingChangePuids = (await sender.Send(new GetChangingProjectsQuery(existsIds), token)).ToHashSet();
            if (reviewingChangePuids.Count > 0)
            {
                var errors=projects.Where(p=>reviewingChangePuids.Contains(p.Puid)).Select(p => (p.Sn, "项目处于变更流程中，不能变更"));
                addErrors(errors);
                return;
            }
            
            var reviewingReceiptPuids = (await sender.Send(new GetReviewingProjectsQuery(existsIds), token)).ToHashSet();
            if (reviewingReceiptPuids.Count > 0)
            {
                var errors=projects.Where(p=>reviewingReceiptPuids.Contains(p.Puid)).Select(p => (p.Sn, "项目处于回执流程中，不能变更"));
                addErrors(errors);
                return;
            }
            
            // Parent Puids join the lookup so that a parent which is not itself submitted can
            // still be found by the final parent check.
            var parentPuids =(projects.Where(p=>p.ParentPuid.IsNotNullAndWhiteSpace()).Select(p=>p.ParentPuid)).ToList();
        
            var existsProjects =
             (await conn.QueryAsync<WorkflowProjectModel>(
                    "select puid, end_on, is_delayed, delay_on, title, receipt_workflow_id " +
                    "from project where puid=ANY(@Ids)", new{
                        Ids = existsIds.Concat(parentPuids).ToArray()})
             ).ToDictionary(r => r.Puid, y=>y);
            var today = LocalDate.FromDateTime(DateTime.Now);
            foreach (var item in projects)
            {
                // Set when the date-change branch has already reported a conflict with a changing
                // parent, so the general parent check at the end does not report it again.
                var isParentChanging = false;
                // Only stored projects get the date-change checks; new ones go straight to the
                // parent check.
                if (existsProjects.ContainsKey(item.Puid))
                {
                    var existsProject = existsProjects[item.Puid];
                    // An unchanged end date skips this whole block, so it is never compared with
                    // today.
                    if (item.FinalEndOn != existsProject.FinalEndOn)
                    {// 结束时间改变
                        if (item.FinalEndOn < today)
                        {// 新结束时间小于今天
                            context.AddFailure(item.Sn, "完成时间 " + item.FinalEndOn.ToDateString("yyyy-MM-dd") + " 不能早于 " +
                                                        today.ToDateString("yyyy-MM-dd"));
                            continue;
                        }
                        logger.LogInformation("开始检查 "+item.Puid +" 完成时间变更校验");
                        var subProjects = (await sender.Send(new GetSubProjectsQuery(item.Id, true), token));
                        // Sub-projects that are also submitted are left out here. The rest, plus
                        // the parent, are looked up among projects currently in a change workflow.
                        var changes = subProjects.Where(p => !existsIds.Contains(p.Puid)).Select(p => p.Puid);
                        logger.LogInformation("项目{id}子项目检查: {@changes}", item.Id, changes);
                        if (item.ParentPuid.IsNotNullAndWhiteSpace())
                        {
                            changes = changes.Append(item.ParentPuid);
                        }
                        
                        var changeProject = await conn.QueryAsync<WorkflowProjectModel>("select * from vw_changing_project where puid=ANY(@Puids) and is_deleted=false",new{Puids=changes.ToArray()});
                        var changeProjectIds = changeProject.Select(p => p.Puid).ToHashSet();
                        logger.LogInformation("变更中项目检查: {@changes}", changeProjectIds);
                        
                        if (item.ParentPuid.IsNotNullAndWhiteSpace())
                        {
                            // A submitted parent takes precedence over its changing row from the
                            // view; if neither exists, nothing is reported here.
                            var parent = projects.Find(p=>p.Puid == item.ParentPuid) ??
                                         changeProject.FirstOrDefault(p => p.Puid == item.ParentPuid);
                            if (parent is not null && item.FinalEndOn > parent.FinalEndOn)
                            {// 新结束时间大于父项目
                                isParentChanging = true;
                                var message =
                                    $"完成时间 {item.FinalEndOn.ToDateString("yyyy-MM-dd")} 不能晚于变更中父项目『{parent.Title}』的完成时间 {parent.FinalEndOn.ToDateString("yyyy-MM-dd")}";
                                context.AddFailure(item.Sn, message);
                            }
                        }

                        var subItem = projects.Where(p => p.ParentPuid == item.Puid);
                        var subhash = subItem.Select(p => p.Puid).ToHashSet();
                        var subproject = subProjects.Where(p => !subhash.Contains(p.Puid) && p.Puid != item.ParentPuid);
                        // Submitted children of this project are joined with stored sub-projects
                        // that are not submitted and are not the parent. Any project that was
                        // submitted is replaced by its submitted copy from projectDict.
                        var removeDuplicated = subItem.Concat(subproject).Select(p =>
                        {
                            if(p.Puid is not null && projectDict.ContainsKey(p.Puid))
                            {
                                return projectDict[p.Puid] as IProject;
                            }
                            return p as IProject;
                        });
                        // Example: a new end on day 10 with a child ending on day 12 gives one
                        // failure, while a child ending on day 10 passes because the comparison is
                        // strict. DistinctBy keeps one failure per child Puid.
                        var result = removeDuplicated.Where(p => p.FinalEndOn > item.FinalEndOn).DistinctBy(p => p.Puid).ToList();
                        if (result.Count > 0)
                        {
                            addErrors(result.Select(p => (item.Sn, $"完成时间 {item.FinalEndOn.ToDateString("yyyy-MM-dd")} 不能早于子项目『{p.Title}』的完成时间 {p.FinalEndOn.ToDateString("yyyy-MM-dd")}")));
                        }
                    }
                }

                // Runs for every project with a parent, unless the past-date check already failed
                // and its continue skipped ahead.
                if (item.ParentPuid.IsNotNullAndWhiteSpace())
                {
                    // The parent is taken from the submission first, then from the stored rows
                    // loaded through parentPuids.
                    var parent = projects.Find(p=>p.Puid == item.ParentPuid) ??
                                 existsProjects.Values.FirstOrDefault(p => p.Puid == item.ParentPuid);
                    if (parent is null)
                    {
                        context.AddFailure(item.Sn, "父项目不存在");
                    } else if (!isParentChanging && parent is not null && item.FinalEndOn > parent.FinalEndOn)
                    {// 新结束时间大于父项目
                        var message =
                            $"完成时间 {item.FinalEndOn.ToDateString("yyyy-MM-dd")} 不能超过父项目『{parent.Title}』的完成时间 {parent.FinalEndOn.ToDateString("yyyy-MM-dd")}";
                        context.AddFailure(item.Sn, message);
                    }
                }
            }
        });
    }
}
