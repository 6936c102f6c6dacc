using DrabeVex.Models;

namespace DrabeVex.Application.Queries.Handlers;

/// <summary>
/// A user's tasks (task_info.created_by, as CreateTaskInfoCommand writes them) of one type and
/// status, newest first, and their count under the same filters. The list adds what the task
/// pages show of each task's form: its first project, the receipt's completion, the connected
/// receipt and the user's buttons.
/// </summary>
public class GetTasksByTypeHandler : IRequestHandler<GetTasksByTypeQuery, IEnumerable<TaskInfoModel>>,
    IRequestHandler<GetTasksByTypeCountQuery, int>
{
    private readonly IDbContext _db;

    public GetTasksByTypeHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<IEnumerable<TaskInfoModel>> Handle(GetTasksByTypeQuery request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        var tasks = (await conn.QueryAsync<TaskInfoModel>($@"
            select ti.id, ti.todo_id, ti.name, ti.status, ti.type, ti.audit_id, ti.audit_code, ti.audit_status,
                   tsvector_to_array(ti.tags) as tags, ti.from_source, ti.target_requirements, ti.end_time, ti.light,
                   ti.responsible_person, ti.responsible_person_name, ti.current_process_person,
                   ti.current_process_person_name, ti.receipt_remark, ti.created_by, ti.created_on, ti.audit_type
            from task_info ti
            where {Filter(request)}
            order by ti.created_on desc
            limit @Limit offset @Offset",
            Parameters(request, new { request.Limit, Offset = (request.Page - 1) * request.Limit }))).ToList();

        var auditIds = tasks.Select(t => t.AuditId).Where(id => id.IsNotNullAndWhiteSpace()).Distinct().ToArray();
        var audits = (await conn.Where<AuditModel>("id = ANY(@Ids)", new { Ids = auditIds }).QueryAsync())
            .ToDictionary(a => a.Id);

        foreach (var task in tasks)
        {
            task.StatusName = task.Status.GetDescription();
            task.TypeName = task.Type.GetDescription();
            task.AuditStatusName = task.AuditStatus.GetDescription();
            if (task.AuditId is null || !audits.TryGetValue(task.AuditId, out var audit))
            {
                continue;
            }

            audit.InitActions(request.UserId);
            task.Actions = audit.Actions;
            var project = audit.Data?.Projects?.FirstOrDefault();
            task.ProjectPuid = project?.Puid;
            task.IsSecret = project?.IsSecret ?? false;
            task.ProjectTypeName = project?.TypeName;
            task.CompleteType = audit.Data?.ReceiptData?.CompleteType;
            // A receipt others are connected to is the main one; one connected to another is a
            // sub-receipt. Both link to the main receipt.
            task.ConnectType = audit.ConnectedAuditIds?.Any() == true ? ConnectReceiptType.Master
                : audit.ConnectReceiptId.IsNotNullAndWhiteSpace() ? ConnectReceiptType.Slave
                : ConnectReceiptType.None;
            task.IsConnected = task.ConnectType != ConnectReceiptType.None;
            if (task.IsConnected)
            {
                var mainId = task.ConnectType == ConnectReceiptType.Master ? audit.Id : audit.ConnectReceiptId;
                task.ConnectReceiptUrl = PageUrl.GetTaskTodoUrl(audit.AuditType, mainId);
            }
        }

        return tasks;
    }

    public async Task<int> Handle(GetTasksByTypeCountQuery request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        return await conn.ExecuteScalarAsync<int>($"select count(*) from task_info ti where {Filter(request)}",
            Parameters(request, new { }));
    }

    /// <summary>
    /// The filters both queries share: the form status, the latest task of each form and the
    /// keyword on the task name only when asked for.
    /// </summary>
    private static string Filter(IGetTaskByType request)
    {
        var filter = "ti.created_by = @UserId and ti.type = @Type and ti.status = @Status and ti.is_deleted = false";
        if (request.AuditStatus.HasValue) filter += " and ti.audit_status = @AuditStatus";
        if (request.IsLatest) filter += " and ti.is_latest = true";
        if (request.Q.IsNotNullAndWhiteSpace()) filter += " and ti.name like @Q";
        return filter;
    }

    private static DynamicParameters Parameters(IGetTaskByType request, object paging)
    {
        var parameters = new DynamicParameters(paging);
        parameters.AddDynamicParams(new
        {
            request.UserId,
            request.Type,
            request.Status,
            request.AuditStatus,
            Q = $"%{request.Q}%"
        });
        return parameters;
    }
}
