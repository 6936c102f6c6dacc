/*
 * Orders flat project and organisation lists into depth-first trees with dotted numbers, and
 * writes the project list to an Excel sheet. ReOrderProjects and ReOrderOrgs pick the root items
 * and hand each one to a recursive helper. That helper emits the node's subtree, and the root is
 * placed in front of it. Numbers are assigned lazily, as the result is enumerated.
 * GetReportExcelStream renders one row per item of such a list, using the ToDateTime and
 * ToKeyValuePair extensions for date cells, and returns a stream rewound to its start.
 */
using DrabeVex.Application.Mappings;
using DrabeVex.Domain;
using DrabeVex.Services;
using NodaTime;
using NorvoRix.Excel;
using NPOI.CSS;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Environment = System.Environment;
using Flurl;
using NPOI.XSSF.Streaming;

namespace DrabeVex.Models;

public static class ReportHelper
{
    /// <summary>
    /// Emits each level-1 project, numbered 1, 2, 3 in input order, followed by its schedules and
    /// child subtrees. No is written during enumeration, so numbers are only valid while or after
    /// the result is enumerated.
    /// </summary>
    public static IEnumerable<ProjectReport> ReOrderProjects(IEnumerable<ProjectReport> projects)
    {
        if (!projects.Any()) return [];

        // 按照一级序号生成顺序的id
        var ids = projects
                .Where(p => p.Level == 1)
                .Select(p => p.Id);

        // 把相同一级项目的所有项目归在一起，group字典key为一级项目id，value为该一级项目下的列表
        var groupDict = projects.GroupBy(p => p.AncestorId)
                .ToDictionary(g => g.Key, g => g);

        // 从根节点开始，{一级}1.父级.子级
        return ids.Where(id => groupDict.ContainsKey(id))
                .AsParallel().AsOrdered().SelectMany((id, ind) =>
                {
                    // The group keyed by a level-1 id must contain that project itself (its
                    // AncestorId equals its Id), or First throws. ind counts only ids that passed
                    // the Where above.
                    var parent = groupDict[id].First(p => p.Id == id);
                    parent.No = $"{ind + 1}";
                    // Recursion searches only this ancestor's group, so a descendant appears only
                    // if it carries the level-1 project's AncestorId.
                    return groupDict[id].GetSubProjects(parent).Prepend(parent);
                });
    }

    /// <summary>
    /// Returns the parent's schedules, then each child subtree; the caller prepends the parent.
    /// Children are matched by ParentPuid against the parent's Puid.
    /// </summary>
    private static IEnumerable<ProjectReport> GetSubProjects(this IEnumerable<ProjectReport> projects,
            ProjectReport parent)
    {
        if (!projects.Any()) return projects;
        // Schedules are numbered with '#' and copy the parent's group names and codes. For
        // example, parent 2.1 with two schedules yields 2.1#1 and 2.1#2. A null ScheduleInfos adds
        // nothing.
        var schedules = parent.ScheduleInfos?.Select((s, ind) =>
            {
                s.No = $"{parent.No}#{ind + 1}";
                s.GroupNames = parent.GroupNames;
                s.GroupCodes = parent.GroupCodes;
                return s;
            }) ??
            [];
        // Siblings are sorted by Id before numbering. For example, children with Id 7 and 4 under
        // parent 2 become 4 → 2.1 and 7 → 2.2, each followed by its own schedules and subtree.
        return schedules.Concat(projects.Where(p => p.ParentPuid == parent.Puid)
            .OrderBy(p => p.Id).SelectMany((p, ind) =>
            {
                p.No = $"{parent.No}.{ind + 1}";
                return projects.GetSubProjects(p).Prepend(p);
            }));
    }

