/*
 * Renders the process-schedule receipt page for a ProjectScheduleViewModel. The page opens with a
 * read-only table of project and schedule details. It then shows input panels for feedback,
 * attachments, an approved-receipt link, workflow settings and a submit remark, all bound through
 * Alpine attributes to a client-side store. ExecuteAsync writes the markup top to bottom, mixing
 * literal HTML with model values. It runs partial views and two view-component tag helpers through
 * the same begin, run, write and end steps on shared fields. A "footer" section adds script that
 * loads the audit record, merges in component data, validates it, and then saves, submits or
 * transfers it while tracking unsaved edits.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    #line hidden
    #nullable restore
    #nullable disable
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Mvc.TagHelpers;

#line default
#line hidden
#nullable restore
#line 4 "/Views/_ViewImports.cshtml"
using DrabeVex;

#line default
#line hidden
#nullable restore
#pragma warning disable 649
    /// <summary>
    /// Each checksum attribute pairs a source path with a SHA-256 digest of that file, so the
    /// runtime can match the page against its source files.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "c3514975950dcf4e9a531500d5a2945be497459b51836a21048f170e573577c7", "/Views/Shared/Schedule_Submit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", "/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Schedule_Submit.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared_Schedule_Submit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeVex.Models.ProjectScheduleViewModel>
    {
        /// <summary>
        /// These injected properties are assigned by the view activator, because of the RazorInject
        /// attribute, before ExecuteAsync runs. The private setters keep page code from replacing
        /// them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Models.ProjectScheduleViewModel> Html { get; private set; }
        #pragma warning restore 649
        /// <summary>
        /// Tag helper instances are created fresh by CreateTagHelper each time their tag renders.
        /// These fields only hold the most recent one. The PartialTagHelper field is reused for
        /// both the _SubTabs and the _ReceiveTasks partials.
        /// </summary>
        private global::AspNetCoreGeneratedDocument.Views_Shared_Schedule_Submit.__Generated__ProjectFullTreeViewComponentTagHelper __ProjectFullTreeViewComponentTagHelper;
        private global::AspNetCoreGeneratedDocument.Views_Shared_Schedule_Submit.__Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        /// <summary>
        /// Holds the context of the tag currently rendering. Begin replaces it and End restores the
        /// enclosing one, so each Begin must be matched by exactly one End before the next sibling
        /// tag starts.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Receives the text captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute. That text is then copied into a tag helper property such as
        /// signPuid, auditId or userId.
        /// </summary>
        private string __tagHelperStringValueBuffer = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Created on first use and then reused. It is handed the page's StartTagHelperWritingScope
        /// and EndTagHelperWritingScope so that content produced inside a tag is buffered for that
        /// tag rather than written straight to the response.
        /// </summary>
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
        /// <summary>
        /// Matches the &lt;vc:project-full-tree&gt; element and renders it by invoking the view
        /// component registered as "ProjectFullTree". Attributes set in the markup become the
        /// component's arguments.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:project-full-tree")]
        public class __Generated__ProjectFullTreeViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper = null;
            /// <summary>
            /// The IViewComponentHelper comes in through the constructor when CreateTagHelper
            /// builds this helper, and it is kept for the duration of ProcessAsync.
            /// </summary>
            public __Generated__ProjectFullTreeViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper) : base()
            {
                __helper = helper;
            }
            /// <summary>
            /// Filled by the framework because of the ViewContext attribute. HtmlAttributeNotBound
            /// stops markup from setting it, so the component always sees the page's own context.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute, global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// These three properties are set from the data, sign-puid and only-expand-selected
            /// attributes. ProcessInvokeAsyncArgs forwards them as data, signPuid and
            /// onlyExpandSelected.
            /// </summary>
            public global::DrabeVex.Domain.IProjectModel data { get; set; }
            public global::System.String signPuid { get; set; }
            public global::System.Boolean onlyExpandSelected { get; set; }
            /// <summary>
            /// The helper is first contextualized with the page's ViewContext; the cast yields
            /// null, and the call is skipped, when the helper does not implement IViewContextAware.
            /// The component is then invoked by name, and its HTML becomes the tag's content.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __particalContent = await __helper.InvokeAsync("ProjectFullTree", ProcessInvokeAsyncArgs(__context));
                // Setting TagName to null removes the <vc:project-full-tree> wrapper element, so
                // only the component's own HTML reaches the page.
                __output.TagName = null;
                __output.Content.SetHtmlContent(__particalContent);
            }
            /// <summary>
            /// Builds the component's argument dictionary from the attributes actually written on
            /// the tag. Keys use the parameter names, not the kebab-case attribute names. If the
            /// markup left out only-expand-selected, for example, no onlyExpandSelected key would
            /// be added rather than a false value.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<global::System.String, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<global::System.String, object> args = new global::System.Collections.Generic.Dictionary<global::System.String, object>();
                if (__context.AllAttributes.ContainsName("data"))
                {
                    args["data"] = data;
                }
                if (__context.AllAttributes.ContainsName("sign-puid"))
                {
                    args["signPuid"] = signPuid;
                }
                if (__context.AllAttributes.ContainsName("only-expand-selected"))
                {
                    args["onlyExpandSelected"] = onlyExpandSelected;
                }
                return args;
            }
        }
        /// <summary>
        /// Matches &lt;vc:workflow-logs&gt; and renders it by invoking the "WorkflowLogs" view
        /// component. The audit-id and user-id attributes are forwarded as auditId and userId.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper = null;
            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper) : base()
            {
                __helper = helper;
            }
            /// <summary>
            /// Supplied by the framework through the ViewContext attribute and not bindable from
            /// markup. It is used to contextualize the shared component helper before each
            /// invocation.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute, global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public global::System.String auditId { get; set; }
            public global::System.String userId { get; set; }
            /// <summary>
            /// Uses the same contextualize, invoke and unwrap steps as the project-tree helper.
            /// Setting TagName to null leaves only the WorkflowLogs output in place of the tag.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __particalContent = await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__particalContent);
            }
            /// <summary>
            /// Only attributes present on the tag are forwarded. Here both audit-id and user-id are
            /// written by ExecuteAsync, so the dictionary always receives both keys.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<global::System.String, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<global::System.String, object> args = new global::System.Collections.Generic.Dictionary<global::System.String, object>();
                if (__context.AllAttributes.ContainsName("audit-id"))
                {
                    args["auditId"] = auditId;
                }
                if (__context.AllAttributes.ContainsName("user-id"))
                {
                    args["userId"] = userId;
                }
                return args;
            }
        }
        /// <summary>
        /// These shared static attribute objects carry the partial names "_SubTabs" and
        /// "_ReceiveTasks". Their Value is cast to string for PartialTagHelper.Name, and the same
        /// object is recorded on the execution context as the tag's name attribute.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        public Views_Shared_Schedule_Submit()
        {
        }
        private static string JsString(string value)
        {
            return global::System.Text.Encodings.Web.JavaScriptEncoder.Default.Encode(value ?? string.Empty);
        }
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole page in document order. Each model-driven branch below decides whether
        /// a row or panel appears. The tag helpers run inline at the point where their output must
        /// land. The footer section is only defined here, and it is emitted wherever the layout
        /// renders that section.
        /// </summary>
        public override async System.Threading.Tasks.Task ExecuteAsync()
        {
#line 24 "/Views/Shared/Schedule_Submit.cshtml"
// ViewBag shares the ViewData that the partials rendered below receive. Setting these menu keys
// before any tag helper runs ensures _SubTabs and the layout can read them.
ViewBag.Menu = "work-center";

#line default
#line hidden
#nullable restore
#line 25 "/Views/Shared/Schedule_Submit.cshtml"
ViewBag.TabMenu = "project-receipt";

#line default
#line hidden
#nullable disable

WriteLiteral("\n<div x-data=\"init()\" x-init=\"getAudit()\">\n    <div id=\"sticky-top\">\n        ");
            // Begins the self-closing <partial> tag. It has no child content, so the body delegate
            // simply returns. The long string is a unique id the runtime uses for this tag
            // instance.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "c3514975950dcf4e9a531500d5a2945be497459b51836a21048f170e573577c75011", async() => {
                return;
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // The partial name is taken from the static attribute, so this tag renders the
            // _SubTabs partial view.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // Runs the tag helpers on the context. If none replaced the content,
            // SetOutputContentAsync falls back to the tag's own (empty) child content. The output
            // is then written, and End restores the previous context so later tags start from a
            // clean scope.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
WriteLiteral(@"

        <div class=""page_title_m"">
            <div class=""pull-right"">
                <button type=""button"" class=""btn btn-outline-default m-r-md"" x-bind:disabled=""isBusy"" x-on:click=""toTurn();"">
                    转办
                </button>
");
WriteLiteral("                <button type=\"button\" class=\"btn btn-outline-default\" onclick=\"alpineBackReturnUrlOr(\'/works/receipt-unsent\');\">\n                    <i class=\"lean-icon left-s-line m-r-xs\"></i>返回\n                </button>\n            </div>\n            <div class=\"title\">\n                过程调度回执\n            </div>\n        </div>\n    </div>\n\n    <div class=\"wrapper m-b-lg\">\n");
#nullable restore
#line 57 "/Views/Shared/Schedule_Submit.cshtml"
         // The whole project-hierarchy panel, including the ProjectFullTree component call, is
         // emitted only when ShouldShowProjectFullTree returns true for the workflow's IsDeleted
         // flag. Otherwise the component is never invoked.
         if (Model.Project.ShouldShowProjectFullTree(Model.WorkflowInfo.IsDeleted))
        {

#line default
#line hidden
#nullable disable
WriteLiteral(@"            <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
                <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                    <span class=""m-r-sm"">
                        <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                        <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                    </span>
                    <span class=""panel-title"">项目层级 <span style=""font-size:12px;"">（此处代表当前回执或查阅项目来源，点击行任意位置可折叠）</span></span>
                </div>
                <div class=""panel-body no-padder"" x-show=""isExpand"">
                    ");
            // Starts the <vc:project-full-tree> tag. Its body is empty, so all of the visible
            // output comes from the view component.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-full-tree", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "c3514975950dcf4e9a531500d5a2945be497459b51836a21048f170e573577c77808", async() => {
                return;
            }
            );
            __ProjectFullTreeViewComponentTagHelper = CreateTagHelper<global::AspNetCoreGeneratedDocument.Views_Shared_Schedule_Submit.__Generated__ProjectFullTreeViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ProjectFullTreeViewComponentTagHelper);
#nullable restore
#line 67 "/Views/Shared/Schedule_Submit.cshtml"
// Passes the current project object to the component as its data argument, typed as IProjectModel.
__ProjectFullTreeViewComponentTagHelper.data = 
Model.Project;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ProjectFullTreeViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Between BeginWriteTagHelperAttribute and EndWriteTagHelperAttribute, writes go to a
            // buffer instead of the response. The workflow Id written here therefore becomes the
            // sign-puid string value passed to the component.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 68 "/Views/Shared/Schedule_Submit.cshtml"
WriteLiteral(Model.WorkflowInfo.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __ProjectFullTreeViewComponentTagHelper.signPuid = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("sign-puid", __ProjectFullTreeViewComponentTagHelper.signPuid, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // This is a constant true, so the tree is always requested with only-expand-selected
            // set. Because the attribute is also recorded on the context, the key reaches the
            // component arguments.
            __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected = true;
            __tagHelperExecutionContext.AddTagHelperAttribute("only-expand-selected", __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
WriteLiteral("\n                </div>\n            </div>\n");
#nullable restore
#line 71 "/Views/Shared/Schedule_Submit.cshtml"
        }

#line default
#line hidden
#nullable disable
WriteLiteral(@"
        <table class=""table table-bordered table-condensed table-fixed pz_table"">
            <tbody>
                <tr class=""ruler"">
                    <td class=""no-padder"" style=""width:150px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:150px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
                    <td class=""no-padder""></td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">项目名称</td>
                    <td colspan=""9"">
                        <div class=""pull-right issue-time-mark""");
            // The title attribute takes the full download time. It holds a single dynamic value,
            // so when DownTime is null the ?. yields null and Razor leaves the title attribute out
            // entirely rather than writing an empty one.
            BeginWriteAttribute("title", " title=\"", 2947, "\"", 3011, 1);
#nullable restore
#line 93 "/Views/Shared/Schedule_Submit.cshtml"
WriteAttributeValue("", 2955, Model.Project.DownTime?.ToString("yyyy-MM-dd HH:mm:ss"), 2955, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
WriteLiteral(">\n                            下发时间：");
#nullable restore
#line 94 "/Views/Shared/Schedule_Submit.cshtml"
                        // The visible text shows only the date part. Write of a null value outputs
                        // nothing, so a missing DownTime leaves the label with no date after it.
                        Write(Model.Project.DownTime?.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
WriteLiteral(@"
                        </div>
                        <div class=""title-flex"">
                            <span class=""title"">
                                ");
#nullable restore
#line 98 "/Views/Shared/Schedule_Submit.cshtml"
                           Write(Model.Project.Title);

#line default
#line hidden
#nullable disable
WriteLiteral("\n                            </span>\n                            <span class=\"secret-mark\">\n");
#nullable restore
#line 101 "/Views/Shared/Schedule_Submit.cshtml"
                                 // The lock icon is written only for projects flagged as secret.
                                 // Otherwise the secret-mark span stays empty.
                                 if (Model.Project.IsSecret)
                                {

#line default
#line hidden
#nullable disable
WriteLiteral("                                    <i class=\"lean-icon lock-fill\" title=\"保密\"></i>\n");
#nullable restore
#line 103 "/Views/Shared/Schedule_Submit.cshtml"
                                }

#line default
#line hidden
#nullable disable
WriteLiteral(@"                            </span>
                        </div>
                    </td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">项目目标</td>
                    <td colspan=""9"">
                        <pre");
            // The x-html attribute is built from three parts: the literal prefix
            // convertLinksToHtml(', the JS-encoded target, and the literal suffix '). Alpine
            // evaluates this expression in the browser and sets the pre's inner HTML from the
            // init() helper's result. The dynamic part is also HTML-encoded as an attribute value.
            BeginWriteAttribute("x-html", " x-html=\"", 3851, "\"", 3903, 3);
            WriteAttributeValue("", 3860, "convertLinksToHtml('", 3860, 20, true);
#nullable restore
#line 110 "/Views/Shared/Schedule_Submit.cshtml"
WriteAttributeValue("", 3880, JsString(Model.Project.Target), 3880, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 3901, "')", 3901, 2, true);
            EndWriteAttribute();
WriteLiteral("></pre>\n                    </td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">责任人</td>\n                    <td>");
#nullable restore
#line 114 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.PersonLiable);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">责任单位</td>\n                    <td");
            // The cell's title holds the full accountability-unit name, while the cell text shows
            // the shorter AccountabilityUnit value. The full name is thus visible on hover.
            BeginWriteAttribute("title", " title=\"", 4200, "\"", 4249, 1);
#nullable restore
#line 116 "/Views/Shared/Schedule_Submit.cshtml"
WriteAttributeValue("", 4208, Model.Project.AccountabilityUnitFullName, 4208, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#line 116 "/Views/Shared/Schedule_Submit.cshtml"
                                                                                   Write(Model.Project.AccountabilityUnit);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">指令人</td>\n                    <td>");
#nullable restore
#line 118 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.Assigner);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">管理员</td>\n                    <td>");
#nullable restore
#line 120 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.Manager);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">创建人</td>\n                    <td>");
#nullable restore
#line 122 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.CreatedName);

#line default
#line hidden
#nullable disable
WriteLiteral(@"</td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">完成时间</td>
                    <td>
                        <span>");
#nullable restore
#line 126 "/Views/Shared/Schedule_Submit.cshtml"
                         Write(Model.Project.FinalEndOn.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
WriteLiteral("</span>\n                    </td>\n                    <td class=\"title text-center text-bold\">项目类型</td>\n                    <td>");
#nullable restore
#line 129 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.TypeName);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">项目级别</td>\n                    <td>");
#nullable restore
#line 131 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.LevelName);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">业务分类</td>\n                    <td>");
#nullable restore
#line 133 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.CategoryName);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">项目群</td>\n                    <td>\n");
#nullable restore
#line 135 "/Views/Shared/Schedule_Submit.cshtml"
                         // Group names are written only when GroupCodes is non-null and has at
                         // least one element. A null GroupCodes makes ?.Length null, so the
                         // comparison is false and GroupNames is not enumerated.
                         if (Model.Project.GroupCodes?.Length > 0)
                        {
                            foreach(var name in Model.Project.GroupNames)
                            {

#line default
#line hidden
#nullable disable
WriteLiteral("                                <span class=\"m-r-xs\">");
#nullable restore
#line 138 "/Views/Shared/Schedule_Submit.cshtml"
                                                Write(name);

#line default
#line hidden
#nullable disable
WriteLiteral("</span>\n");
#nullable restore
#line 139 "/Views/Shared/Schedule_Submit.cshtml"
                            }
                        }

#line default
#line hidden
#nullable disable
WriteLiteral(@"                    </td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">第二责任人</td>
                    <td colspan=""7"">");
#nullable restore
#line 143 "/Views/Shared/Schedule_Submit.cshtml"
                               // Falls back to "--" whenever IsNotNullAndWhiteSpace returns false,
                               // so the cell is never left visually empty. The accepter and leader
                               // cells below follow the same pattern.
                               Write(Model.OtherPersonLiableNamesStr.IsNotNullAndWhiteSpace() ? Model.OtherPersonLiableNamesStr : "--");

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">验收人</td>\n                    <td>");
#nullable restore
#line 145 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.Accepter.IsNotNullAndWhiteSpace() ? Model.Project.Accepter : "--");

#line default
#line hidden
#nullable disable
WriteLiteral(@"</td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">当前回执人</td>
                    <td colspan=""9"">
");
#nullable restore
#line 149 "/Views/Shared/Schedule_Submit.cshtml"
                         // Comparing with == true folds the null case into the else branch. If
                         // ProjectReceiptWorkflowInfo is null, the ?. chain yields a null bool?,
                         // which does not equal true, and "--" is written. The property accesses
                         // inside the branch only run once the object is known to be non-null.
                         if (Model.ProjectReceiptWorkflowInfo?.ResponsiblePersonName.IsNotNullAndWhiteSpace() == true)
                        {

#line default
#line hidden
#nullable disable
WriteLiteral("                            <span>");
#nullable restore
#line 151 "/Views/Shared/Schedule_Submit.cshtml"
                             Write(Model.ProjectReceiptWorkflowInfo.ResponsiblePersonName);

#line default
#line hidden
#nullable disable
WriteLiteral("</span>\n                            <span>(");
#nullable restore
#line 152 "/Views/Shared/Schedule_Submit.cshtml"
                              Write(Model.ProjectReceiptWorkflowInfo.ResponsiblePersonOrgFullPath);

#line default
#line hidden
#nullable disable
WriteLiteral(")</span>    \n");
#nullable restore
#line 153 "/Views/Shared/Schedule_Submit.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable disable
WriteLiteral(@"                            <span>--</span>
");
#nullable restore
#line 156 "/Views/Shared/Schedule_Submit.cshtml"
                        }

#line default
#line hidden
#nullable disable
WriteLiteral(@"                    </td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">责任领导</td>
                    <td colspan=""9"">
                        ");
#nullable restore
#line 161 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Project.Leader.IsNotNullAndWhiteSpace() ? Model.Project.Leader : "--");

#line default
#line hidden
#nullable disable
WriteLiteral(@"
                    </td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">项目来源</td>
                    <td colspan=""9"">
");
#nullable restore
#line 166 "/Views/Shared/Schedule_Submit.cshtml"
                         // When a source code is present it goes through the same JsString and
                         // convertLinksToHtml path as the target. Otherwise a plain "--" pre is
                         // written, so the row always appears.
                         if (Model.Project.FromSourceCode.IsNotNullAndWhiteSpace())
                        {

#line default
#line hidden
#nullable disable
WriteLiteral("                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 7369, "\"", 7429, 3);
            WriteAttributeValue("", 7378, "convertLinksToHtml('", 7378, 20, true);
#nullable restore
#line 168 "/Views/Shared/Schedule_Submit.cshtml"
WriteAttributeValue("", 7398, JsString(Model.Project.FromSourceCode), 7398, 29, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 7427, "')", 7427, 2, true);
            EndWriteAttribute();
WriteLiteral("></pre>\n");
#nullable restore
#line 169 "/Views/Shared/Schedule_Submit.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable disable
WriteLiteral("                            <pre>--</pre>\n");
#nullable restore
#line 172 "/Views/Shared/Schedule_Submit.cshtml"
                        }

#line default
#line hidden
#nullable disable
WriteLiteral("                    </td>\n                </tr>\n");
#nullable restore
#line 175 "/Views/Shared/Schedule_Submit.cshtml"
                 // The deliverable, criteria and remark rows appear only when their text passes
                 // IsNotNullAndWhiteSpace. An empty value removes the whole row rather than
                 // showing a placeholder.
                 if (Model.Project.Deliverable.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
WriteLiteral(@"                    <tr>
                        <td class=""title text-center text-bold"">项目交付物</td>
                        <td colspan=""9"">
                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 7899, "\"", 7956, 3);
            WriteAttributeValue("", 7908, "convertLinksToHtml('", 7908, 20, true);
#nullable restore
#line 179 "/Views/Shared/Schedule_Submit.cshtml"
WriteAttributeValue("", 7928, JsString(Model.Project.Deliverable), 7928, 26, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 7954, "')", 7954, 2, true);
            EndWriteAttribute();
WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 182 "/Views/Shared/Schedule_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
WriteLiteral("\n");
#nullable restore
#line 184 "/Views/Shared/Schedule_Submit.cshtml"
                 // The acceptance-criteria row uses the same conditional, JS-encoded x-html
                 // rendering as the deliverable row above.
                 if (Model.Project.Criteria.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
WriteLiteral(@"                    <tr>
                        <td class=""title text-center text-bold"">验收标准</td>
                        <td colspan=""9"">
                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8300, "\"", 8354, 3);
            WriteAttributeValue("", 8309, "convertLinksToHtml('", 8309, 20, true);
#nullable restore
#line 188 "/Views/Shared/Schedule_Submit.cshtml"
WriteAttributeValue("", 8329, JsString(Model.Project.Criteria), 8329, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8352, "')", 8352, 2, true);
            EndWriteAttribute();
WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 191 "/Views/Shared/Schedule_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
WriteLiteral("\n");
#nullable restore
#line 193 "/Views/Shared/Schedule_Submit.cshtml"
                 // The project-remark row is written last in the first table and only when the
                 // remark passes IsNotNullAndWhiteSpace.
                 if (Model.Project.Remark.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
WriteLiteral(@"                    <tr>
                        <td class=""title text-center text-bold"">备注</td>
                        <td colspan=""9"">
                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8694, "\"", 8746, 3);
            WriteAttributeValue("", 8703, "convertLinksToHtml('", 8703, 20, true);
#nullable restore
#line 197 "/Views/Shared/Schedule_Submit.cshtml"
WriteAttributeValue("", 8723, JsString(Model.Project.Remark), 8723, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8744, "')", 8744, 2, true);
            EndWriteAttribute();
WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 200 "/Views/Shared/Schedule_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
WriteLiteral(@"            </tbody>
        </table>

        <table class=""table table-bordered table-condensed table-fixed pz_table"">
            <tbody>
                <tr class=""ruler"">
                    <td class=""no-padder"" style=""width:150px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:150px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:150px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:150px;""></td>
                    <td class=""no-padder""></td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">过程调度责任人</td>
                    <td>");
#nullable restore
#line 220 "/Views/Shared/Schedule_Submit.cshtml"
                   // This second table shows the schedule itself. The responsible person and
                   // target end time come from Model.Schedule, while the initiator and start time
                   // come from Model.WorkflowInfo.
                   Write(Model.Schedule.ResponsiblePersonName);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度完成时间</td>\n                    <td>");
#nullable restore
#line 222 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.Schedule.TargetEndTime.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度发起人</td>\n                    <td>");
#nullable restore
#line 224 "/Views/Shared/Schedule_Submit.cshtml"
                   Write(Model.WorkflowInfo.CreatedByName);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度发起时间</td>\n                    <td>");
#nullable restore
#line 226 "/Views/Shared/Schedule_Submit.cshtml"
                   // CreatedOn is formatted directly with ToString. Unlike DownTime it is not read
                   // through ?., so no null guard applies here.
                   Write(Model.WorkflowInfo.CreatedOn.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                </tr>\n");
#nullable restore
#line 228 "/Views/Shared/Schedule_Submit.cshtml"
                 // The scheduling-requirement row is shown only when the schedule carries a
                 // remark, and that remark is written as HTML-encoded text rather than through
                 // x-html.
                 if (Model.Schedule.Remark.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
WriteLiteral(@"                    <tr>
                        <td class=""title text-center text-bold"">调度要求</td>
                        <td colspan=""7"">");
#nullable restore
#line 231 "/Views/Shared/Schedule_Submit.cshtml"
                                   Write(Model.Schedule.Remark);

#line default
#line hidden
#nullable disable
WriteLiteral("</td>\n                    </tr>\n");
#nullable restore
#line 233 "/Views/Shared/Schedule_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
// The required feedback textarea is bound to schedule_info.receipt_remark in the audit store.
// verifyReceiptRemarkNotEmptySync blocks submission while it is empty. Every change sets the
// isDirty store so that leaving the page triggers a warning.
WriteLiteral(@"                <tr>
                    <td class=""title text-center text-bold"">
                        <span class=""pz_required m-r-xs"">*</span>
                        反馈
                    </td>
                    <td colspan=""7"">
                        <textarea x-model=""$store.audit.data.schedule_info.receipt_remark""
                                  x-on:change=""$store.isDirty=true;"" class=""form-control"" cols=""30"" rows=""4""></textarea>
                    </td>
                </tr>
            </tbody>
        </table>

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">回执附件</span>
            </div>
            <div ");
WriteLiteral(@"class=""panel-body no-wrapper"" x-show=""isExpand"">
                <div id=""attachment""></div>
            </div>
        </div>

        <div");
            // This x-data object is assembled from four values. HasApprovedReceipt chooses the
            // initial state: true gives "{ isExpand: true }", so the approved-receipt panel opens
            // already expanded, and false gives "{ isExpand: false }".
            BeginWriteAttribute("x-data", " x-data=\"", 11564, "\"", 11629, 4);
            WriteAttributeValue("", 11573, "{", 11573, 1, true);
            WriteAttributeValue(" ", 11574, "isExpand:", 11575, 10, true);
#nullable restore
#line 248 "/Views/Shared/Schedule_Submit.cshtml"
WriteAttributeValue(" ", 11584, Model.HasApprovedReceipt ? "true":"false", 11585, 42, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue(" ", 11627, "}", 11628, 2, true);
            EndWriteAttribute();
            // On change, the approved-receipt input trims its value in the store, marks the page
            // dirty, and calls changeWorkflow. A non-blank link then switches the workflow
            // component to the audited-receipt flow.
            WriteLiteral(" class=\"panel panel-default\">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                </span>\n\n                <span class=\"panel-title\">已审回执 <span style=\"font-size:12px;\">(若有类似项目已回执，请粘贴已审链接至此，简化当前回执流程)</span></span>\n            </div>\n            <div class=\"panel-body\" x-show=\"isExpand\">\n                <input type=\"text\" class=\"form-control\" x-model=\"$store.audit.data.schedule_info.approved_receipt\"\n                       x-on:change=\"$store.audit.data.schedule_info.approved_receipt=$store.audit.data.schedule_info.approved_receipt.trim(); $store.isDirty=true; changeWorkflow();\">\n\n            </div>\n        </div>\n\n        ");
            // Starts the <vc:workflow-logs> tag. Its two attributes are filled from buffered
            // writes of Model.Id and Model.CurrentUserId before the component runs.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "c3514975950dcf4e9a531500d5a2945be497459b51836a21048f170e573577c733773", async() => {
                return;
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<global::AspNetCoreGeneratedDocument.Views_Shared_Schedule_Submit.__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 266 "/Views/Shared/Schedule_Submit.cshtml"
WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // The current user's id is buffered the same way as the audit id and passed as the
            // user-id attribute. This means both component arguments are always strings.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 267 "/Views/Shared/Schedule_Submit.cshtml"
WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.userId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("user-id", __WorkflowLogsViewComponentTagHelper.userId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
// The empty #workflow div is the mount point where the footer script creates the Workflow
// component. The submit-remark textarea binds to $store.audit.remark, which is separate from the
// schedule feedback. The literal is split across two writes, but the output is continuous.
WriteLiteral("\n\n        <div x-data=\"{ isExpand: true }\" class=\"panel panel-default\">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                </span>\n                <span class=\"panel-title\">流程设置</span>\n            </div>\n            <div class=\"panel-body\" x-show=\"isExpand\">\n                <!-- 流程设置 -->\n                <div id=\"workflow\"></div>\n            </div>\n        </div>\n\n        <div x-data=\"{ isExpand: true }\" class=\"panel panel-default\">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                <");
WriteLiteral(@"/span>
                <span class=""panel-title"">提交意见</span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <textarea class=""form-control"" x-model=""$store.audit.remark""
                          x-on:change=""$store.isDirty=true;""></textarea>
            </div>
        </div>

        <div class=""text-right"" style=""margin-top:-10px;"">
            <button type=""button"" class=""btn btn-outline-default m-r-md"" x-bind:disabled=""isBusy"" x-on:click=""saveAudit()"">
                暂存
            </button>
            <button type=""button"" class=""btn btn-primary"" x-bind:disabled=""isBusy"" x-on:click=""submitAudit()"">
                提交
            </button>
        </div>
    </div>
</div>

");
            // The "footer" section is registered here and written wherever the layout renders it.
            // Its scripts therefore run after the body markup above exists, which the component
            // selectors #attachment and #workflow rely on.
            DefineSection("footer", async() => {
                WriteLiteral(@"
<script type=""text/javascript"">
    window.isKeepInCurrentPage = true;
</script>

");
                // Renders the _ReceiveTasks partial at the start of the footer, before the page
                // script, using the same begin, run, write and end steps as the _SubTabs partial.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "c3514975950dcf4e9a531500d5a2945be497459b51836a21048f170e573577c738020", async() => {
                    return;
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
                // The page script starts by placing the audit id in a single-quoted JavaScript
                // string. Every service call below uses this auditId.
                WriteLiteral("\n\n<script type=\"text/javascript\">\n    var auditId = \'");
#nullable restore
#line 346 "/Views/Shared/Schedule_Submit.cshtml"
                Write(Model.Id);

#line default
#line hidden
#nullable disable
                WriteLiteral("\';\n    var schedule_info = ");
#nullable restore
#line 347 "/Views/Shared/Schedule_Submit.cshtml"
                                  // Html.Raw writes the schedule JSON without HTML encoding, so it
                                  // parses as a JavaScript object literal. It only seeds the store
                                  // until getAudit replaces the store with the server's audit
                                  // record.
                                  Write(Html.Raw(Model.Schedule.ToJson()));

#line default
#line hidden
#nullable disable
                // Creates the audit store with schedule_info under data, where the x-model
                // bindings expect it, plus a separate isDirty flag. The attachment component is
                // mounted on #attachment.
                WriteLiteral(@";
    var EReceiptCompleteType = shared.enums.EReceiptCompleteType;   // 回执完成情况
    var Spruce = shared.utils.Spruce;
    Spruce.store('audit', {
        data: {
            schedule_info: schedule_info,
        }
    });
    Spruce.store('isDirty', false);

    // 附件
    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            enforceDisabled: '");
#nullable restore
#line 359 "/Views/Shared/Schedule_Submit.cshtml"
                        // The bool is written as "True" or "False", and the script compares it
                        // with 'True'. If IsDeleted is true, for example, the script reads 'True'
                        // == 'True' and enforceDisabled becomes true, which locks the attachments.
                        Write(Model.WorkflowInfo.IsDeleted);

#line default
#line hidden
#nullable disable
                // The workflow component starts as a new process-schedule flow. zipAuditSync
                // copies the store and replaces its flow and attachments with the components'
                // current data. Existing flow fields are kept unless a component value overrides
                // them. The original store object is not modified.
                WriteLiteral(@"' == 'True'
        }
    });

    var workflowComponent = shared.componentFactory.create({
        selector: '#workflow',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.ProcessSchedule,
            auditId: auditId,
            isNew: true
        }
    });

    function zipAuditSync(audit) {
        var flow = Object.assign({}, audit.flow || {}, {
            code: workflowComponent.getDataSync().code,
            steps: workflowComponent.getDataSync().steps,
            tips: workflowComponent.getDataSync().tips,
            default_score: workflowComponent.getDataSync().defaultScore,
            score_options: workflowComponent.getDataSync().scoreOptions
        });
        var attachments = attachmentComponent.getDataSync();
        return Object.assign({}, audit, {
            flow: flow,
            attachments: attachments
        });
    }

    // #region
    // audit数据合法性验证
    function verifyAuditSync(audit) {
        return verifyReceiptRemarkNotEmptySync(audit)
            && workf");
                // Literal chunks are written back to back, so a split in the middle of a word
                // (such as "workf" followed by "lowComponent") still produces one continuous
                // script. Submission requires non-empty feedback and a valid workflow. A temporary
                // save checks only the workflow's save rules.
                WriteLiteral(@"lowComponent.verifySync();
    }
    // 暂存audit数据合法性验证
    function verifySaveAuditSync(audit) {
        return workflowComponent.verifySaveSync();
    }
    // 校验反馈不为空
    function verifyReceiptRemarkNotEmptySync(audit){
        var valid = !!audit.data.schedule_info.receipt_remark;
        if (!valid) {
            shared.services.toasterService.show({ type: 'danger', title: '反馈不能为空' });
        }
        return valid;
    }
    // #endregion

    function init() {
        return {
            isBusy: false,
            getAudit: function () {
                var _self = this;
                shared.services.auditService.getAudit(auditId).then(function (audit) {
                    // 处理receipt_data为null
                    Spruce.reset('audit', audit);
                });
            },
            saveAudit: function () {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                var audit = zipAuditSync(Spruce.store('audit'));
  ");
                // Saving and submitting both build the payload with zipAuditSync. Each returns
                // early while isBusy is set, and sets isBusy before calling the service. isBusy is
                // cleared on both the success and the failure callback, so a failed request does
                // not leave the buttons disabled. After a successful save, all dirty flags are
                // reset.
                WriteLiteral(@"              if (!verifySaveAuditSync(audit)) {
                    return;
                }
                _self.isBusy = true;
                shared.services.auditService.saveAudit(audit).then(function (result) {
                    resetIsDirtySync();
                    shared.services.toasterService.show({ type: 'success', title: '暂存成功' });
                    _self.isBusy = false;
                }, function () {
                    _self.isBusy = false;
                });
            },
            submitAudit: function () {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                var audit = zipAuditSync(Spruce.store('audit'));
                if (!verifyAuditSync(audit)) {
                    return;
                }
                _self.isBusy = true;
                shared.services.auditService.submitAudit(audit).then(function (result) {
                    resetIsDirtySync();
                    alpineBackReturnUrlOr('/w");
                // A successful submit resets the dirty flags before navigating, so the
                // beforeunload warning does not fire. toTurn keeps isBusy set while the transfer
                // dialog is open. Confirming moves to the receipt to-do route, and cancelling only
                // clears isBusy.
                WriteLiteral(@"orks/receipt-unsent');
                    _self.isBusy = false;
                }, function () {
                    _self.isBusy = false;
                });
            },
            toTurn: function () {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                _self.isBusy = true;
                shared.services.turnService.show({
                    auditId: auditId,
                    callback: function() {
                        _self.isBusy = false;
                        window.location.href = shared.consts.ROUTE_URLS.RECEIPT_TODO;
                    },
                    cancelCallback: function() {
                        _self.isBusy = false;
                    }
                });
            },
            convertLinksToHtml: function (text) {
                return shared.services.commonService.convertLinksToHtml(text);
            }
        }
    }

    // 切换工作流
    function changeWorkflow() {
        var audit ");
                // changeWorkflow picks the audited-receipt workflow when the trimmed
                // approved-receipt link is non-empty and the process-schedule workflow otherwise.
                // The page counts as dirty if the store flag or either component reports changes.
                // The beforeunload handler sets returnValue only in that case, which makes the
                // browser ask before leaving.
                WriteLiteral(@"= Spruce.store('audit');
        var workflowType = audit.data.schedule_info.approved_receipt.trim()
            ? shared.enums.EWorkflowType.AuditedReceipt   // 已审回执审批流程
            : shared.enums.EWorkflowType.ProcessSchedule;   // 过程调度审批流程
        workflowComponent.changeWorkflow(workflowType);
    }

        function getIsDirtySync() {
            return Spruce.store('isDirty')
                || attachmentComponent.getIsDirtySync()
                || workflowComponent.getIsDirtySync();
        }

        function resetIsDirtySync() {
            Spruce.reset('isDirty', false);
            attachmentComponent.resetIsDirtySync();
            workflowComponent.resetIsDirtySync();
        }

        window.addEventListener(""beforeunload"", function(event) {
            if (getIsDirtySync()) {
                event.returnValue = ""直接离开会丢失未暂存的数据，您确认要离开吗？"";
            }
        }); 
</script>
");
            }
            );
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
