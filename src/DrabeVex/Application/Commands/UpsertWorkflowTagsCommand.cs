/*
 * Writes an audit's tags, joined by spaces and cast to tsvector, into its audit_info row and into
 * every task_info row for that audit. Unless override is requested, new tags are merged with the
 * ones already stored.
 */
using Dapper;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands;

public class UpsertWorkflowTagsCommand:IRequest
{
    public UpsertWorkflowTagsCommand(string auditId,bool clean = false, params string[] tags)
    {
        AuditId = auditId;
        // A null or empty params list becomes an empty array, so Tags is never null after
        // construction.
        Tags = tags is {Length:>0}? tags: Array.Empty<string>();
        ShouldOverride = clean;
    }

    public string[] Tags { get; set; }
    
    public bool ShouldOverride { get; set; }

    public string AuditId { get; set; }
}

public class UpsertWorkflowTagsCommandHandler : IRequestHandler<UpsertWorkflowTagsCommand>
{
    private readonly IDbContext _db;

    public UpsertWorkflowTagsCommandHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task Handle(UpsertWorkflowTagsCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();

        var tags = request.Tags;
        if (!request.ShouldOverride)
        {
            // The stored tags are read back as text and split on single spaces.
            var existedTags = await conn.ExecuteScalarAsync<string>(
                "select tags::text from audit_info where id=@Id",
                new { Id = request.AuditId });

            if (existedTags.IsNotNullAndEmpty())
            {
                // New tags come first and the stored ones are appended; Distinct then drops
                // repeats and keeps the first copy.
                tags = tags.Concat(existedTags.Split(' ')).Distinct().ToArray();
            }
        }

        // In override mode stored tags are ignored; with no tags an empty string is written.
        await conn.ExecuteAsync(
            "update audit_info set tags = @Tags::tsvector where id=@Id",
            new {Tags = string.Join(" ", tags), Id = request.AuditId});


        // Task rows get the same tag string as the audit row, matched on audit_id.
        await conn.ExecuteAsync(
            "update task_info set tags = @Tags::tsvector where audit_id=@AuditId",
            new {Tags =  string.Join(" ", tags), AuditId = request.AuditId});
    }
}
