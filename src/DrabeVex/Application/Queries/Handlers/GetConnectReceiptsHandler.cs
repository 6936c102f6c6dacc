/*
 * Lists project-receipt workflows awaiting one user: audit_info rows of that type, still
 * unsubmitted or unreceived, not deleted, with the user as responsible person, other than the
 * given audit. Fields of each row's first project are lifted out of its JSON data into columns. A
 * left join on ancestor_id then adds the source project's title as from_source. Dapper maps the
 * columns to the model by name, and rows come back ordered by final end date, then project id.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries.Handlers;

public class GetConnectReceiptsHandler: IRequestHandler<GetConnectReceiptsQuery, IEnumerable<ConnectReceiptProjectModel>>
{
    /// <summary>
    /// Supplies the connection on which the query runs; the handler keeps no other state.
    /// </summary>
    private readonly IDbContext _db;

    public GetConnectReceiptsHandler(IDbContext db)
    {
        _db = db;
    }
    /// <summary>
    /// AuditId only removes that one audit from the result and is not used to pick rows. Status and
    /// type are passed as arrays so the SQL can match them with ANY. A row whose ancestor_id
    /// matches no project is kept, with a null from_source.
    /// </summary>
    public async Task<IEnumerable<ConnectReceiptProjectModel>> Handle(GetConnectReceiptsQuery request, CancellationToken cancellationToken)
    {
      
        // Only data.projects[0] of each workflow is read, so a receipt stands for its first
        // project alone.
        return await _db.GetConnection().QueryAsync<ConnectReceiptProjectModel>(@"with abc as (select 
                ai.id as audit_id,
                ai.title as audit_title,
                jsonb_path_query(ai.data, '$.projects[0]')->>'id' as project_id,
                jsonb_path_query(ai.data, '$.projects[0]')->>'puid' as project_puid,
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
            where
                ai.id !=@AuditId and
                ai.responsible_person=@UserId and
                ai.status=ANY(@Status) and
                ai.is_deleted = false and
                ai.audit_type=ANY(@Types))
            select abc.*, p.title as from_source from abc left join project p on p.id = (abc.ancestor_id)::int8 order by abc.final_end_on, abc.project_id
            ", new
        {
            AuditId = request.AuditId,
            Status = new[] { (int)AuditStatus.UnSubmitted, (int)AuditStatus.UnReceived },
            Types = new[] { (int)AuditType.ProjectReceipt },
            UserId = request.UserId
        });
    }
}
