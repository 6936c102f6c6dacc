/*
 * Fills in and trims a workflow audit after the workflow info query returns it, changing the
 * response in place. Null or deleted responses, and those with no project puids, are left as they
 * are. It then looks up each project's missing accountability unit full name through an
 * organization query and syncs project attribute names for unsubmitted, non-receipt workflows.
 * Last, unless the record is an unsubmitted ProjectChange, it removes projects the database marks
 * as deleted from the project list, the cached puids and, for changed ProjectChange records, the
 * add, remove and update lists.
 */
using Dapper;
using Dapper.Smoothie;
using AspNetCore.AuthLess;
using NorvoRix.Cache;
using NorvoRix.Diffs;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using MediatR.Pipeline;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using System.Data;
using DrabeVex.Application.Commands;

namespace DrabeVex.Application.Queries.Handlers;

public class GetWorkflowInfoPostProcessor(IDbContext db, ISender sender) : IRequestPostProcessor<GetWorkflowInfoQuery, AuditModel>
{
    private readonly IDbContext _db = db;
    private readonly ISender _sender = sender;

    public async Task Process(GetWorkflowInfoQuery request, AuditModel response, CancellationToken cancellationToken)
    {
        // The `?? true` makes a null response count as deleted, so nothing below runs for it.
        if (response?.IsDeleted ?? true)
        {
            return;
        }

        // The gate is the puid array, not the Projects list, so a response with projects but null
        // or empty ProjectPuids gets no enrichment and no filtering.
        if (response.Data?.ProjectPuids?.Length > 0)
        {
            // Enrich AccountabilityUnitFullName from organization if missing
            var projectsNeedingOrgLookup = response.Data?.Projects
                .Where(project => project.AccountabilityUnitId.IsNotNullAndEmpty() && project.AccountabilityUnitFullName.IsNullOrEmpty());
            // The query is deferred, so Any and the foreach below each run the filter over
            // Projects again.
            if (projectsNeedingOrgLookup.Any())
            {
                var httpContext = AppServicesHelper.CurrentHttpContext;
                // The sender is resolved from the current request's services rather than taken
                // from the injected _sender.
                var localSender = httpContext?.RequestServices.GetService<ISender>();

                foreach (var project in projectsNeedingOrgLookup)
                {
                    var org = await localSender.Send(new GetOrganizationQuery(project.AccountabilityUnitId), cancellationToken);
                    // When no organization is found the name is set to null, so that project still
                    // matches the lookup filter on a later call.
                    project.AccountabilityUnitFullName = org?.OrgFullPath;
                }
            }

            // This runs before the ProjectChange return below, so unsubmitted ProjectChange
            // records still get their names synced.
            await SyncFlowProjectAttributeNamesAsync(response);

            // ProjectChange records still being edited keep the project list written at copy time, so the
            // deleted-project filtering below is skipped for them.
            if (response.AuditType == AuditType.ProjectChange && response.Status.IsUnSubmitted())
            {
                // ProjectChange项目列表由copy时写入，直接返回，跳过已删除项目过滤
                return;
            }

            // Current and cached puids are checked together; with ProjectPuids [a, b],
            // CachedProjectPuids [c] and b deleted in the table, deletedPuids becomes {b}.
            var originalPuids = (response.Data.ProjectPuids ?? []).Concat(response.Data.CachedProjectPuids ?? []).ToArray();
            var productsPuids = await _db.GetConnection("Default").QueryAsync<string>(
                "select puid from project where puid=ANY(@Puids) and is_deleted=true", new { Puids = originalPuids });
            var deletedPuids = productsPuids.ToHashSet();

            if (deletedPuids.Count > 0)
            {
                response.Data.Projects = response.Data.Projects.Where(p => !deletedPuids.Contains(p.Puid)).ToList();
                // A null cached list becomes an empty array here.
                response.Data.CachedProjectPuids = response.Data.CachedProjectPuids?.Except(deletedPuids).ToArray() ?? [];

                if (response.AuditType == AuditType.ProjectChange)
                {
                    if (response?.Data?.ModifiedData?.IsChanged ?? false)
                    {
                        // Change entries are matched on Id against the deleted puids, and only
                        // when IsChanged is true.
                        response.Data.ModifiedData.AddList = response.Data.ModifiedData?.AddList?.Where(item=>!deletedPuids.Contains(item.Id)).ToList();
                        response.Data.ModifiedData.RemoveList = response.Data.ModifiedData?.RemoveList?.Where(item => !deletedPuids.Contains(item.Id)).ToList();
                        response.Data.ModifiedData.UpdateList = response.Data.ModifiedData?.UpdateList?.Where(item => !deletedPuids.Contains(item.Id)).ToList();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends SyncProjectAttributeNamesCommand with the project list, but only for unsubmitted
    /// workflows whose type IsReceiptType(true) rejects, and only when there are projects.
    /// </summary>
    private async Task SyncFlowProjectAttributeNamesAsync(AuditModel workflow)
    {
        // 同步属性名 只同步单据保存中状态的数据
        if(!workflow.Status.IsUnSubmitted() || workflow.AuditType.IsReceiptType(true))
        {
            return ;
        }
        var Projects = workflow.Data?.Projects;

        if (!Projects.Any())
        {
            return;
        }
        await _sender.Send(new SyncProjectAttributeNamesCommand(Projects));
    }
}
