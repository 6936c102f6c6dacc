/*
 * Renders the read-only details page for a project issue approval workflow. It sets three ViewBag
 * menu values, then writes a sticky header with print and back buttons and the workflow title.
 * Next comes a table with one row per project and a per-project attachment count, then collapsible
 * panels for attachments, workflow logs, workflow settings and copy recipients. A footer section
 * script creates client-side components keyed by the audit id. Each tag helper is opened with the
 * scope manager's Begin, run, written and closed with End, all through the one shared
 * execution-context field. The nested tag helper class forwards the audit-id and user-id values to
 * the "WorkflowLogs" view component.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 1 "/Views/_ViewImports.cshtml"
using DrabeVex;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/Views/_ViewImports.cshtml"
using DrabeVex.Models;

#line default
#line hidden
#nullable disable
    // The two checksum attributes pair this class with the details view and the imports file by
    // their SHA-256 hashes, and the identifier attribute keys the compiled item by the view path.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"dd11543410a36d353c29fbda19351be4d3c3a58f124fe498cf2f55d71c904911", @"/Views/WorkPages/IssueApprove_Details.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/WorkPages/IssueApprove_Details.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Views_WorkPages_IssueApprove_Details : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<WorkflowApproveIssueViewModel>
    #nullable disable
    {
        /// <summary>
        /// Shared static attribute objects, one per partial. Each one both supplies the partial's
        /// Name and is added to that tag helper's attribute list, so the name value lives in one
        /// place.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ProjectAttachments", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0169
        /// <summary>
        /// Receives the text captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute. That text is then copied into the view component tag
        /// helper's string properties.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        /// <summary>
        /// Holds the context of the tag helper currently being rendered. Begin replaces it and End
        /// restores the previous one, so every use must be bracketed by a Begin/End pair.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// One runner is reused for every tag helper on the page; each RunAsync call works on the
        /// context passed in.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Backing field for the lazily created scope manager; null until the property below is
        /// first read.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // The manager is built on first use, because its callbacks are the page's own
                // writing-scope methods.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Reused for all three partials; each Begin is followed by CreateTagHelper, so every
        /// partial gets a fresh instance assigned to this field.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        /// <summary>
        /// Set from CreateTagHelper just before the workflow logs element is rendered; it carries
        /// the audit and user ids for that element.
        /// </summary>
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        #line hidden
        #pragma warning disable 0649
        /// <summary>
        /// Injected services, each assigned during page activation through the private setter; Html
        /// is typed to the page's view model.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<global::DrabeVex.Models.WorkflowApproveIssueViewModel> Html { get; private set; }
        #pragma warning restore 0649
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole page in document order. Static HTML goes out through WriteLiteral and
        /// model values through Write or WriteAttributeValue with encoding, and the footer script
        /// is registered as a section instead of being written inline.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 3 "/Views/WorkPages/IssueApprove_Details.cshtml"
 
    // Menu selection values placed in ViewBag at the start of rendering; nothing in this page
    // reads them back.
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "workflow";
    ViewBag.SubTab = "approved";

#line default
#line hidden
#nullable disable
            WriteLiteral("\n<div id=\"sticky-top\">\n    ");
            // Opens a self-closing partial element. The child-content delegate is empty because
            // the element has no body, and the long string is a unique id for this tag helper
            // occurrence.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "dd11543410a36d353c29fbda19351be4d3c3a58f124fe498cf2f55d71c9049115185", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 7 "/Views/WorkPages/IssueApprove_Details.cshtml"
// The partial name comes from the shared attribute object, here the "_SubTabs" value.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;

#line default
#line hidden
#nullable disable
            // Also records the name as an attribute on the tag helper context, matching how it
            // appears in markup.
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // Runs the partial helper. If it leaves the content unmodified, SetOutputContentAsync
            // falls back to the (empty) child content.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // The rendered partial is written before End pops the context, because End replaces
            // the field's value.
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral(@"
    <div class=""page_title_m"">
        <div class=""pull-right hidden-print"">
            <button class=""btn btn-outline-default m-r"" onclick=""alpinePrint()"">
                打印
            </button>
            <button class=""btn btn-outline-default""
                onclick=""alpineBackReturnUrlOr('/works/workflow-approved');"">
                <i class=""lean-icon left-s-line m-r-xs""></i>返回
            </button>
        </div>
        <div class=""title with-mark"">
            <span class=""bill-title"">项目下发审批</span>");
#nullable restore
#line 17 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                // The workflow title follows the fixed heading text and is
                                // HTML-encoded by Write.
                                Write(Model.WorkflowInfo.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
        </div>
    </div>
</div>

<div x-data=""init()"" x-init=""getAudit()"" class=""padder m-b-xl"">
    <div x-data=""{ isExpand: true ,isShowProjectAttachments:false,list:[],puid:'',showProjectAttachments: function(puid){this.puid=puid;this.list = _.filter($store.audit.attachments.items,{'puid':puid});this.isShowProjectAttachments=true;}}""
        class=""panel panel-default"">
        ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "dd11543410a36d353c29fbda19351be4d3c3a58f124fe498cf2f55d71c9049117497", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 22 "/Views/WorkPages/IssueApprove_Details.cshtml"
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral(@"
        <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
            <span class=""m-r-sm"">
                <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
            </span>
            <span class=""panel-title"">下发项目</span>
        </div>
        <div class=""panel-body no-padder"">
            <table class=""table table-bordered table-condensed table-hover table-fixed"" x-show=""isExpand"">
                <thead>
                    <tr>
                        <th class=""text-middle""");
            // Starts a width attribute whose single value is supplied by the next call; the
            // numbers are source positions used for attribute tracking.
            BeginWriteAttribute("width", " width=\"", 1783, "\"", 1826, 1);
#nullable restore
#line 31 "/Views/WorkPages/IssueApprove_Details.cshtml"
// Column width comes from GetSnColWidth called with 62. The false flag marks the value as
// non-literal, so it is encoded on output.
WriteAttributeValue("", 1791, Model.WorkflowInfo.GetSnColWidth(62), 1791, 35, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">序号</th>\n                        <th class=\"text-middle\">项目名称</th>\n                        <th class=\"text-center text-middle\" width=\"100\">项目级别</th>\n                        <th class=\"text-middle\" width=\"120\">项目类型</th>\n");
            WriteLiteral("                        <th class=\"text-middle\" width=\"140\">责任单位</th>\n                        <th class=\"text-middle\" width=\"100\">责任人</th>\n                        <th class=\"text-middle\" width=\"100\">指令人</th>\n                        <th class=\"text-center text-middle\" width=\"120\">完成时间</th>\n                        <th class=\"text-center text-middle\" width=\"100\">项目附件</th>\n");
            WriteLiteral(@"                    </tr>
                </thead>
                <tbody class=""home_list"">
");
#nullable restore
#line 39 "/Views/WorkPages/IssueApprove_Details.cshtml"
                      
                        // The dictionary is created once, outside the loop, and the same instance
                        // is passed to every GetSnAt call together with the full project list.
                        // Anything GetSnAt stores in it therefore carries over from row to row;
                        // creating it inside the loop would start each row empty.
                        var table = new Dictionary<string, string>();
                        var projects = Model.WorkflowInfo.Data.Projects;
                    

#line default
#line hidden
#nullable disable
#nullable restore
#line 43 "/Views/WorkPages/IssueApprove_Details.cshtml"
                     // One table row per project. An empty project list leaves only the header row
                     // in the table.
                     foreach (var project in projects)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                        <tr st-select-row=""row"">
                            <td class=""text-middle"">");
#nullable restore
#line 45 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                               // Serial number for this row, computed from the
                                               // project's place in the whole list plus the shared
                                               // dictionary.
                                               Write(project.GetSnAt(projects, table));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</td>
                            <td class=""text-middle td-fixed"">
                                <div class=""title-flex"">
                                    <span class=""title"">
");
#nullable restore
#line 48 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                         // Deleted projects show their title as plain text with a
                                         // deleted style and get no link.
                                         if (project.IsDeleted)
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <span class=\"text-deleted\">\n                                                ");
#nullable restore
#line 51 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                           Write(project.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                                            </span>\n");
#nullable restore
#line 53 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                        }
                                        else
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <a");
            BeginWriteAttribute("href", " href=\"", 3729, "\"", 3766, 1);
#nullable restore
#line 56 "/Views/WorkPages/IssueApprove_Details.cshtml"
// Builds the link from a fixed path plus the project's Puid; for example, Puid "p7" gives
// "/projects/p7". The link opens in a new tab.
WriteAttributeValue("", 3736, "/projects/" + project.Puid, 3736, 30, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" target=\"_blank\" class=\"btn-link no-padder\"");
            BeginWriteAttribute("title", "\n                                            title=\"", 3810, "\"", 3876, 1);
#nullable restore
#line 57 "/Views/WorkPages/IssueApprove_Details.cshtml"
// The title attribute repeats the project title so the full text is available on hover.
WriteAttributeValue("", 3862, project.Title, 3862, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line 57 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                                                                                                                  Write(project.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("</a>\n");
#nullable restore
#line 58 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                    </span>
                                    <span class=""secret-mark"">
");
#nullable restore
#line 61 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                         // The lock icon is written only for secret projects;
                                         // otherwise the span stays empty.
                                         if (project.IsSecret)
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <i class=\"lean-icon lock-fill\" title=\"保密\"></i>\n");
#nullable restore
#line 64 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                    </span>
                                </div>
                            </td>
                            <td class=""text-center text-middle td-fixed""");
            BeginWriteAttribute("title", " title=\"", 4473, "\"", 4499, 1);
#nullable restore
#line 68 "/Views/WorkPages/IssueApprove_Details.cshtml"
// The level name appears both as a hover title and as the cell text.
WriteAttributeValue("", 4481, project.LevelName, 4481, 18, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n                                ");
#nullable restore
#line 69 "/Views/WorkPages/IssueApprove_Details.cshtml"
                           Write(project.LevelName);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                            </td>
                            <td class=""text-middle"">");
#nullable restore
#line 71 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                               Write(project.TypeName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n");
            WriteLiteral("                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 4808, "\"", 4851, 1);
#nullable restore
#line 73 "/Views/WorkPages/IssueApprove_Details.cshtml"
// The hover title shows the full unit name while the cell shows the shorter AccountabilityUnit
// value.
WriteAttributeValue("", 4816, project.AccountabilityUnitFullName, 4816, 35, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n                                ");
#nullable restore
#line 74 "/Views/WorkPages/IssueApprove_Details.cshtml"
                           Write(project.AccountabilityUnit);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                            </td>\n                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 5008, "\"", 5037, 1);
#nullable restore
#line 76 "/Views/WorkPages/IssueApprove_Details.cshtml"
WriteAttributeValue("", 5016, project.PersonLiable, 5016, 21, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n                                ");
#nullable restore
#line 77 "/Views/WorkPages/IssueApprove_Details.cshtml"
                           Write(project.PersonLiable);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                            </td>\n                            <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 5188, "\"", 5213, 1);
#nullable restore
#line 79 "/Views/WorkPages/IssueApprove_Details.cshtml"
WriteAttributeValue("", 5196, project.Assigner, 5196, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line 79 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                                                                        Write(project.Assigner);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                            <td class=\"text-center text-middle\">");
#nullable restore
#line 80 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                                           // The end date is formatted as yyyy-MM-dd through
                                                           // the ToDateString extension.
                                                           Write(project.EndOn.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</td>
                            <td class=""text-middle text-center"">
");
#nullable restore
#line 82 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                 
                                    // Counts the workflow attachments whose Puid equals this
                                    // project's Puid, scanning every attachment for every row. A
                                    // count of zero leaves the cell empty, with no link.
                                    var total = Model.WorkflowInfo.Attachments.Items.Where(w => w.Puid == project.Puid).Count();
                                    if (total > 0)
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <a href=\"#\" class=\"btn btn-link no-padder\"");
            // The click handler is assembled from three values: a literal prefix, the encoded Puid
            // and a literal suffix. For Puid "p7" the result is showProjectAttachments('p7'). That
            // function sits in the panel's x-data; it filters the audit store's attachment items
            // by puid and opens the list.
            BeginWriteAttribute("x-on:click", "\n                                x-on:click=\"", 5810, "\"", 5894, 3);
            WriteAttributeValue("", 5855, "showProjectAttachments(\'", 5855, 24, true);
#nullable restore
#line 85 "/Views/WorkPages/IssueApprove_Details.cshtml"
WriteAttributeValue("", 5879, project.Puid, 5879, 13, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 5892, "\')", 5892, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\n                                        <i class=\"fa fa-paperclip\" aria-hidden=\"true\"></i> ");
#nullable restore
#line 86 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                                                                               // The link text is the attachment count, for example
                                                                                               // 3 when three attachments match.
                                                                                               Write(total);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                                    </a>\n");
#nullable restore
#line 88 "/Views/WorkPages/IssueApprove_Details.cshtml"
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </td>\n");
            WriteLiteral("                        </tr>\n");
#nullable restore
#line 92 "/Views/WorkPages/IssueApprove_Details.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                </tbody>\n            </table>\n        </div>\n    </div>\n\n    <div");
            // Builds the x-data object from four pieces, each with its own prefix. "{" has none,
            // and "isExpand:", the flag and "}" each get a leading space. When HasFlowAttachments
            // is true the result is "{ isExpand: true }", so the panel starts expanded only when
            // flow attachments exist.
            BeginWriteAttribute("x-data", " x-data=\"", 6429, "\"", 6498, 4);
            WriteAttributeValue("", 6438, "{", 6438, 1, true);
            WriteAttributeValue(" ", 6439, "isExpand:", 6440, 10, true);
#nullable restore
#line 96 "/Views/WorkPages/IssueApprove_Details.cshtml"
WriteAttributeValue(" ", 6449, Model.HasFlowAttachments ? "true" : "false", 6450, 46, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue(" ", 6496, "}", 6497, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("class", "\n        class=\"", 6499, "\"", 6611, 3);
            WriteAttributeValue("", 6515, "panel", 6515, 5, true);
            WriteAttributeValue(" ", 6520, "panel-default", 6521, 14, true);
#nullable restore
#line 97 "/Views/WorkPages/IssueApprove_Details.cshtml"
// Because || binds tighter than ?:, the panel shows when either HasFlowAttachments or
// IsSystemAdmin is true. Otherwise it gets the "hidden" class; the empty string adds nothing.
WriteAttributeValue(" ", 6534, Model.HasFlowAttachments || Model.IsSystemAdmin ? string.Empty : "hidden", 6535, 76, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@">
        <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
            <span class=""m-r-sm"">
                <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
            </span>
            <span class=""panel-title"">附件</span>
        </div>
        <div class=""panel-body no-wrapper"" x-show=""isExpand"">
            <div id=""attachment""></div>
        </div>
    </div>

    ");
            // Opens the workflow logs view component element. It uses start and end tags but has
            // an empty body.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "dd11543410a36d353c29fbda19351be4d3c3a58f124fe498cf2f55d71c90491122841", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            // Model.Id is captured into the buffer, stored as the helper's auditId and also listed
            // as the "audit-id" attribute. That attribute entry is what makes
            // ProcessInvokeAsyncArgs pass it on.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 108 "/Views/WorkPages/IssueApprove_Details.cshtml"
WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 108 "/Views/WorkPages/IssueApprove_Details.cshtml"
// The current user id goes through the same capture sequence into userId and the "user-id"
// attribute.
WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.userId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("user-id", __WorkflowLogsViewComponentTagHelper.userId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Runs the component helper, whose ProcessAsync sets the content, so the fallback
            // below normally does not apply.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral(@"

    <div x-data=""{ isExpand: true }"" class=""panel panel-default no-print-page-break"">
        <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
            <span class=""m-r-sm"">
                <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
            </span>
            <span class=""panel-title"">流程设置</span>
        </div>
        <div class=""panel-body"" x-show=""isExpand"">
            <div id=""workflowComponent""></div>
        </div>
    </div>

    <div x-data=""{ isExpand: true }""");
            BeginWriteAttribute("class", " class=\"", 7827, "\"", 7898, 3);
            WriteAttributeValue("", 7835, "panel", 7835, 5, true);
            WriteAttributeValue(" ", 7840, "panel-default", 7841, 14, true);
#nullable restore
#line 132 "/Views/WorkPages/IssueApprove_Details.cshtml"
// The copy panel is hidden unless HasCopyInfos is true.
WriteAttributeValue(" ", 7854, Model.HasCopyInfos? string.Empty : "hidden", 7855, 43, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@">
        <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
            <span class=""m-r-sm"">
                <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
            </span>
            <span class=""panel-title"">抄送</span>
        </div>
        <div class=""panel-body"" x-show=""isExpand"">
            <div id=""copyInfo""></div>
        </div>
    </div>

</div>

");
            // Registers the footer content under the section name "footer"; it appears only where
            // the layout renders that section.
            DefineSection("footer", async() => {
                WriteLiteral("\n");
                // Writes the "_ReceiveTasks" partial at the top of the footer section, using the
                // same Begin/run/write/End sequence as the body partials.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "dd11543410a36d353c29fbda19351be4d3c3a58f124fe498cf2f55d71c90491126902", async() => {
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 156 "/Views/WorkPages/IssueApprove_Details.cshtml"
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_2.Value;

#line default
#line hidden
#nullable disable
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_2);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                WriteLiteral(@"

<script type=""text/javascript"">
    var auditId = '");
#nullable restore
#line 159 "/Views/WorkPages/IssueApprove_Details.cshtml"
              // The audit id is written into a quoted script string and HTML-encoded by Write.
              // Every component below and the audit fetch use this variable.
              Write(Model.Id);

#line default
#line hidden
#nullable disable
                // The 'audit' store starts as an empty object and is replaced when getAudit
                // resolves. Until then the project attachment filter reads from the empty store.
                WriteLiteral(@"';
    var Spruce = shared.utils.Spruce;
    Spruce.store('audit', {});

");
                // The attachment component is mounted into the #attachment panel with editing
                // turned off.
                WriteLiteral(@"    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false,
            enforceDisabled: '");
#nullable restore
#line 173 "/Views/WorkPages/IssueApprove_Details.cshtml"
                        // The bool prints as "True" or "False". Comparing it with 'True' makes
                        // enforceDisabled a script boolean that is true only for a deleted
                        // workflow.
                        Write(Model.WorkflowInfo.IsDeleted);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"' == 'True'
        }
    });

");
                // The workflow settings component is shown read-only and typed as an issue
                // workflow.
                WriteLiteral(@"    var workflowComponent = shared.componentFactory.create({
        selector: '#workflowComponent',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.Issue,
            auditId: auditId,
            editEnable: false
        }
    });

");
                // The copy info component fills the #copyInfo panel, which the page hides when
                // there are no copy infos.
                WriteLiteral(@"    var copyInfoComponent = shared.componentFactory.create({
        selector: '#copyInfo',
        component: 'CopyInfo',
        data: {
            auditId: auditId,
            editEnable: false
        }
    });

");
                // init supplies the outer div's x-data, and that div's x-init calls getAudit once
                // to fetch the audit and reset the shared store with it.
                WriteLiteral(@"        function init() {
            return {
                getAudit: function () {
                    shared.services.auditService.getAudit(auditId).then(function (audit) {
                        Spruce.reset('audit', audit);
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
        /// <summary>
        /// Tag helper bound to the vc:workflow-logs element; it renders the "WorkflowLogs" view
        /// component in place of the element.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            /// <summary>
            /// Receives the view component helper through its constructor and keeps it for
            /// ProcessAsync.
            /// </summary>
            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper) : base()
            {
                __helper = helper;
            }
            /// <summary>
            /// Filled with the current view context by the framework because of
            /// ViewContextAttribute; HtmlAttributeNotBound keeps markup from setting it.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext
            {
                get;
                set;
            }
            /// <summary>
            /// Set by the page from the audit-id and user-id attributes before the helper runs.
            /// </summary>
            public string auditId{ get; set; }
            public string userId{ get; set; }
            /// <summary>
            /// The helper is given the current view context when it supports that, then the
            /// component is invoked with the collected arguments. Setting TagName to null drops the
            /// wrapping element, so only the component's HTML is written.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }
            /// <summary>
            /// Adds an argument only for an attribute that is actually present on the element. With
            /// both attributes the dictionary holds auditId and userId; a missing attribute leaves
            /// its key out instead of passing null.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> __args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("audit-id"))
                {
                __args["auditId"] = auditId;
                }
                if (__context.AllAttributes.ContainsName("user-id"))
                {
                __args["userId"] = userId;
                }
                return __args;
            }
        }
    }
}
#pragma warning restore 1591
