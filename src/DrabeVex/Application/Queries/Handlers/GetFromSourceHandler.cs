/*
 * Finds the source title for an audit workflow. Only receipt-type audits yield a title, based on
 * the first project in the workflow data. A null workflow or any other audit type gives an empty
 * string.
 */
using DrabeVex.Data;
using DrabeVex.Database;

namespace DrabeVex.Application.Queries.Handlers;

public class GetFromSourceHandler : IRequestHandler<GetFromSourceQuery, string>
{
    private readonly IDbContext _db;

    public GetFromSourceHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<string> Handle(GetFromSourceQuery request, CancellationToken cancellationToken)
    {
        var fromSource = await GetTaskFromSource(request.Workflow);
        return fromSource;
    }

    private async Task<string> GetTaskFromSource(AuditInfo workflow)
    {
        if (workflow == null)
        {
            return string.Empty;
        }
        if (workflow.AuditType.IsReceiptType())
        {
            var project = workflow.Data.Projects?.FirstOrDefault();
            // Process-schedule audits return the first project's own title without the level check
            // below.
            if (workflow.AuditType.IsProcessSchedule())
            {
                return project!.Title!;
            }
            // A top-level project (level 1, or no parent puid) supplies its own title. Otherwise
            // the ancestor's title is read from the project table by AncestorId.
            if (project!.IdLevel == 1 || project.ParentPuid.IsNullOrWhiteSpace())
            {
                return project.Title!;
            }
            return await _db.GetConnection().ExecuteScalarAsync<string>("select title from project where id=@Id", new { Id = project.AncestorId });
        }
        return string.Empty;
    }
}
