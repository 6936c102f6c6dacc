/*
 * Resolves the group of connected receipt workflows around a given audit as a MediatR
 * request/handler pair. The handler loads a slim AuditModel row from audit_info and then branches.
 * For a master receipt, meaning one without ConnectReceiptId, it returns the audits listed in its
 * ConnectedAuditIds. For a submitted connected receipt, it returns the master plus the sibling
 * receipts, excluding the requested one. Both branches read the same fields from the first project
 * in each audit's JSON data, join project on ancestor_id to fill from_source, and sort by final
 * end date, then project puid.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using FluentScheduler;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Database.Application;

/// <summary>
/// The id defaults to null, and a null or unknown AuditId makes GetAsync return null, which then
/// yields an empty result.
/// </summary>
public class GetConnectedReceiptWorkflowsQuery(string id = null) : IRequest<IEnumerable<ConnectReceiptProjectModel>>
{
    public string AuditId { get; set; } = id;

    /// <summary>For model binding from the query string.</summary>
    public GetConnectedReceiptWorkflowsQuery() : this(null)
    {
    }
}

/// <summary>
/// Depends only on IDbContext; each call opens its own connection and builds a fresh result set.
/// </summary>
public class GetConnectedReceiptWorkflowsHandler(IDbContext db) : IRequestHandler<GetConnectedReceiptWorkflowsQuery, IEnumerable<ConnectReceiptProjectModel>>
{
    public async Task<IEnumerable<ConnectReceiptProjectModel>> Handle(GetConnectedReceiptWorkflowsQuery request, CancellationToken cancellationToken)
    {
        // Uses the connection named Default; disposing it at the end of the method closes it after
        // every query has run.
        using var conn = db.GetConnection("Default");

        var target = await conn.GetAsync<AuditModel>(request.AuditId);
        if (target == null)
        {
            return Enumerable.Empty<ConnectReceiptProjectModel>();
        }
        // A receipt whose ConnectReceiptId is blank is treated as the master of its group.
        if (!target.IsConnected) // 本身是主回执，查找所有的关联回执 
        {
            // A master whose ConnectedAuditIds is null or empty has no group, so no query is run.
            if (target.ConnectedAuditIds is not { Length: > 0 })
            {
                return Enumerable.Empty<ConnectReceiptProjectModel>();
            }

            // Rows get a literal connect_type of 2 from the SQL, and this branch sets no
            // ConnectType in code; the master itself is not returned because only its connected
            // ids are queried.
            var items = await conn.QueryAsync<ConnectReceiptProjectModel>(@"with abc as (select 
                        ai.id as audit_id,
                        ai.title as audit_title,
                        2 as connect_type,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'puid' as project_puid,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'id' as project_id,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'parent_puid' as parent_project_puid,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'title' as project_title,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'ancestor_id' as ancestor_id,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'person_liable_id' as responsible_person,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'person_liable' as responsible_person_name,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'assigner' as assigner_name,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'assigner_id' as assigner_id,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'manager' as manager_name,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'manage_by' as manager_id,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'person_liable_id' as responsible_person,
                        jsonb_path_query(ai.data, '$.projects[0]')->>'person_liable' as responsible_person_name,
                        (jsonb_path_query(ai.data, '$.projects[0]')->>'is_secret')::boolean as is_secret,
                        (jsonb_path_query(ai.data, '$.projects[0]')->>'final_end_on')::date as final_end_on
                    from audit_info ai where ai.id =ANY(@Ids))
                    select abc.*, p.title as from_source from abc left join project p on p.id = (abc.ancestor_id)::int8 order by abc.final_end_on, abc.project_puid
                ", new { Ids = target.ConnectedAuditIds, CurId = request.AuditId });

            return items;
        }

        // Only connected receipts reach this check, since master receipts have already returned
        // above whatever their status.
        if (target.Status.IsUnSubmitted()) //未提交的回执 返回空
        {
            return Enumerable.Empty<ConnectReceiptProjectModel>();
        }

        // connect 回执， 先查到回执， 再查到主体， 再查到绑定的关联回执
        var receipt = await conn.GetAsync<AuditModel>(target.ConnectReceiptId);
        // Example: master M with ConnectedAuditIds [A, B, C] and a request for B gives ids [A, C,
        // M], so the caller sees its master and siblings but not itself.
        var ids = receipt.ConnectedAuditIds.Where(id => id != request.AuditId).Append(target.ConnectReceiptId)
            .ToArray();
        var res = await conn.QueryAsync<ConnectReceiptProjectModel>(@"with abc as (select 
                    ai.id as audit_id,
                    ai.title as audit_title,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'puid' as project_puid,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'id' as project_id,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'parent_puid' as parent_project_puid,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'title' as project_title,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'ancestor_id' as ancestor_id,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'person_liable_id' as responsible_person,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'person_liable' as responsible_person_name,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'assigner' as assigner_name,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'assigner_id' as assigner_id,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'manager' as manager_name,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'manage_by' as manager_id,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'person_liable_id' as responsible_person,
                    jsonb_path_query(ai.data, '$.projects[0]')->>'person_liable' as responsible_person_name,
                    (jsonb_path_query(ai.data, '$.projects[0]')->>'is_secret')::boolean as is_secret,
                    (jsonb_path_query(ai.data, '$.projects[0]')->>'final_end_on')::date as final_end_on
                from audit_info ai
                where ai.id =ANY(@Ids))
            select abc.*, p.title as from_source from abc left join project p on p.id = (abc.ancestor_id)::int8 order by abc.final_end_on, abc.project_puid
            ", new { Ids = ids });
        foreach (var item in res)
        {
            // The master row is identified by comparing its id with ConnectReceiptId; every other
            // row is marked Slave.
            item.ConnectType = item.AuditId == target.ConnectReceiptId
                ? ConnectReceiptType.Master
                : ConnectReceiptType.Slave;
        }

        return res;
    }

    /// <summary>
    /// A minimal projection of audit_info read through GetAsync; Id is an explicit key, so the
    /// stored string is used rather than a generated one.
    /// </summary>
    [Table("audit_info")]
    internal class AuditModel
    {
        [ExplicitKey] public string Id { get; set; }

        /// <summary>
        /// Computed and excluded from writes; it is true exactly when ConnectReceiptId is
        /// non-blank, which marks a connected, non-master receipt.
        /// </summary>
        [Write(false)] public bool IsConnected => ConnectReceiptId.IsNotNullAndWhiteSpace();
        
        public AuditStatus Status { get; set; }

        /// <summary>
        /// Set on a master receipt to the ids of the receipts linked to it; both branches read it.
        /// </summary>
        public string[] ConnectedAuditIds { set; get; }

        public string ConnectReceiptId { set; get; }
    }
}
