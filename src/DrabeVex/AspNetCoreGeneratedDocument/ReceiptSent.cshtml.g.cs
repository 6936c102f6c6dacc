#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::DrabeVex;
    #line default
    using global::DrabeVex.Domain;
    #line default
    using global::DrabeVex.Models;
    #line default
    using global::DrabeVex.Pages.Components;
    #line default
    #line default
    using global::DrabeVex.Plugins;
    #line default
    #line default
    using global::Microsoft.AspNetCore.Builder;
    #line default
    using global::Microsoft.AspNetCore.Hosting;
    #line default
    using global::Microsoft.AspNetCore.Http;
    #line default
    using global::Microsoft.AspNetCore.Http.Abstractions;
    #line default
    using global::Microsoft.AspNetCore.Mvc;
    #line default
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    #line default
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 1 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
using System.Text.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
using System.Text.Encodings.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
using Flurl.Util;

#line default
#line hidden
#nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/works/receipt-sent")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"6df2eff50dc92a786707a2887dd4af82dfae8d39983443d47861214668792a4a", @"/Pages/Works/ProjectReceipts/ReceiptSent.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"b2c392f12c3027fd0619832c5952585a4ac9413e8167d73b7a787151dff3e1e7", @"/Pages/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Works/ProjectReceipts/ReceiptSent.cshtml")]
    #nullable restore
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Works_ProjectReceipts_ReceiptSent : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    #nullable disable
    {
        #line hidden
        private __Generated__ScheduleLightViewComponentTagHelper __ScheduleLightViewComponentTagHelper;
        private __Generated__ProjectLightViewComponentTagHelper __ProjectLightViewComponentTagHelper;
        private __Generated__PaginationViewComponentTagHelper __PaginationViewComponentTagHelper;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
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
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:schedule-light")]
        public class __Generated__ScheduleLightViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__ScheduleLightViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }


            public string auditId { get; set; }

            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                if (__helper is global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware contextable)
                {
                    contextable.Contextualize(ViewContext);
                }
                global::Microsoft.AspNetCore.Html.IHtmlContent content = await __helper.InvokeAsync("ScheduleLight", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("audit-id")) { __args["auditId"] = auditId; }     
                return __args;
            }
        }

        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:project-light")]
        public class __Generated__ProjectLightViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__ProjectLightViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }


            public string puid { get; set; }

            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                if (__helper is global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware contextable)
                {
                    contextable.Contextualize(ViewContext);
                }
                global::Microsoft.AspNetCore.Html.IHtmlContent content = await __helper.InvokeAsync("ProjectLight", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("puid")) { __args["puid"] = puid; }     
                return __args;
            }
        }

        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:pagination")]
        public class __Generated__PaginationViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__PaginationViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }


            public int page { get; set; }


            public int total { get; set; }


            public string url { get; set; }


            public int size { get; set; }

            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                if (__helper is global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware contextable)
                {
                    contextable.Contextualize(ViewContext);
                }
                global::Microsoft.AspNetCore.Html.IHtmlContent content = await __helper.InvokeAsync("Pagination", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("page")) { __args["page"] = page; }     
                if (__context.AllAttributes.ContainsName("total")) { __args["total"] = total; }     
                if (__context.AllAttributes.ContainsName("url")) { __args["url"] = url; }     
                if (__context.AllAttributes.ContainsName("size")) { __args["size"] = size; }     
                return __args;
            }
        }
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 5 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
            ViewBag.Menu = "work-center";
            ViewBag.TabMenu = "project-receipt";
            ViewBag.SubTab = "done";
            ViewBag.ShowSearchButton = true;

#line default
#line hidden
#nullable disable
            WriteLiteral("<div>\r\n    ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "6df2eff50dc92a786707a2887dd4af82dfae8d39983443d47861214668792a4a5905", async() => {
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
    <div x-data=""init()"" class=""padder padder-top m-b-xl"">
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
                        <th class=""text-middle text-center"" width=""80"">操作</th>
                    </tr>
                </thead>
                <tbody>
");
#nullable restore
#line 44 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                     var sn = (Model.PageNumber - 1) * Model.PageSize + 1; 

#line default
#line hidden
#nullable disable
#nullable restore
#line 45 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                     foreach (var task in Model.Tasks)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <tr>\r\n                            <td class=\"text-middle text-center\">");
#nullable restore
#line 48 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                                           Write(sn++);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle text-center\">\r\n");
#nullable restore
#line 50 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                 if (task.AuditType.IsProcessSchedule())
                                {
#line default
#line hidden
#nullable disable
            WriteLiteral("                                    ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:schedule-light", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "6df2eff50dc92a786707a2887dd4af82dfae8d39983443d47861214668792a4a9225", async() => {
            }
            );
            __ScheduleLightViewComponentTagHelper = CreateTagHelper<__Generated__ScheduleLightViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ScheduleLightViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 52 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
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
#line 53 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                }
                                else 
                                { 

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-light", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "6df2eff50dc92a786707a2887dd4af82dfae8d39983443d47861214668792a4a11179", async() => {
            }
            );
            __ProjectLightViewComponentTagHelper = CreateTagHelper<__Generated__ProjectLightViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ProjectLightViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 55 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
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
#line 56 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                } 

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </td>\r\n                            <td class=\"text-middle\">");
#nullable restore
#line 58 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                               Write(task.ProjectTypeName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 2186, "\"", 2204, 1);
#nullable restore
#line 59 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
WriteAttributeValue("", 2194, task.Name, 2194, 10, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                <div class=\"title-flex\">\r\n                                    <span class=\"title\">\r\n                                        <a class=\"btn-link no-padder\"");
            BeginWriteAttribute("href", " href=\"", 2393, "\"", 2432, 1);
