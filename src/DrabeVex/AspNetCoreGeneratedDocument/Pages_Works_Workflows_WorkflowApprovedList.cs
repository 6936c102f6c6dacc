/*
 * Renders the page at /works/workflow-approved as a paged HTML table with one row per entry in
 * Model.Tasks, followed by a pagination component and a footer section. ExecuteAsync sets ViewBag
 * menu keys and then writes the markup in document order. Fixed markup goes out through
 * WriteLiteral and model values through Write. Status lights and paging are handed to view
 * components. WriteOptionalAttribute adds attributes only for non-null values, and Model is read
 * from PageContext.ViewData.
 */
namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::DrabeVex;
    using global::DrabeVex.Models;
    using global::DrabeVex.Pages;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadata("RouteTemplate", "/works/workflow-approved")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadata("Identifier", "/Pages/Works/Workflows/WorkflowApprovedList.cshtml")]
    internal sealed class Pages_Works_Workflows_WorkflowApprovedList : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // These ViewBag keys are set before the _SubTabs partial and any other rendering runs,
            // so code that reads them during this request already sees the values.
            ViewBag.Menu = "work-center";
            ViewBag.TabMenu = "workflow";
            ViewBag.SubTab = "approved";
            ViewBag.ShowSearchButton = true;

            WriteLiteral("<div>\n    ");
            Write(await Html.PartialAsync("_SubTabs"));
            WriteLiteral("\n    <div class=\"padder padder-top m-b-xl\">\n        <div class=\"home_list\">\n            <table class=\"table table-bordered table-condensed table-hover table-fixed\">\n                <thead class=\"title\">\n                    <tr>\n                        <th class=\"text-middle text-center\" width=\"62\">序号</th>\n                        <th class=\"text-middle text-center\" width=\"62\">状态</th>\n                        <th class=\"text-middle\">任务名称</th>\n                        <th class=\"text-middle\">任务来源</th>\n                        <th class=\"text-middle\">回执说明</th>\n                        <th class=\"text-middle\" width=\"112\">责任人</th>\n                        <th class=\"text-middle text-center\" width=\"100\">流程状态</th>\n                        <th class=\"text-middle\" width=\"112\">当前审批人</th>\n                    </tr>\n                </thead>\n                <tbody>\n");
            // Row numbers continue across pages instead of restarting at 1: with PageNumber 3 and
            // PageSize 20 the first row shows (3-1)*20+1 = 41, and sn++ numbers the rest of that
            // page 41 to 60.
            int sn = (Model.PageNumber - 1) * Model.PageSize + 1;
            foreach (TaskInfoModel task in Model.Tasks)
            {
                WriteLiteral("                        <tr>\n                            <td class=\"text-middle text-center\">");
                Write(sn++);
                WriteLiteral("</td>\n                            <td class=\"text-middle text-center\">\n");
                // Picks the view component that draws the status light: schedule-type audits are
                // looked up by AuditId, and all other tasks by ProjectPuid.
                if (task.AuditType.IsProcessSchedule())
                {
                    WriteLiteral("                                    ");
                    Write(await Component.InvokeAsync("ScheduleLight", new { auditId = task.AuditId }));
                    WriteLiteral("\n");
                }
                else
                {
                    WriteLiteral("                                    ");
                    Write(await Component.InvokeAsync("ProjectLight", new { puid = task.ProjectPuid }));
                    WriteLiteral("\n");
                }
                WriteLiteral("                            </td>\n                            <td class=\"text-middle td-fixed\"");
                // The title attribute carries the full task name as a hover tooltip; if Name is
                // null, the attribute is left out entirely.
                WriteOptionalAttribute("title", task.Name);
                WriteLiteral(">\n                                <div class=\"title-flex\">\n                                    <span class=\"title\">\n                                        <a class=\"btn-link no-padder\"");
                WriteOptionalAttribute("href", task.Url.WithReturnCurrentUrl());
                WriteLiteral(">\n                                            ");
                Write(task.Name);
                WriteLiteral("\n                                        </a>\n                                    </span>\n                                    <span class=\"secret-mark\">\n");
                // The secret-mark span is written for every row, but the lock icon inside it
                // appears only for secret tasks.
                if (task.IsSecret)
                {
                    WriteLiteral("                                            <i class=\"lean-icon lock-fill\" title=\"保密\"></i>\n");
                }
                WriteLiteral("                                    </span>\n                                </div>\n                            </td>\n                            <td class=\"text-middle td-fixed\"");
                // A null, empty or whitespace source becomes "--" in both the tooltip and the cell
                // text, so this title attribute is never skipped.
                WriteOptionalAttribute("title", task.FromSource.IsNotNullAndWhiteSpace() ? task.FromSource : "--");
                WriteLiteral(">\n                                ");
                Write(task.FromSource.IsNotNullAndWhiteSpace() ? task.FromSource : "--");
                WriteLiteral("\n                            </td>\n                            <td class=\"text-middle td-fixed\"");
                // Same "--" fallback as the source column, applied to the receipt remark.
                WriteOptionalAttribute("title", task.ReceiptRemark.IsNotNullAndWhiteSpace() ? task.ReceiptRemark : "--");
                WriteLiteral(">\n                                ");
                Write(task.ReceiptRemark.IsNotNullAndWhiteSpace() ? task.ReceiptRemark : "--");
                WriteLiteral("\n                            </td>\n                            <td class=\"text-middle td-fixed\">");
                // Unlike the source and remark columns, the responsible person's name has no "--"
                // fallback, so a null name leaves the cell empty.
                Write(task.ResponsiblePersonName);
                WriteLiteral("</td>\n                            <td class=\"text-middle text-center\">\n                                ");
                Write(task.AuditStatus.GetDescription());
                WriteLiteral("\n                            </td>\n                            <td class=\"text-middle td-fixed\">\n                                ");
                Write(task.CurrentProcessPersonName);
                WriteLiteral("\n                            </td>\n                        </tr>\n");
            }
            WriteLiteral("                </tbody>\n            </table>\n        </div>\n        <div class=\"text-center\">\n            ");
            // The pager gets the current page, total count, base URL and page size as an anonymous
            // object, so its page numbering matches the row numbering computed above.
            Write(await Component.InvokeAsync("Pagination", new { page = Model.PageNumber, total = Model.Total, url = Model.PageUrl, size = Model.PageSize }));
            WriteLiteral("\n        </div>\n    </div>\n</div>\n\n");
            // The footer delegate does not run here; Razor calls it when the layout renders the
            // "footer" section, and only then is the _ReceiveTasks partial written.
            DefineSection("footer", async () =>
            {
                WriteLiteral("\n");
                Write(await Html.PartialAsync("_ReceiveTasks"));
                WriteLiteral("\n");
            });
        }

        /// <summary>
        /// Writes an attribute as a leading space, the name, and the value in quotes, or nothing at
        /// all when the value is null. Write HTML-encodes string values, so ("title", "A&amp;B")
        /// produces  title="A&amp;amp;B". An empty string is not null, so it still produces
        /// title="".
        /// </summary>
        private void WriteOptionalAttribute(string name, object value)
        {
            if (value == null)
            {
                return;
            }
            WriteLiteral(" " + name + "=\"");
            Write(value);
            WriteLiteral("\"");
        }

        /// <summary>
        /// The Razor activator assigns these injected helpers before ExecuteAsync runs; the
        /// default! initialisers only satisfy nullable analysis.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<WorkflowApprovedListModel> Html { get; private set; } = default!;
        /// <summary>
        /// The cast gives typed access to the page's view data, and it yields null when PageContext
        /// is null.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<WorkflowApprovedListModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<WorkflowApprovedListModel>)PageContext?.ViewData;
        /// <summary>
        /// Model reads ViewData.Model with no null check, so PageContext and its ViewData must be
        /// set before ExecuteAsync reads Model.
        /// </summary>
        public WorkflowApprovedListModel Model => ViewData.Model;
    }
}