    /// <summary>
    /// Roots are orgs with a blank ParentOrgNumber, deduplicated by OrgNumber and numbered 1, 2, …
    /// in first-seen order. For a duplicated root number, the first matching org is mapped.
    /// </summary>
    public static IEnumerable<OrgImportModel> ReOrderOrgs(IEnumerable<OrganizationInfo> orgs)
    {
        if (!orgs.Any()) return [];

        // 排序后第一阶的org column id
        var ids = orgs.Where(o => o.ParentOrgNumber.IsNullOrWhiteSpace()).Select(o => o.OrgNumber).Distinct();

        return ids.AsParallel().AsOrdered().SelectMany((id, ind) =>
        {
            var parent = orgs.First(p => p.OrgNumber == id).MapTo<OrgImportModel>();
            parent.RowNumber = $"{ind + 1}";
            return orgs.GetSubOrgs(parent).Prepend(parent);
        });
    }
    private static IEnumerable<OrgImportModel> GetSubOrgs(this IEnumerable<OrganizationInfo> orgs,
            OrgImportModel parent)
    {

        // orgs is the full list on every call, so this only stops an empty top-level call;
        // recursion ends when no org names the parent.
        if (!orgs.Any()) return [];

        // Children are found through the mapped model's OrgNumber, so the mapping must carry
        // OrgNumber over. Siblings are ordered by OrgNumber, for example 1.1, 1.2 under root 1.
        return orgs.Where(p => p.ParentOrgNumber == parent.OrgNumber)
            .OrderBy(p => p.OrgNumber).SelectMany((p, ind) =>
            {
                var m = p.MapTo<OrgImportModel>();
                m.RowNumber = $"{parent.RowNumber}.{ind + 1}";
                return orgs.GetSubOrgs(m).Prepend(m);
            });
    }

    /// <summary>
    /// Gives the RenderWithCSS calls below a plain sequence of value/style pairs.
    /// </summary>
    public static IEnumerable<KeyValuePair<T1, T2>> ToKeyValuePair<T1, T2>(this Dictionary<T1, T2> source)
    {
        return source.Select(t => new KeyValuePair<T1, T2>(t.Key, t.Value));
    }

    /// <summary>
    /// Builds a midnight DateTime with Kind Unspecified; the nullable overload maps null to null.
    /// </summary>
    public static DateTime ToDateTime(this LocalDate date) => new DateTime(date.Year, date.Month, date.Day);

    public static DateTime? ToDateTime(this LocalDate? date) => date?.ToDateTime();

