/*
 * Lists the file attachments of one audit_info row by expanding the JSON items array in its
 * attachments column with PostgreSQL jsonb functions. Handle hands the request to a private method
 * that picks one of two queries. Without DownloadAll, attachments are filtered by the request's
 * puid. With DownloadAll, every attachment that has a name and a url path is returned, along with
 * the title of the project whose puid matches.
 */
using DrabeVex.Database;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries.Handlers;

public class GetWorkflowFilesListHandler : IRequestHandler<GetWorkflowFilesListQuery, IEnumerable<WorkflowFileModel>>
{
    private readonly IDbContext _db;

    public GetWorkflowFilesListHandler(IDbContext db)
    {
        _db = db;
    }
    
    public async Task<IEnumerable<WorkflowFileModel>> Handle(GetWorkflowFilesListQuery request, CancellationToken cancellationToken)
    {
        var files  = await GetWorkflowAttachmentsFilesList(request);
        return files;
    }

    private async Task<IEnumerable<WorkflowFileModel>> GetWorkflowAttachmentsFilesList(GetWorkflowFilesListQuery request)
    {
        var id = request.AuditId;
        var puid = request.Puid;
        string sql;

        if (!request.DownloadAll)
        {
            // Each jsonb_array_elements call expands the same items array. Set-returning calls of
            // equal length in one select list line up row by row, so each row carries the name,
            // puid and url_path of a single item.
            sql = @"
                    with abc as(
                        select
                            jsonb_array_elements(attachments->'items')->>'name' as name, 
                            jsonb_array_elements(attachments->'items')->>'puid' as puid, 
                            jsonb_array_elements(attachments->'items')->>'url_path' as url_path
                        from audit_info where id=@AuditId
                    )
                    select * from abc
                ";
            // With a puid, only that project's attachments that have both a non-empty url path and
            // a non-empty name are returned.
            if (puid.IsNotNullAndEmpty())
            {
                sql += " where puid = @Puid and length(url_path) > 0 and length(name) > 0 ";
            }
            else
            {
                // Without a puid, the query returns items whose puid is missing or shorter than
                // five characters, and it does not check the name or url path.
                sql += " where length(puid) < 5 or puid is null ";
            }
            return await _db.GetConnection().QueryAsync<WorkflowFileModel>(sql, new { AuditId = id, Puid = request.Puid });
        }

        // The second CTE expands the projects array of the same row in the same way. The left join
        // keeps attachments whose puid matches no project, leaving their project_title null.
        sql = @"
                with abc as(
                    select
                        jsonb_array_elements(attachments->'items')->>'name' as name, 
                        jsonb_array_elements(attachments->'items')->>'puid' as puid, 
                        jsonb_array_elements(attachments->'items')->>'url_path' as url_path
                    from audit_info where id=@AuditId
                ),
                xyz as (
                    select
                        jsonb_array_elements(data->'projects')->>'puid' as puid,
                        jsonb_array_elements(data->'projects')->>'title' as title
                    from audit_info where id=@AuditId
                ) 
                select
                    abc.*,
                    xyz.title as project_title
                from abc left join xyz on xyz.puid = abc.puid
                where length(url_path) > 0 and length(name) > 0
            ";
        return await _db.GetConnection().QueryAsync<WorkflowFileModel>(sql, new { AuditId = id, Puid = request.Puid });
    }

    
}