#nullable restore
#line 62 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
WriteAttributeValue("", 2400, task.Url.WithReturnCurrentUrl(), 2400, 32, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                            ");
#nullable restore
#line 63 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                       Write(task.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                                        </a>\r\n                                    </span>\r\n                                    <span class=\"marks\">\r\n");
#nullable restore
#line 67 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                         if (task.IsSecret)
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                            <span class=""secret-mark"">
                                                <i class=""lean-icon lock-fill"" title=""保密""></i>
                                            </span>
");
#nullable restore
#line 71 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 72 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                         if (task.IsConnected)
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                            <span class=""link-mark"">
                                                <a");
            BeginWriteAttribute("href", " href=\"", 3237, "\"", 3269, 1);
#nullable restore
#line 75 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
WriteAttributeValue("", 3244, task.ConnectReceiptUrl, 3244, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#nullable restore
#line 76 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                                     switch (@task.ConnectType)
                                                    {
                                                        case ConnectReceiptType.Master:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                            <i class=\"lean-icon home-5-line\" title=\"关联回执\"></i>\r\n");
#nullable restore
#line 79 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                                            break;
                                                        case ConnectReceiptType.Slave:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                            <i class=\"lean-icon links-fill\" title=\"关联回执\"></i>\r\n");
#nullable restore
#line 82 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                                            break;
                                                    }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                                </a>
                                            </span>
");
#nullable restore
#line 85 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    </span>\r\n                                </div>\r\n                            </td>\r\n                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", "\r\n                            title=\"", 4466, "\"", 4567, 1);
#nullable restore
#line 88 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
WriteAttributeValue("", 4503, (task.FromSource.IsNotNullAndWhiteSpace() ? task.FromSource : "--"), 4503, 64, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                ");
#nullable restore
#line 89 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                           Write(task.FromSource.IsNotNullAndWhiteSpace() ? task.FromSource : "--");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", "\r\n                            title=\"", 4734, "\"", 4851, 1);
#nullable restore
#line 90 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
WriteAttributeValue("", 4771, (task.TargetRequirements.IsNotNullAndWhiteSpace() ? task.TargetRequirements : "--"), 4771, 80, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                ");
#nullable restore
#line 91 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                           Write(task.TargetRequirements.IsNotNullAndWhiteSpace() ? task.TargetRequirements : "--");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle text-center\">");
#nullable restore
#line 92 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                                           Write(task.EndTime.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td class=\"text-middle text-center\">\r\n");
#nullable restore
#line 94 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                 if (task.Actions.IsCanRecall)
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <button class=\"btn btn-outline-primary btn-xs\"");
            BeginWriteAttribute("x-on:click", " x-on:click=\"", 5320, "\"", 5363, 3);
            WriteAttributeValue("", 5333, "toRecallSend(\'", 5333, 14, true);
#nullable restore
#line 96 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
WriteAttributeValue("", 5347, task.AuditId, 5347, 13, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 5360, "\');", 5360, 3, true);
            EndWriteAttribute();
            BeginWriteAttribute("x-bind:disabled", "\r\n                                x-bind:disabled=\"", 5364, "\"", 5455, 5);
            WriteAttributeValue("", 5415, "isBusy", 5415, 6, true);
            WriteAttributeValue(" ", 5421, "&&", 5422, 3, true);
            WriteAttributeValue(" ", 5424, "\'", 5425, 2, true);
#nullable restore
#line 97 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
WriteAttributeValue("", 5426, task.AuditId, 5426, 13, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 5439, "\'==activeAuditId", 5439, 16, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        撤回\r\n                                    </button>\r\n");
#nullable restore
#line 99 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                            </td>
                        </tr>
");
#nullable restore
#line 102 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                </tbody>\r\n            </table>\r\n        </div>\r\n        <div class=\"text-center\">\r\n            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:pagination", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "6df2eff50dc92a786707a2887dd4af82dfae8d39983443d47861214668792a4a22876", async() => {
            }
            );
            __PaginationViewComponentTagHelper = CreateTagHelper<__Generated__PaginationViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__PaginationViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 106 "E:\DotNetPrograms\drabeVex_v9.3.8.1\DrabeVex\Pages\Works\ProjectReceipts\ReceiptSent.cshtml"
                                                        WriteLiteral(Model.PageUrl);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __PaginationViewComponentTagHelper.url = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("url", __PaginationViewComponentTagHelper.url, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            __PaginationViewComponentTagHelper.page = Model.PageNumber;
            __tagHelperExecutionContext.AddTagHelperAttribute("page", __PaginationViewComponentTagHelper.page, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            __PaginationViewComponentTagHelper.size = Model.PageSize;
            __tagHelperExecutionContext.AddTagHelperAttribute("size", __PaginationViewComponentTagHelper.size, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            __PaginationViewComponentTagHelper.total = Model.Total;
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
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "6df2eff50dc92a786707a2887dd4af82dfae8d39983443d47861214668792a4a25952", async() => {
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
            activeAuditId: null,
            // 撤回 
            toRecallSend: function (auditId) {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                _self.isBusy = true;
                _self.activeAuditId = auditId;
                shared.services.dialogService.show({
                    title: '提示',
                    content: '您确定要撤回吗？',
                    confirmCallback: function () {
                        shared.services.auditService.recallAudit(auditId).then(function () {
                            _self.isBusy = false;
                            location.reload();
                        }).catch(function (errorResponse) {
                            _self.isBusy = false;
                        });
                    },
                    cancelCallback: function () {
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
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<global::DrabeVex.Pages.ReceiptSentModel> Html { get; private set; }
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<global::DrabeVex.Pages.ReceiptSentModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<global::DrabeVex.Pages.ReceiptSentModel>)PageContext?.ViewData;
        public global::DrabeVex.Pages.ReceiptSentModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
