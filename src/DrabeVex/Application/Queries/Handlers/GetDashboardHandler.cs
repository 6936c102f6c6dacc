/*
 * Builds the project dashboard from Dapper queries on the "Default" connection. The DashboardModel
 * path builds one shared FROM/WHERE fragment. For non-admins it adds the stakeholder condition and
 * drops projects whose only status lexeme is 'un-issued' when the user is not an issuer. It then
 * runs per-role urgent counts, per-type and per-level counts and a type-by-status matrix, merging
 * each into the model's preset lists. The range path builds two filter fragments through
 * GetFilterSqlAsync, one on completion date and one on down_time, and turns each into per-day
 * counts.
 */
using Dapper;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Models;
using MediatR;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Queries.Handlers;

/// <summary>
/// Serves two MediatR queries; connections are opened per call, so the only shared state is the two
/// injected services.
/// </summary>
public class GetDashboardHandler : IRequestHandler<GetDashboardQuery, DashboardModel>,
    IRequestHandler<GetDashboardProjectRangeQuery, List<DashboardModelItem<LocalDate>>>
{
    private readonly IDbContext _db;
    private readonly ICurrentUserService _currentUserService;

    public GetDashboardHandler(IDbContext db, ICurrentUserService currentUserService)
    {
        this._db = db;
        this._currentUserService = currentUserService;
    }

    public async Task<DashboardModel> Handle(GetDashboardQuery request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection("Default");
        var result = new DashboardModel();

        var isAdmin = _currentUserService.IsAdmin;
        // The fragment starts at "from", so each query prepends a select list and appends " and …"
        // conditions or a group by; "where 1=1" lets every appended condition begin with " and".
        // The stakeholder clause is parenthesised so its own ORs stay inside the AND chain, and it
        // is skipped when null or whitespace. Every query built on sql references @CurrentUserId
        // and must be given userParam.
        var sql = "from project_report_search psr inner join project p on p.id = psr.id where 1=1 "
                                    + (isAdmin ? "" : (await new SearchProjectsRequest() { CurrentUserId = request.CurrentUserId }.GetStackHolderQueryAsync(_db, "psr") is string x && x.IsNotNullAndWhiteSpace() ? " and (" + x + ") " : ""))
                                    + (isAdmin ? "" : " and NOT EXISTS (" + "select 1 from project_report_search pss where pss.statuses @@ 'un-issued' and pss.issuers @@ ('!' || @CurrentUserId::text)::tsquery and length(pss.statuses)=1 and pss.id=psr.id" + ")");
        var userParam = new { request.CurrentUserId };

        //紧急按状态
        var personLiableDictBySql = $"select p.show_status as key, count(p.id) as value {sql} and (psr.lights @@ 'red | yellow' or p.final_end_on = current_date) and psr.liable_persons @@ (@CurrentUserId::text)::tsquery group by p.show_status ";
        // Urgent means a red or yellow light or a final end date of today, restricted here to
        // projects listing the user among liable_persons; rows bind to KeyValuePair through the
        // key and value aliases.
        var personLiableDictBySqlResult = await conn.QueryAsync<KeyValuePair<string, int>>(personLiableDictBySql, userParam);
        var personLiableDict = personLiableDictBySqlResult.ToDictionary(x => x.Key, x => x.Value);
        // Only keys already present in the preset Items are updated, and their order is kept.
        // Example: preset A=0, B=0 with query rows A=3 and C=2 gives A=3, B=0, and C is dropped.
        result.PersonLiableItems.Items = result.PersonLiableItems.Items.Select(item => personLiableDict.ContainsKey(item.Key) ? new KeyValuePair<string, int>(item.Key, personLiableDict[item.Key]) : item).ToList();

        // Same urgent count as above, but matched against the managers column.
        var managedDictBySql = $"select p.show_status as key, count(p.id) as value {sql} and (psr.lights @@ 'red | yellow' or p.final_end_on = current_date) and psr.managers @@ (@CurrentUserId::text)::tsquery group by p.show_status ";
        var managedDictBySqlResult = await conn.QueryAsync<KeyValuePair<string, int>>(managedDictBySql, userParam);
        var managedDict = managedDictBySqlResult.ToDictionary(x => x.Key, x => x.Value);
        result.ManagedItems.Items = result.ManagedItems.Items.Select(item => managedDict.ContainsKey(item.Key) ? new KeyValuePair<string, int>(item.Key, managedDict[item.Key]) : item).ToList();

        // Same urgent count again, matched against the assigners column.
        var assignedDictBySql = $"select p.show_status as key, count(p.id) as value {sql} and (psr.lights @@ 'red | yellow' or p.final_end_on = current_date) and psr.assigners @@ (@CurrentUserId::text)::tsquery group by p.show_status ";
        var assignedDictBySqlResult = await conn.QueryAsync<KeyValuePair<string, int>>(assignedDictBySql, userParam);
        var assignedDict = assignedDictBySqlResult.ToDictionary(x => x.Key, x => x.Value);
        result.AssignedItems.Items = result.AssignedItems.Items.Select(item => assignedDict.ContainsKey(item.Key) ? new KeyValuePair<string, int>(item.Key, assignedDict[item.Key]) : item).ToList();

        // 类型
        var typesItemDictBySql = "select p.type_code as key, count(p.id) as value " + sql + " group by p.type_code ";
        var typesItemDictBySqlResult = await conn.QueryAsync<KeyValuePair<string, int>>(typesItemDictBySql, userParam);
        var typesItemDict = typesItemDictBySqlResult.ToDictionary(x => x.Key, x => x.Value);
        // The rank-ordered attribute list, not the count query, decides which types appear and in
        // what order.
        var typeAttrItems = await conn.QueryAsync<AttributeModel>("select code as key, name as value, is_disabled from project_attribute where type = @Type order by rank", new { Type = ProjectAttributeType.Type });
        var typeAttrItemDictItems = typeAttrItems.ToDictionary(x => x.Key, x => x.Value);
        // A type is listed if it has projects or is not disabled, so disabled types that still
        // have projects remain visible. Output keys are display names, not codes. Example: codes X
        // (3 projects), Y (none, enabled) and Z (none, disabled) give [nameX=3, nameY=0].
        result.ProjectTypes.Items = typeAttrItems.Where(t => typesItemDict.ContainsKey(t.Key) || !t.IsDisabled).Select(type => !typesItemDict.ContainsKey(type.Key) ? new KeyValuePair<string, int>(type.Value, 0) : new KeyValuePair<string, int>(type.Value, typesItemDict[type.Key])).ToList();

        // 等级
        var levelsItemsDictbySql = "select p.level_code as key, count(p.id) as value " + sql + " group by p.level_code ";
        var levelsItemsDictbySqlResult = await conn.QueryAsync<KeyValuePair<string, int>>(levelsItemsDictbySql, userParam);
        var levelsItemsDict = levelsItemsDictbySqlResult.ToDictionary(x => x.Key, x => x.Value);
        var levelAttrItems = await conn.QueryAsync<AttributeModel>("select code as key, name as value, is_disabled from project_attribute where type = @Type order by rank", new { Type = ProjectAttributeType.Level });
        var levelAttrItemDictItems = levelAttrItems.ToDictionary(x => x.Key, x => x.Value);
        // Same rule as the type list: a level appears when it has projects or is enabled, keyed by
        // name, with 0 when uncounted.
        result.ProjectLevels.Items = levelAttrItems.Where(t => levelsItemsDict.ContainsKey(t.Key) || !t.IsDisabled).Select(level => !levelsItemsDict.ContainsKey(level.Key) ? new KeyValuePair<string, int>(level.Value, 0) : new KeyValuePair<string, int>(level.Value, levelsItemsDict[level.Key])).ToList();

        // Casting the tsvector to text produces quoted lexemes, which is why the lookup below
        // wraps each status key in single quotes.
        var typeStatusSql = "select p.type_code as type, psr.statuses::text as status, count(p.id) as count " + sql + " group by p.type_code, psr.statuses";
        var typeStatussItems = await conn.QueryAsync<ProjectStatusModel<string>>(typeStatusSql, userParam);
        var typeStatussItemsDict = typeStatussItems.GroupBy(item => item.Type).ToDictionary(item => item.Key, item => item.ToList());

        var filterStatusSet = new HashSet<string> { "未接收", "未提交", "流程中" };
        // Keeps only the status options whose display label is one of the three labels in
        // filterStatusSet, mapping status code to label.
        var statusDict = new ProjectSearchOptionsModel().Statuses.Where(s => filterStatusSet.Contains(s.Value)).ToDictionary(item => item.Key, item => item.Value);

        // Uses the same type filter as ProjectTypes, so both lists have the same rows in the same
        // order.
        result.ProjectTypesWithStatus = typeAttrItems.Where(t => typesItemDict.ContainsKey(t.Key) || !t.IsDisabled).Select(type =>
        {
            var hasType = typeStatussItemsDict.ContainsKey(type.Key);
            return new DashboardModelItem<string>(type.Value)
            {
                Items = statusDict.Select(status =>
                  {
                      // This is exact string equality on the whole status text. Example: for key
                      // a, rows "'a'" (2) and "'a' 'b'" (1) sum to 2.
                      var findSum = hasType ? typeStatussItemsDict[type.Key].Where(item => item.Status == ("'" + status.Key + "'")).Sum(item => item.Count) : 0;
                      return new KeyValuePair<string, int>(status.Value, findSum);
                  }).ToList()
            };
        }).ToList();

        return result;
    }

    /// <summary>
    /// Always returns two series in fixed order: completed projects first, then issued projects.
    /// </summary>
    public async Task<List<DashboardModelItem<LocalDate>>> Handle(GetDashboardProjectRangeQuery request, CancellationToken cancellationToken)
    {
        // The default filterEndOn=true filters on completed_on; passing false filters on down_time
        // instead.
        var endOnFilterModel = await GetFilterSqlAsync(request);
        var issueOnFilterModel = await GetFilterSqlAsync(request, false);
        var res = new List<DashboardModelItem<LocalDate>>();
        res.Add(await GetCompletedProjectsAsync(endOnFilterModel, "completed"));
        res.Add(await GetIssuedProjectsAsync(issueOnFilterModel));

        return res;
    }

    /// <summary>
    /// Returns a fragment meant to follow "where 1=1", together with the date bounds and user id
    /// the queries bind. The non-admin conditions match the dashboard's, except that the user id is
    /// embedded as a quoted literal rather than a parameter.
    /// </summary>
    private async Task<RangeFilterModel> GetFilterSqlAsync(GetDashboardProjectRangeQuery request, bool filterEndOn = true)
    {
        using var conn = _db.GetConnection("Default");
        // 构建条件SQL
        var filterSql = string.Empty;

        var isAdmin = _currentUserService.IsAdmin;
        if (!isAdmin)
        {
            var x = await new SearchProjectsRequest() { CurrentUserId = request.CurrentUserId }.GetStackHolderQueryAsync(_db, "psr");
            if (x.IsNotNullAndWhiteSpace())
            {
                filterSql += " and (" + x + ") ";
            }
        }


        // 添加非管理员过滤逻辑
        if (!isAdmin)
        {
            var nonAdminSql = "select 1 from project_report_search pss where pss.statuses @@ 'un-issued' and pss.issuers @@ "
                + ToSqlLiteral("!" + request.CurrentUserId)
                + " and length(pss.statuses)=1 and pss.id=psr.id";
            filterSql += " and NOT EXISTS (" + nonAdminSql + ")";
        }

        // 添加时间条件
        var minDate = new LocalDate(1970, 1, 1);
        // Default bounds run from 1970-01-01 to 100 years after today's local date. The date
        // condition is only added when at least one bound is supplied.
        var maxDate = LocalDate.FromDateTime(DateTime.Now.Date.AddYears(100));
        if (request.Begin.HasValue || request.End.HasValue)
        {
            if (request.Begin.HasValue)
            {
                minDate = request.Begin.Value;
            }
            if (request.End.HasValue)
            {
                maxDate = request.End.Value;
            }

            // When Begin is later than End, "1=2" is appended so the queries return no rows.
            if (minDate <= maxDate)
            {
                filterSql += (filterEndOn ? " and p.completed_on::date between @Begin and @End " : " and p.down_time::date between @Begin and @EndTime ");
            }
            else
            {
                filterSql += " and 1=2 ";
            }
        }

        // The DateTime argument is maxDate at 23:59:59, an end-of-day form of the upper bound.
        return new RangeFilterModel(filterSql, minDate, maxDate,
            new DateTime(maxDate.Year, maxDate.Month, maxDate.Day, 23, 59, 59), request.CurrentUserId);
    }

    private static string ToSqlLiteral(string value)
    {
        // Wraps the value in single quotes and doubles any inner quote, so a'b becomes 'a''b'.
        return "'" + value.Replace("'", "''") + "'";
    }

    private async Task<DashboardModelItem<LocalDate>> GetCompletedProjectsAsync(RangeFilterModel filterModel, string status = "completed")
    {
        using var conn = _db.GetConnection("Default");
        var statusDict = new ProjectSearchOptionsModel().Statuses.ToDictionary(item => item.Key, item => item.Value);
        var sql = "select p.completed_on::date as type, p.status, count(p.id) as count from project_report_search psr inner join project p on p.id = psr.id where 1=1 ";
        sql += filterModel.Sql;
        // Only projects whose statuses tsvector matches the given status are counted.
        sql += " and psr.statuses @@ '" + status + "' ";
        // Grouping by p.status as well as date means one date can produce several Items entries,
        // one per p.status value.
        sql += " group by p.status, p.completed_on::date order by p.completed_on::date ";

        // Dapper binds the @-named parameters in the SQL from filterModel's members.
        var items = await conn.QueryAsync<ProjectStatusModel<LocalDate>>(sql, filterModel);

        // The series label is the status's display label when known, otherwise the raw status
        // code.
        return new DashboardModelItem<LocalDate>(statusDict.ContainsKey(status) ? statusDict[status] : status)
        {
            Items = items.Select(x => new KeyValuePair<LocalDate, int>(x.Type, x.Count)).ToList()
        };
    }

    private async Task<DashboardModelItem<LocalDate>> GetIssuedProjectsAsync(RangeFilterModel filterModel)
    {
        using var conn = _db.GetConnection("Default");

        var statusDict = new ProjectSearchOptionsModel().Statuses.ToDictionary(item => item.Key, item => item.Value);
        var sql = "select (p.down_time::date) as type, '已下发' as status, count(p.id) as count from project_report_search psr inner join project p on p.id = psr.id where 1=1 ";
        sql += filterModel.Sql;
        // '!un-issued' keeps projects whose statuses do not contain 'un-issued'.
        sql += " and psr.statuses @@ '!un-issued' ";
        // Produces one row per down_time day, in ascending date order.
        sql += " group by (p.down_time::date) order by p.down_time::date ";

        var items = await conn.QueryAsync<ProjectStatusModel<LocalDate>>(sql, filterModel);

        return new DashboardModelItem<LocalDate>("已下发")
        {
            Items = items.Select(x => new KeyValuePair<LocalDate, int>(x.Type, x.Count)).ToList()
        };
    }
}
