#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using DrabeVex;
    #line hidden

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/works/project-issue-sent")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "dcb7bb01190aa17eb78343034f3252680e86dfeddfd13c43fd2471e8934dbab8", "/Pages/Works/ProjectIssues/ProjectIssueSent.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "b2c392f12c3027fd0619832c5952585a4ac9413e8167d73b7a787151dff3e1e7", "/Pages/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Works/ProjectIssues/ProjectIssueSent.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Works_ProjectIssues_ProjectIssueSent : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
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

    #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
  ViewBag.Menu = "work-center";
  ViewBag.TabMenu = "project-issues";
  ViewBag.SubTab = "sent";
  ViewBag.ShowSearchButton = true;

            WriteLiteral("<div>\n    ");
            Write(await Html.PartialAsync("_SubTabs"));
            WriteLiteral("\n    <div class=\"padder padder-top m-b-xl\">\n        <div class=\"home_list\">\n            <table class=\"table table-bordered table-condensed table-hover table-fixed\">\n                <thead class=\"title\">\n                    <tr>\n                        <th class=\"text-middle text-center\" width=\"62\">序号</th>\n                        <th class=\"text-middle text-center\" width=\"200\">单号</th>\n                        <th class=\"text-middle\">下发主题</th>\n                        <th class=\"text-middle text-center\" width=\"180\">创建时间</th>\n                    </tr>\n                </thead>\n                <tbody>\n");
    var i = (Model.PageNumber - 1) * Model.PageSize + 1;
    foreach (var item in Model.Tasks) {
        WriteLiteral("                        <tr>\n                            <td class=\"text-middle text-center\">");
                                          Write(i);
        WriteLiteral("</td>\n                            <td class=\"text-middle text-center\">\n                                <a class=\"btn-link no-padder\"");
        BeginWriteAttribute("href", " href=\"", 1292, "\"", 1331, 1);
WriteAttributeValue("", 1299, item.Url.WithReturnCurrentUrl(), 1299, 32, false);
        EndWriteAttribute();
        WriteLiteral(">\n                                    ");
               Write(item.AuditCode);
        WriteLiteral("\n                                </a>\n                            </td>\n                            <td class=\"text-middle td-fixed\"");
        BeginWriteAttribute("title", " title=\"", 1517, "\"", 1535, 1);
WriteAttributeValue("", 1525, item.Name, 1525, 10, false);
        EndWriteAttribute();
        WriteLiteral(">");
                                       Write(item.Name);
        WriteLiteral("</td>\n                            <td class=\"text-middle text-center\">");
                                           Write(item.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss"));
        WriteLiteral("</td>\n                        </tr>\n");
        i++;
    }
            WriteLiteral("                </tbody>\n            </table>\n        </div>\n        <div class=\"text-center\">\n            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:pagination", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "dcb7bb01190aa17eb78343034f3252680e86dfeddfd13c43fd2471e8934dbab810394", async() => {
            }
            );
            __PaginationViewComponentTagHelper = CreateTagHelper<__Generated__PaginationViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__PaginationViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
            WriteLiteral(Model.PageUrl);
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
            WriteLiteral("\n        </div>\n    </div>\n</div>\n\n");
            DefineSection("footer", async() => {
                WriteLiteral("\n");
                Write(await Html.PartialAsync("_ReceiveTasks"));
                WriteLiteral("\n\n<script type=\"text/javascript\">\n</script>\n");
            }
            );
        }
    #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Pages.ProjectIssueSentModel> Html { get; private set; }
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<DrabeVex.Pages.ProjectIssueSentModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<DrabeVex.Pages.ProjectIssueSentModel>)PageContext?.ViewData;
        public DrabeVex.Pages.ProjectIssueSentModel Model => ViewData.Model;

        [Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:pagination")]
        public class __Generated__PaginationViewComponentTagHelper : Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__PaginationViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public int page { get; set; }
            public int total { get; set; }
            public string url { get; set; }
            public int size { get; set; }

            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var __content = await __helper.InvokeAsync("Pagination", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }

            private Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("page"))
                {
                    __args["page"] = page;
                }
                if (__context.AllAttributes.ContainsName("total"))
                {
                    __args["total"] = total;
                }
                if (__context.AllAttributes.ContainsName("url"))
                {
                    __args["url"] = url;
                }
                if (__context.AllAttributes.ContainsName("size"))
                {
                    __args["size"] = size;
                }
                return __args;
            }
        }
    }
}
#pragma warning restore 1591
