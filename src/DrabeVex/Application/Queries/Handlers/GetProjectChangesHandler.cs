/*
 * Answers five MediatR queries about project change records with Dapper on the connection from
 * IDbContext. The change and review checks read vw_changing_project, where ProjectChange marks a
 * change and ProjectIssue marks a review. The history query reads ids from audit_info instead,
 * matching the puid against a full-text tags column.
 */
using Dapper;
using DrabeVex.Database;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetProjectChangesHandler: IRequestHandler<GetProjectIsChangingQuery, bool>,
        IRequestHandler<GetChangingProjectsQuery, string[]>,IRequestHandler<GetProjectIsReviewingQuery, bool>,IRequestHandler<GetReviewingProjectsQuery, string[]>,
        IRequestHandler<GetProjectChangesHistoryQuery,string []>
    {
        private readonly IDbContext _db;

        public GetProjectChangesHandler(IDbContext db)
        {
            _db = db;
        }

        public async Task<bool> Handle(GetProjectIsChangingQuery request, CancellationToken cancellationToken)
        {
            // Like the other queries this one filters on is_deleted, so deleted change
            // records do not count.
            return await _db.GetConnection().ExecuteScalarAsync<bool>(
                "select exists(select id from vw_changing_project where audit_type=@ChangeType and puid=@Puid and is_deleted=false)",
                new { request.Puid,ChangeType = AuditType.ProjectChange });
        }

        public async Task<bool> Handle(GetProjectIsReviewingQuery request, CancellationToken cancellationToken)
        {
            // The review types are sent as an int array so audit_type can be matched with ANY,
            // which lets more than one type count as reviewing.
            var types = new[] { (int)AuditType.ProjectIssue };
            return await _db.GetConnection().ExecuteScalarAsync<bool>(
                "select exists(select id from vw_changing_project where audit_type=ANY(@Types) and puid=@Puid and is_deleted=false)",
                new { request.Puid,Types = types });
        }

        public async Task<string[]> Handle(GetChangingProjectsQuery request, CancellationToken cancellationToken)
        {
            // A null or empty puid list returns an empty array without querying the database.
            if (request.Puids?.Length is null or 0)
            {
                return Array.Empty<string>();
            }
            var res = (await _db.GetConnection().QueryAsync<string>(
                "select puid from vw_changing_project where puid=ANY(@Puids) and audit_type=@ChangeType and is_deleted=false",
                new { request.Puids,ChangeType = AuditType.ProjectChange })).ToArray();
            // If the view returns the same puid more than once, Distinct keeps one copy; rows A,
            // A, B give [A, B].
            return res.Distinct().ToArray();
        }

        public async Task<string[]> Handle(GetReviewingProjectsQuery request, CancellationToken cancellationToken)
        {
            if (request.Puids?.Length is null or 0)
            {
                return Array.Empty<string>();
            }
            var types = new[] { (int)AuditType.ProjectIssue };
            return (await _db.GetConnection().QueryAsync<string>(
                "select puid from vw_changing_project where audit_type=ANY(@Types) and puid=ANY(@Puids) and is_deleted=false",
                new { request.Puids,Types = types })).ToArray();
        }

        public async Task<string[]> Handle(GetProjectChangesHistoryQuery request, CancellationToken cancellationToken)
        {
            // A null or empty status filter falls back to Approved only.
            var status = request.Status is { Length: > 0 } ? request.Status : new[] { AuditStatus.Approved };
            // Puid is cast to tsquery and matched with @@ against tags, so its text must parse as
            // a PostgreSQL tsquery.
            var sqlTxt = "select id from audit_info where tags @@ CAST(@Puid AS tsquery) and audit_type=@ChangeType and status=ANY(@Status) and is_deleted=false ";
            // The optional cut-off is added before the order by clause, keeping records modified
            // at or before VersionedOn.
            if (request.VersionedOn.HasValue)
            {
                sqlTxt += " and modified_on <= @VersionedOn ";
            }
            // Ids come back oldest first by modified_on, and statuses are sent as ints for the ANY
            // array parameter.
            return (await _db.GetConnection().QueryAsync<string>(
                    sqlTxt +" order by modified_on",
                    new { request.Puid, request.VersionedOn, ChangeType = AuditType.ProjectChange, Status = status.Select(s => (int)s).ToArray() }))
                .ToArray();
        }
    }
}