    /// <summary>
    /// Writes rows in the order given, so pass ReOrderProjects output to get numbered tree order.
    /// userId only feeds the report query parameter on title links.
    /// </summary>
    public static NPOIMemoryStream GetReportExcelStream(IEnumerable<ProjectReport> projects, string userId)
    {
        var headers = new string[]
        {
                "序号", "一级项目名称",  "一级责任人", "项目名称", "项目类型", "项目状态", "项目级别",
                "业务分类","项目群", "项目来源", "目标/要求", "回执说明", "初始计划完成时间", "计划完成时间",
                "实际完成时间", "责任人", "责任领导", "责任单位", "第二责任人", "指令人", "验收人", "流程状态", "回执人", "回执人单位", "当前审批人", "管理员",
                "管理员责任单位","创建人", "创建时间", "回执时间", "延期提出时间", "延期批准时间", "延期次数", "完成质量", "总结说明", "调度要求", "调度次数", "首次调度时间","最后调度时间", "变更状态","备注"
        };

        // Maps header text to column index for ini; header texts must stay unique or ToDictionary
        // throws.
        var headersDicts = headers.ToDictionary(h => h, h => Array.IndexOf(headers, h));

        //生成样式
        CssWorkbook csswk = new(ExcelFormat.Excel2007);
        // grid renders --Start
        var row = csswk.AddSheet("项目明细报表").Next(1).RenderWithCSS(0, headers, CellStyle.HEAD);

        //行宽，确保正常显示日期内容
        var w = 17 * 256;
        // Widths are in 1/256 of a character, so w is 17 characters (4352) and the wide columns
        // get 34. ini throws if a name doesn't exactly match a header.
        csswk.CurrentSheet.SetColumnWidth(ini("一级项目名称"), w * 2);
        csswk.CurrentSheet.SetColumnWidth(ini("项目名称"), w * 2);
        csswk.CurrentSheet.SetColumnWidth(ini("项目类型"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("目标/要求"), w * 2);
        csswk.CurrentSheet.SetColumnWidth(ini("回执说明"), w * 2);
        csswk.CurrentSheet.SetColumnWidth(ini("初始计划完成时间"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("计划完成时间"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("实际完成时间"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("创建时间"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("回执时间"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("延期提出时间"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("延期批准时间"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("首次调度时间"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("最后调度时间"), w);

        csswk.CurrentSheet.SetColumnWidth(ini("责任单位"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("第二责任人"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("回执人单位"), w);
        csswk.CurrentSheet.SetColumnWidth(ini("管理员责任单位"), w);

        row.Next(1);

        ICellStyle highLightStyle = (XSSFCellStyle)csswk.CurrentSheet.Workbook.CreateCellStyle();
        highLightStyle.FillPattern = FillPattern.SolidForeground;
        highLightStyle.FillForegroundColor = NPOI.SS.UserModel.IndexedColors.LightGreen.Index;
        foreach (var p in projects)
        {
            if (p.IsMatch)
            {
                row.RenderWithCSS(0, p.No, "bgc:light_green;border-type:thin");
            }
            else
            {
                row.RenderWithCSS(0, p.No ?? string.Empty, "border-type:thin");
            }

            // Cells follow header order, one column per property; here the ancestor title and
            // responsible user fill columns 1–2.
            row.RenderWithCSS(1, new { Project = p.AncestorTitle, Responsible = p.AncestorResponsibleUserName }, "border-type:thin");

            var setRow = csswk.CurrentSheet.GetRow(row.RowIndex);

            // 项目名称超链接
            row.RenderWithCSS(0, new { p.Title }, "underline:single;color:blue;border-type:thin");
            // Schedule-process rows link to their audit workflow and other rows to their project
            // page. For example, Puid abc gives
            // WebHost/projects/abc?report=HashEncrypt.Base64(userId).
            var destLink = p.IsProcessScheule ? $"/audits/schedule/{p.ReceiptWorkflowId}" : $"/projects/{p.Puid}";
            // Cell 3 is the 项目名称 column and exists only after the title render above, so header
            // order and this index must change together.
            setRow.GetCell(3).Hyperlink = new XSSFHyperlink(HyperlinkType.Url)
            {
                Address = (LeanApp.WebHost.AppendPathSegment(destLink)
                    .SetQueryParams(new { report = HashEncrypt.Base64(userId) }))
            };

            row.RenderWithCSS(0, new { p.TypeName }, "border-type:thin");

            // 标灯状态-颜色
            row.RenderWithCSS(0, p.Light.GetDescription(), p.Light.GetCSS() + ";border-type:thin");
            var approved = p.AuditStatus == AuditStatus.Approved;
            // project is true only for non-schedule rows in ProjectPassed status; it and approved
            // drive score visibility below.
            var project = !p.IsProcessScheule && p.Status == ProjectStatus.ProjectPassed;
            // Fills columns 6–11: group names are joined with '/', and the explanation stays blank
            // while the audit is unsubmitted.
            row.RenderWithCSS(1,
                new
                {
                    Level = p.LevelName,
                    Category = p.CategoryName,
                    Group = p.GroupNames == null ? string.Empty : string.Join('/', p.GroupNames),
                    Source = p.FromSourceCode,
                    p.Target,
                    Explain = p.AuditStatus.IsUnSubmitted() ? string.Empty : p.ReceiptExplain
                }, "border-type:thin");

            // 日期数字不设超链接
            var dates = new Dictionary<object, string>
            {
                {new { TargetEndTime = p.TargetEndTime.ToDateTime() },CellStyle.DATE_CN + ";border-type:thin"},
                {new { FinalEndOn = p.FinalEndOn.ToDateTime() },CellStyle.DATE_CN + ";border-type:thin"},
                {new { p.ActualEndOn },CellStyle.DATE_CN + ";border-type:thin"}
            };
            // Columns 12–14; the LocalDate values go through ToDateTime first.
            row.RenderWithCSS(0, dates.ToKeyValuePair());

            // Columns 15–27. Flow status reads 免回执 when no receipt is needed. The receipt org is
            // blank without a receipt user, and the current approver is blank while the audit is
            // unsubmitted.
            row.RenderWithCSS(0, new
            {
                p.ResponsibleUserName,
                LeaderName = p.LeaderName,
                p.ResponsibleOrgName,
                OtherPersonLiable = string.Join('/', p.OtherPersonLiableNames),
                p.AssignerName,
                p.AccepterName,
                FlowStatus = p.IsNeedReceipt ? p.GetFlowStatus() : "免回执",
                p.ReceiptUserName,
                OrgName = p.ReceiptUserName.IsNotNullAndWhiteSpace() ? p.ReceiptUserOrgFullPath : string.Empty,
                CurrentAuditUser = p.AuditStatus.IsUnSubmitted() ? string.Empty : p.CurrentAuditUserName,
                p.ManagerName,
                ManagerOrgName = p.ManagerOrgName,

                CreatedBy = p.CreatedByName
            }, "border-type:thin");

            // 日期数字不设超链接
            var date1 = new Dictionary<object, string>
            {
                {new { p.IssuedOn },CellStyle.DATE_CN + ";border-type:thin"},
                {new { ReceiptedOn = p.AuditStatus.IsUnSubmitted() ? null : p.ReceiptedOn },CellStyle.DATE_CN + ";border-type:thin"},
                {new { p.DelayApplyOn },CellStyle.DATE_CN + ";border-type:thin"},
                {new { p.DelayApprovalOn },CellStyle.DATE_CN + ";border-type:thin"}
            };
            // Columns 28–31; the receipt time stays blank until the audit is submitted.
            row.RenderWithCSS(0, date1.ToKeyValuePair());
            // 隐藏的数字在项目已完成、或要求回执，且审批通过后才显示
            var isVisiable = !project && p.IsNeedReceipt && approved;
            // Falls back from Score to the flow's DefaultScore, then to 6; for example, both null
            // gives 6. A hidden score leaves the cell empty.
            var score = isVisiable ? (p.Score ?? p.Flow?.DefaultScore ?? 6) : (int?)null;

            // The summary column takes the last schedule's receipt explanation.
            var schedule = p.ScheduleInfos?.LastOrDefault()?.ReceiptExplain;
            // Columns 32–36: the delay count is blank for schedule rows, and the schedule count is
            // blank when ScheduleInfos is null.
            row.RenderWithCSS(0, new
            {
                DelayTimes = p.IsProcessScheule ? (int?)null : p.DelayTimes,
                Score = score,
                ReceiptExplain = schedule,
                ScheduleRemark = p.ScheduleRemark,
                ScheduleCount = p.ScheduleInfos?.Count()
            }, "border-type:thin");

            // 日期数字不设超链接
            var date2 = new Dictionary<object, string>
            {
                {new { FirstScheduleOn = p.ScheduleInfos?.FirstOrDefault()?.IssuedOn },CellStyle.DATE_CN + ";border-type:thin"},
                {new { LastScheduleOn = p.ScheduleInfos?.LastOrDefault()?.IssuedOn },CellStyle.DATE_CN + ";border-type:thin"}
            };
            // First and last schedule issue dates fill columns 37–38.
            row.RenderWithCSS(0, date2.ToKeyValuePair());
            // Change status and remark end the row at column 40.
            row.RenderWithCSS(0, new
            {
                ChangeStatus = p.ChangeStatus,
                Remark = p.Remark
            }, "border-type:thin");
            row.Next(1);
        }
        row.EndSheet();
        // AllowClose stays false while the workbook writes and is re-enabled after flushing and
        // rewinding to 0. The caller reads from the start and owns the stream.
        NPOIMemoryStream ms = new NPOIMemoryStream() { AllowClose = false };
        csswk.WriteTo(ms);
        ms.Flush();//缓冲区写入
        ms.Seek(0, SeekOrigin.Begin);   //游标回到起点
        ms.AllowClose = true;
        return ms;

        int ini(string header) => headersDicts[header];
    }

    #region Private  Methods

    private static bool IsStepApproved(WorkflowSteps? flow, string step)
    {
        if (flow?.Steps?.Any() != true) return false;

        return flow.Steps.Any(s => s.Name == step && s.IsApproved());
    }

    #endregion
}
