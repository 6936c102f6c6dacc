#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line hidden
    #nullable restore
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Razor.Hosting;
    using global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
#nullable restore
#line (1,2)-(1,24) "/Pages/_ViewImports.cshtml"
using DrabeVex;

#line default
#line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/works/receipt-unsent")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", "a5a2b41c9270571375b736542a412ad602e4fe711ae5f01fac9d715ef9796a61", @"/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", "b2c392f12c3027fd0619832c5952585a4ac9413e8167d73b7a787151dff3e1e7", @"/Pages/_ViewImports.cshtml")]
    #nullable restore
    internal sealed class Pages_Works_ProjectReceipts_ReceiptUnsent : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    #nullable disable
    {
        #line hidden
        #pragma warning disable 0169
        private Pages_Works_ProjectReceipts_ReceiptUnsent.__Generated__ScheduleLightViewComponentTagHelper __ScheduleLightViewComponentTagHelper;
        #pragma warning restore 0169
        #pragma warning disable 0169
        private Pages_Works_ProjectReceipts_ReceiptUnsent.__Generated__ProjectLightViewComponentTagHelper __ProjectLightViewComponentTagHelper;
        #pragma warning restore 0169
        #pragma warning disable 0169
        private Pages_Works_ProjectReceipts_ReceiptUnsent.__Generated__PaginationViewComponentTagHelper __PaginationViewComponentTagHelper;
        #pragma warning restore 0169
        private TagHelperExecutionContext __tagHelperExecutionContext;
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (1,1)-(3,2) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"

    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "project-receipt";
    ViewBag.SubTab = "todo";
    ViewBag.ShowSearchButton = true;

#line default
#line hidden
#nullable disable
            WriteLiteral("<div x-data=\"init()\">\r\n    ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "a5a2b41c9270571375b736542a412ad602e4fe711ae5f01fac9d715ef9796a615781", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral(@"
    <div class=""padder padder-top m-b-xl"">
        <div class=""home_list"">
            <table class=""table table-bordered table-condensed table-hover table-fixed"">
                <thead class=""title"">
                    <tr>
                        <th class=""text-middle text-center"" width=""80"">序号</th>
                        <th class=""text-middle text-center"" width=""80"">状态</th>
                        <th class=""text-middle"" width=""120"">任务类型</th>
                        <th class=""text-middle"">任务名称</th>
                        <th class=""text-middle"">任务来源</th>
                        <th class=""text-middle"">项目目标</th>
                        <th class=""text-middle text-center"" width=""120"">完成日期</th>
                        <th class=""text-middle text-center"" width=""152"">操作</th>
                    </tr>
                </thead>
                <tbody>
");
#nullable restore
#line (60,21)-(61,42) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                    int sn = (Model.PageNumber - 1) * Model.PageSize + 1;
                    
                    foreach (var task in Model.Tasks)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <tr>\r\n                            <td class=\"text-middle text-center\">");
#nullable restore
#line (65,66)-(65,70) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
Write(sn++);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle text-center\">\r\n");
#nullable restore
#line (67,33)-(75,33) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                                if (task.AuditType.IsProcessSchedule())
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:schedule-light", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "a5a2b41c9270571375b736542a412ad602e4fe711ae5f01fac9d715ef9796a619092", async() => {
            }
            );
            __ScheduleLightViewComponentTagHelper = CreateTagHelper<__Generated__ScheduleLightViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ScheduleLightViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line (68,66)-(68,85) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteLiteral(task.AuditId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __ScheduleLightViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __ScheduleLightViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
#nullable restore
#line (69,36)-(71,37) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                                }
                                else
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-light", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "a5a2b41c9270571375b736542a412ad602e4fe711ae5f01fac9d715ef9796a6111052", async() => {
            }
            );
            __ProjectLightViewComponentTagHelper = CreateTagHelper<__Generated__ProjectLightViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ProjectLightViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line (72,53)-(72,73) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteLiteral(task.ProjectPuid);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __ProjectLightViewComponentTagHelper.puid = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("puid", __ProjectLightViewComponentTagHelper.puid, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
#nullable restore
#line (73,36)-(75,33) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                                }
                                

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </td>\r\n                            <td class=\"text-middle\">");
#nullable restore
#line (76,56)-(76,77) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
Write(task.ProjectTypeName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 2169, "\"", 2187, 1);
#nullable restore
#line (77,63)-(77,73) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 2177, task.Name, 2177, 10, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@">
                                <div class=""title-flex"">
                                    <span class=""title"">
                                        <a class=""btn-link no-padder""");
            BeginWriteAttribute("href", " href=\"", 2376, "\"", 2415, 1);
#nullable restore
#line (80,90)-(80,130) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 2383, task.Url.WithReturnCurrentUrl(), 2383, 32, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                            ");
#nullable restore
#line (81,45)-(81,55) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
Write(task.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                                        </a>\r\n                                    </span>\r\n                                    <span class=\"marks\">\r\n");
#nullable restore
#line (84,37)-(88,37) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                                        if (task.IsSecret)
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <span class=\"secret-mark\">\r\n                                                <i class=\"lean-icon lock-fill\" title=\"保密\"></i>\r\n                                            </span>\r\n");
#nullable restore
#line (88,38)-(92,37) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                                        }
                                        if (task.IsConnected)
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <span class=\"link-mark\">\r\n                                                <a");
            BeginWriteAttribute("href", " href=\"", 3220, "\"", 3252, 1);
#nullable restore
#line (93,64)-(93,89) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 3227, task.ConnectReceiptUrl, 3227, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                    <i class=\"lean-icon home-5-line\" title=\"关联回执\"></i>\r\n                                                </a>\r\n                                            </span>\r\n");
#nullable restore
#line (96,38)-(100,37) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    </span>\r\n                                </div>\r\n                            </td>\r\n                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 3690, "\"", 3762, 1);
#nullable restore
#line (103,63)-(103,126) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 3698, task.FromSource.IsNotNullAndWhiteSpace() ? task.FromSource : "--", 3698, 64, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line (103,130)-(103,193) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
Write(task.FromSource.IsNotNullAndWhiteSpace() ? task.FromSource : "--");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 3895, "\"", 3983, 1);
#nullable restore
#line (104,63)-(104,156) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 3903, task.TargetRequirements.IsNotNullAndWhiteSpace() ? task.TargetRequirements : "--", 3903, 80, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line (104,160)-(104,253) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
Write(task.TargetRequirements.IsNotNullAndWhiteSpace() ? task.TargetRequirements : "--");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle text-center\">");
#nullable restore
#line (105,66)-(105,107) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
Write(task.EndTime.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</td>
                            <td class=""text-middle"">
                                <button class=""btn btn-outline-primary btn-xs"" x-bind:disabled=""isBusy""");
            BeginWriteAttribute("x-on:click", " x-on:click=\"", 4328, "\"", 4363, 3);
            WriteAttributeValue("", 4341, "toReceipt(\'", 4341, 11, true);
