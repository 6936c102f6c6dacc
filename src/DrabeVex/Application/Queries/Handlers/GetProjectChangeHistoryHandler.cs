/*
 * Looks up project-change audits for a project puid, returning either the full AuditInfo rows or
 * just their ids. Both queries match non-deleted audits of type ProjectChange with status 10 or 20
 * whose JSON data holds the puid under project_puid.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Data;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetProjectChangeHistoryHandler : IRequestHandler<GetProjectChangeHistoryQuery, IEnumerable<AuditInfo>>,
    IRequestHandler<GetProjectChangeHistoryAuditIdsQuery, string[]>
{
    private readonly IDbContext _db;

    public GetProjectChangeHistoryHandler(IDbContext db)
    {
        _db = db;
    }
    public async Task<IEnumerable<AuditInfo>> Handle(GetProjectChangeHistoryQuery request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // The PostgreSQL jsonb ? operator is true when the project_puid value is that string
        // itself, an array containing it, or an object with it as a key.
        return await conn.QueryAsync<AuditInfo>(
            "select * from audit_info where is_deleted=false and status=ANY(@Status) and audit_type=@Type and data->'project_puid' ? @Puid",
            new
            {
                Puid = request.Puid,
                Type = AuditType.ProjectChange,
                Status = new[] { 10, 20 }
            });
    }

    public async Task<string[]> Handle(GetProjectChangeHistoryAuditIdsQuery request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        var model = await conn.QueryAsync<string>(
            "select id from audit_info where is_deleted=false and status=ANY(@Status) and audit_type=@Type and data->'project_puid' ? @Puid",
            new
            {
                Puid = request.Puid,
                Type = AuditType.ProjectChange,
                Status = new[] { 10, 20 }
            });
        
        // The query result is copied into an array to match the string[] return type.
        return model.ToArray();
    }
}
