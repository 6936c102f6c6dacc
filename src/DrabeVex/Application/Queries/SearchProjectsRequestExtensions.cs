using System.Text.RegularExpressions;
using Dapper;
using DrabeVex.Database;

namespace DrabeVex.Application.Queries;

/// <summary>
/// The SQL conditions of the project search over "project_search s" (or "project_report_search s")
/// joined with "project p". Conditions take every value as a parameter of the request (@Name),
/// because the request is the parameter object of the query.
/// </summary>
public static class SearchProjectsRequestExtensions
{
    /// <summary>
    /// The conditions for this request, to be joined with " AND ". Columns are written " s.x" and
    /// subqueries "select 1 from project_search" (or project_report_search when isReport), so that
    /// SearchProjectsHandler can point them at the report rows. For users who are not
    /// administrators the stakeholder condition and the hiding of other users' un-issued projects
    /// are added. The request's CurrentUserId is set to currentUserId, which the conditions read.
    /// No condition may write ")::" (or another lone '?', '@' or ':'): Dapper then takes the SQL
    /// for OLE DB and sends every property of the request instead of the referenced ones, and
    /// Npgsql cannot send Roles.
    /// </summary>
    public static async Task<IList<string>> GetProjectSearchConditionsAsync(this SearchProjectsRequest request, IDbContext db, string currentUserId, IEnumerable<string> keywords, bool isReport = false)
    {
        request.CurrentUserId = currentUserId;
        var table = isReport ? "project_report_search" : "project_search";
        var conditions = new List<string>();

        var words = (keywords ?? []).ToList();
        if (words.Count > 0)
        {
            // Every keyword must be a term of the titles and names or of the targets.
            request.KeywordsQuery = SearchProjectsRequest.ToTsQuery(words, " & ");
            conditions.Add(" ( s.keywords || s.targets) @@ @KeywordsQuery::tsquery");
        }

        if (request.Roles is { Length: > 0 })
        {
            var roles = request.Roles.Distinct().Select(role => role switch
            {
                QueryProjectRole.Responsible => " s.liable_persons",
                QueryProjectRole.Assigned => " s.assigners",
                QueryProjectRole.Followed => " s.followers",
                QueryProjectRole.Managed => " s.managers",
                QueryProjectRole.Created => " s.issuers",
                _ => throw new ArgumentOutOfRangeException(nameof(request.Roles), role, "unknown project role")
            } + " @@ @CurrentUserId::tsquery");
            conditions.Add(" (" + string.Join(" OR", roles) + ")");
        }

        if (SearchProjectsRequest.HasValues(request.Statuses)) conditions.Add(" s.statuses @@ @StatusesQuery::tsquery");
        if (SearchProjectsRequest.HasValues(request.Types)) conditions.Add(" s.types @@ @TypesQuery::tsquery");
        if (SearchProjectsRequest.HasValues(request.Levels)) conditions.Add(" s.levels @@ @LevelsQuery::tsquery");
        if (SearchProjectsRequest.HasValues(request.Groups)) conditions.Add(" s.groups @@ @GroupsQuery::tsquery");
        if (SearchProjectsRequest.HasValues(request.Lights)) conditions.Add(" s.lights @@ @LightsQuery::tsquery");
        if (SearchProjectsRequest.HasValues(request.Categories)) conditions.Add(" s.categories @@ @CategoriesQuery::tsquery");

        var stakeholder = await request.GetStackHolderQueryAsync(db, "s");
        if (stakeholder.IsNotNullAndWhiteSpace())
        {
            conditions.Add(" (" + stakeholder + ")");
            // As on the dashboard: a project whose only status is un-issued is shown only to its
            // issuers.
            conditions.Add($" NOT EXISTS (select 1 from {table} pss where pss.statuses @@ 'un-issued' and pss.issuers @@ CAST('!' || @CurrentUserId AS tsquery) and length(pss.statuses)=1 and pss.id= s.id)");
        }

        return conditions;
    }

    /// <summary>
    /// The condition that limits the rows of the search table aliased <paramref name="alias"/> to
    /// the projects of which the request's current user is a stakeholder, in the sense of
    /// HelperRepository.IsProjectStakeholder(forSearch: true): the user is among the stakeholders,
    /// or manages (organization_manager) one of the related organizations, or manages
    /// (project_attribute_manager) one of the groups or business categories. Empty for
    /// administrators, who see every project. Its only parameter is @CurrentUserId.
    /// </summary>
    public static async Task<string> GetStackHolderQueryAsync(this SearchProjectsRequest request, IDbContext db, string alias)
    {
        if (!Regex.IsMatch(alias ?? "", @"^[A-Za-z_][A-Za-z0-9_]*$"))
            throw new ArgumentException("The alias must be a plain SQL identifier.", nameof(alias));

        // The "drabevex" account counts as administrator without a role, as in HelperRepository.
        if (request.CurrentUserId == "drabevex")
            return string.Empty;

        using var conn = db.GetConnection("Default");
        var (isAdmin, managesOrgs, managesGroups, managesCategories) = await conn.QuerySingleAsync<(bool, bool, bool, bool)>(
            @"select exists(select 1 from user_info where user_id = @CurrentUserId and @Admin = ANY(roles)),
                     exists(select 1 from organization_manager where user_id = @CurrentUserId),
                     exists(select 1 from project_attribute_manager where user_id = @CurrentUserId and attribute_type = @Group),
                     exists(select 1 from project_attribute_manager where user_id = @CurrentUserId and attribute_type = @Category)",
            new { request.CurrentUserId, Admin = AppUserRoles.Admin, Group = ProjectAttributeType.Group, Category = ProjectAttributeType.Category });
        if (isAdmin)
            return string.Empty;

        // Each column is written with a space before the alias, as the search conditions are.
        var sql = $" {alias}.stakeholders @@ @CurrentUserId::tsquery";
        if (managesOrgs)
            sql += $" OR exists(select 1 from organization_manager om where om.user_id = @CurrentUserId and {alias}.related_orgs @@ om.org_number::tsquery)";
        if (managesGroups)
            sql += $" OR exists(select 1 from project_attribute_manager pam where pam.user_id = @CurrentUserId and pam.attribute_type = {(int)ProjectAttributeType.Group} and {alias}.groups @@ pam.attribute_code::tsquery)";
        if (managesCategories)
            sql += $" OR exists(select 1 from project_attribute_manager pam where pam.user_id = @CurrentUserId and pam.attribute_type = {(int)ProjectAttributeType.Category} and {alias}.categories @@ pam.attribute_code::tsquery)";
        return sql;
    }
}
