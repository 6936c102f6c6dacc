using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Queries;

/// <summary>
/// The filters of the project search and the project report search. The search handlers pass the
/// request itself to Dapper as the parameter object, so the conditions built by
/// <see cref="SearchProjectsRequestExtensions.GetProjectSearchConditionsAsync"/> read its
/// properties as @Name. Within one filter list any value may match (OR); the filters and the
/// keywords must all match (AND).
/// </summary>
public class SearchProjectsRequest : IPagedProjectsSearch, ICurrentUserId
{
    /// <summary>
    /// Search text. The handlers cut it into keywords; a project matches when every keyword is a
    /// term of its keywords (titles, meeting titles, source codes, people's names) or targets.
    /// </summary>
    public string Q { get; set; }

    public string CurrentUserId { get; set; }

    /// <summary>
    /// 1-based page number.
    /// </summary>
    public int Page { get; set; } = 1;

    public int Limit { get; set; } = 20;

    public ProjectOrder Order { get; set; }

    /// <summary>
    /// The current user's relations to the project (responsible, assigned, followed, managed,
    /// issued); keys are the member names, as the search options list them.
    /// </summary>
    public QueryProjectRole[] Roles { get; set; }

    /// <summary>
    /// Flow statuses: un-issued, un-received, un-submitted, in-flowing, completed, canceled.
    /// </summary>
    public string[] Statuses { get; set; }

    /// <summary>
    /// Project type codes (project.type_code).
    /// </summary>
    public string[] Types { get; set; }

    /// <summary>
    /// Project level codes (project.level_code).
    /// </summary>
    public string[] Levels { get; set; }

    /// <summary>
    /// Project group codes (project.group_codes).
    /// </summary>
    public string[] Groups { get; set; }

    /// <summary>
    /// Lights: red, green, yellow, no-color.
    /// </summary>
    public string[] Lights { get; set; }

    /// <summary>
    /// Business category codes (project.category_code).
    /// </summary>
    public string[] Categories { get; set; }

    /// <summary>
    /// The keywords as a tsquery text (all must match), set by GetProjectSearchConditionsAsync.
    /// </summary>
    public string KeywordsQuery { get; internal set; }

    // The filter lists as tsquery texts (any value matches), read by the conditions as parameters.
    public string StatusesQuery => ToTsQuery(Statuses, " | ");
    public string TypesQuery => ToTsQuery(Types, " | ");
    public string LevelsQuery => ToTsQuery(Levels, " | ");
    public string GroupsQuery => ToTsQuery(Groups, " | ");
    public string LightsQuery => ToTsQuery(Lights, " | ");
    public string CategoriesQuery => ToTsQuery(Categories, " | ");

    /// <summary>
    /// True when no filter is given: no search text, no role and no filter list. Paging, order and
    /// the current user do not count.
    /// </summary>
    public bool IsDefault() =>
        Q.IsNullOrWhiteSpace()
        && (Roles is null || Roles.Length == 0)
        && !HasValues(Statuses) && !HasValues(Types) && !HasValues(Levels)
        && !HasValues(Groups) && !HasValues(Lights) && !HasValues(Categories);

    internal static bool HasValues(string[] values) => values is not null && values.Any(v => v.IsNotNullAndWhiteSpace());

    /// <summary>
    /// Builds a tsquery text from values: each value is cut into the terms the index writer
    /// stores for it (ProjectIndexWriteActor.GetTsVector) and all its terms must match; the values
    /// are joined with the given operator. Every term is quoted, so no value can add tsquery
    /// syntax. Null when no value gives a term.
    /// </summary>
    internal static string ToTsQuery(IEnumerable<string> values, string joiner)
    {
        var terms = (values ?? [])
            .Where(v => v.IsNotNullAndWhiteSpace())
            .Select(v => ProjectIndexWriteActor.GetTsVector([v]).Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Where(lexemes => lexemes.Length > 0)
            .Select(lexemes => "(" + string.Join(" & ", lexemes.Select(l => "'" + l.Replace("\\", "\\\\").Replace("'", "''") + "'")) + ")")
            .Distinct()
            .ToList();
        return terms.Count == 0 ? null : string.Join(joiner, terms);
    }
}