#nullable restore
#line (107,155)-(107,164) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 4352, task.Url, 4352, 9, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 4361, "\')", 4361, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                    回执\r\n                                </button>\r\n                                <button class=\"btn btn-outline-primary btn-xs\" x-bind:disabled=\"isBusy\"");
            BeginWriteAttribute("x-on:click", " x-on:click=\"", 4553, "\"", 4610, 6);
            WriteAttributeValue("", 4566, "toTurn(\'", 4566, 8, true);
#nullable restore
#line (110,144)-(110,156) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 4574, task.AuditId, 4574, 13, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 4587, "\',", 4587, 2, true);
            WriteAttributeValue(" ", 4589, "\'", 4590, 2, true);
#nullable restore
#line (110,160)-(110,182) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 4591, task.IsConnected, 4591, 17, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 4608, "\')", 4608, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                    转办\r\n                                </button>\r\n");
#nullable restore
#line (113,35)-(115,37) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                                if (!task.AuditType.IsProcessSchedule())
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <button class=\"btn btn-outline-primary btn-xs\" x-bind:disabled=\"isBusy\"");
            BeginWriteAttribute("x-on:click", " x-on:click=\"", 4914, "\"", 4965, 3);
            WriteAttributeValue("", 4927, "toAddChildrenProjects(\'", 4927, 23, true);
