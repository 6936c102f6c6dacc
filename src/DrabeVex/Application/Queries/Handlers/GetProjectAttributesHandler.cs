/*
 * Lists project attributes, optionally of one type, and adjusts the list for the caller. When a
 * type is given, each attribute is flagged as in use if its code appears on any project row not
 * marked deleted. The request's scene then decides whether disabled attributes are dropped, and
 * other scenes get the full list.
 */
using Dapper;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    class AttributeModel
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public bool IsDisabled { get; set; }
    }

    public class GetProjectAttributesHandler : IRequestHandler<GetProjectAttributesQuery, IEnumerable<ProjectAttribute>>
    {
        readonly IProjectReadOnlyRepository _repo;
        readonly IDbContext _db;

        public GetProjectAttributesHandler(IProjectReadOnlyRepository repo, IDbContext db)
        {
            _repo = repo;
            _db = db;
        }

        public async Task<IEnumerable<ProjectAttribute>> Handle(GetProjectAttributesQuery request, CancellationToken cancellationToken)
        {
            var list = await _repo.GetProjectAttributesAsync(request.AttrType);

            //set is used
            if (request.AttrType != null)
            {
                var usingCodes = await GetUsingAttrCodes(request.AttrType.Value);
                // A hash set avoids scanning the code array once for every attribute.
                var usingCodesHs = usingCodes.ToHashSet();
                foreach (var attr in list)
                {
                    attr.IsInUsing = usingCodesHs.Contains(attr.Code);
                }
            }

            // Both project-issue and project-change drop disabled attributes, and any other scene,
            // including null, returns the list as it is.
            switch (request.Scene)
            {
                case "project-issue":
                    {
                        list = await CleanupForProjectIssueAsync(list);
                    }
                    break;
                case "project-change":
                    {
                        list = await CleanupForProjectIssueAsync(list);
                    }
                    break;
            }

            return list;
        }

        public async Task<IEnumerable<ProjectAttribute>> CleanupForProjectIssueAsync(IEnumerable<ProjectAttribute> list)
        {
            // The filter is lazy, so the Where runs only when the caller enumerates the returned
            // sequence.
            return await Task.FromResult(list.Where(w => !w.IsDisabled));
        }

        private async Task<string[]> GetUsingAttrCodes(ProjectAttributeType type)
        {
            // Group codes sit in an array column, and unnest turns each element into its own row,
            // so a project with groups A and B contributes both codes. The other types read a
            // single code column.
            var sql = type switch
            {
                ProjectAttributeType.Category => "select distinct category_code from project where is_deleted = false ",
                ProjectAttributeType.Group => " select distinct unnest(group_codes) from project where is_deleted = false ",
                ProjectAttributeType.Level => " select distinct level_code from project where is_deleted = false ",
                ProjectAttributeType.Type => " select distinct type_code from project where is_deleted = false ",
                _ => string.Empty
            };

            // A type with no matching column gets an empty query and so yields no codes, which
            // flags every attribute of that type as not in use.
            if (sql.IsNullOrWhiteSpace())
            {
                return Array.Empty<string>();
            }

            var result = await _db.GetConnection("Default").QueryAsync<string>(sql);

            return result.ToArray();
        }
    }
}