#nullable restore
#line (115,163)-(115,175) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteAttributeValue("", 4950, task.AuditId, 4950, 13, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 4963, "\')", 4963, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        分解\r\n                                    </button>\r\n");
#nullable restore
#line (118,36)-(122,37) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </td>\r\n                        </tr>\r\n");
#nullable restore
#line (124,21)-(125,22) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
                    }
                

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                </tbody>
            </table>
        </div>
        <div class=""text-center"">
            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:pagination", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "a5a2b41c9270571375b736542a412ad602e4fe711ae5f01fac9d715ef9796a6122571", async() => {
            }
            );
            __PaginationViewComponentTagHelper = CreateTagHelper<__Generated__PaginationViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__PaginationViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line (129,66)-(129,88) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
WriteLiteral(Model.PageUrl);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __PaginationViewComponentTagHelper.url = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("url", __PaginationViewComponentTagHelper.url, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
#nullable restore
#line (129,104)-(129,123) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
__PaginationViewComponentTagHelper.page = Model.PageNumber;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("page", __PaginationViewComponentTagHelper.page, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
#nullable restore
#line (129,139)-(129,156) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
__PaginationViewComponentTagHelper.size = Model.PageSize;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("size", __PaginationViewComponentTagHelper.size, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
#nullable restore
#line (129,175)-(129,192) "/Pages/Works/ProjectReceipts/ReceiptUnsent.cshtml"
__PaginationViewComponentTagHelper.total = Model.Total;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("total", __PaginationViewComponentTagHelper.total, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n");
            DefineSection("footer", async() => {
                WriteLiteral("\r\n");
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "a5a2b41c9270571375b736542a412ad602e4fe711ae5f01fac9d715ef9796a6125649", async() => {
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                WriteLiteral(@"
<script type=""text/javascript"">
    function init() {
        return {
            isBusy: false,
            toReceipt: function(taskUrl) {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                window.location.href = taskUrl;
            },
            toAddChildrenProjects: function(auditId) {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                _self.isBusy = true;
                shared.services.auditService.getAudit(auditId).then(function(audit) {
                    _self.isBusy = false;
                    var projectPuids = [audit.data.project_puids[0]];
                    shared.services.auditService.toProjectChangeNew(projectPuids);
                });
            },
            toTurn: function (auditId, isConnected) {
");
                WriteLiteral(@"                this.turn(auditId);
            },

            turn: function (auditId) {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                _self.isBusy = true;
                shared.services.turnService.show({
                    auditId: auditId,
                    callback: function() {
                        _self.isBusy = false;
                        location.reload();
                    },
                    cancelCallback: function() {
                        _self.isBusy = false;
                    }
                });
            }
        }
    }
</script>
");
            }
            );
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Pages.ReceiptUnsentModel> Html { get; private set; } = default!;
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<DrabeVex.Pages.ReceiptUnsentModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<DrabeVex.Pages.ReceiptUnsentModel>)PageContext?.ViewData;
        public DrabeVex.Pages.ReceiptUnsentModel Model => ViewData.Model;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:schedule-light")]
        public class __Generated__ScheduleLightViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__ScheduleLightViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBound]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContext]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public string auditId { get; set; }
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("ScheduleLight", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("audit-id"))
                {
                    args["auditId"] = auditId;
                }
                return args;
            }
        }
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:project-light")]
        public class __Generated__ProjectLightViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__ProjectLightViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBound]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContext]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public string puid { get; set; }
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("ProjectLight", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("puid"))
                {
                    args["puid"] = puid;
                }
                return args;
            }
        }
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:pagination")]
        public class __Generated__PaginationViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__PaginationViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBound]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContext]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public int page { get; set; }
            public int total { get; set; }
            public string url { get; set; }
            public int size { get; set; }
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("Pagination", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("page"))
                {
                    args["page"] = page;
                }
                if (__context.AllAttributes.ContainsName("total"))
                {
                    args["total"] = total;
                }
                if (__context.AllAttributes.ContainsName("url"))
                {
                    args["url"] = url;
                }
                if (__context.AllAttributes.ContainsName("size"))
                {
                    args["size"] = size;
                }
                return args;
            }
        }
    }
}
#pragma warning restore 1591
