/*
 * Renders the approval page for a process-schedule receipt as HTML plus an Alpine-driven footer
 * script. ExecuteAsync first sets the ViewBag menu values, then writes read-only project, schedule
 * and feedback tables from a WorkflowApproveScheduleViewModel, with server-side conditions
 * deciding which rows and panels exist. It then registers a footer section that defines a Spruce
 * store named audit and an init() root component; these load the audit by id and drive the pass,
 * reject, end-early and transfer actions. Two nested tag helper classes turn the
 * vc:project-full-tree and vc:workflow-logs tags into view component calls, passing only the
 * attributes written on each tag. All tag helper work shares one scope manager, one runner and one
 * execution-context field, so each Begin must be closed by its End before the next tag starts.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    #line 1 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\_ViewImports.cshtml"
using DrabeVex;

    #line default
    #line hidden
    #line 2 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\_ViewImports.cshtml"
using DrabeVex.Models;

    #line default
    #line hidden
    #line 3 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\_ViewImports.cshtml"

    #line default
    #line hidden
    #line 4 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\_ViewImports.cshtml"
using DrabeVex.Infrastructure;

    #line default
    #line hidden
#nullable restore
    // These attributes tie the class to its view path, so the runtime can find the page by that
    // identifier and compare the recorded SHA-256 checksums with the current view sources. The
    // hash strings play no part in the rendered output.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"d050772f46585885a2df8020e622810c5ecb3ff7f43d18214cd87a0fccb7b4ec", @"/Views/WorkPages/ScheduleApprove_Submit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/WorkPages/ScheduleApprove_Submit.cshtml")]
    #nullable disable
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_WorkPages_ScheduleApprove_Submit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeVex.Models.WorkflowApproveScheduleViewModel>
    #nullable restore
    {
        #line hidden
        #pragma warning disable 0169
        /// <summary>
        /// These fields hold the view component helpers created while the page renders.
        /// </summary>
        private Views_WorkPages_ScheduleApprove_Submit.__Generated__ProjectFullTreeViewComponentTagHelper __ProjectFullTreeViewComponentTagHelper;
        /// <summary>
        /// The project tree field is assigned only when the tree branch runs, so it can stay null
        /// for a whole render. This logs field is assigned on every render, because the
        /// vc:workflow-logs tag sits outside every condition in the body.
        /// </summary>
        private Views_WorkPages_ScheduleApprove_Submit.__Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        #pragma warning restore 0169
        /// <summary>
        /// Static and readonly because the partial name never varies between requests. The same
        /// attribute object is read for PartialTagHelper.Name and also added to the execution
        /// context, so the helper's input and the recorded tag attribute always agree.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Used only inside the footer section. It names the partial that is written ahead of the
        /// page script, so anything that partial defines comes earlier in the footer than the audit
        /// store and init().
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Holds the context of whichever tag helper is being processed right now. Begin replaces
        /// it and End gives back the enclosing one, so every call between those two refers to the
        /// same tag. Code that reads it after End would see the wrong tag or null.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
#nullable disable
        /// <summary>
        /// Receives the text captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute. It is overwritten for each string attribute, so each use
        /// copies it into the helper property at once, before the next buffered attribute can
        /// replace it.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// The scope manager is created on first use and then reused for every tag helper on the
        /// page, so Begin and End calls must stay paired.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    // The manager is given the page's own StartTagHelperWritingScope and
                    // EndTagHelperWritingScope methods. Child content written inside a tag's scope
                    // is therefore buffered for that tag instead of going straight to the
                    // response.
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the body strictly in document order: markup literals unencoded, model values
        /// through Write, and tag helper output as HTML content. The footer section is only
        /// registered here. Its delegate runs later, when the layout renders that section, so the
        /// body's code has already run by then.
        /// </summary>
        public override async Task ExecuteAsync()
        {
#nullable restore
#line 2 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
  
    // These ViewBag values are set before any output, because the layout renders after the body
    // and reads them then.
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "workflow";
    ViewBag.SubTab = "unapproved";

#line default
#line hidden
#nullable disable
            // The root element binds to init() from the footer script, and x-init loads the audit
            // as soon as Alpine starts the component.
            WriteLiteral("\n\n<div x-data=\"init()\" x-init=\"getAudit()\">\n    <div id=\"sticky-top\">\n        ");
            // The _SubTabs partial renders inside the sticky header. Its tag is self-closing, so
            // the child content delegate is empty, and the content check that follows has nothing
            // of the tag's own to add.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "d050772f46585885a2df8020e622810c5ecb3ff7f43d18214cd87a0fccb7b4ec5140", async() => {
            }
            );
            // A new PartialTagHelper is created for this tag and stored in the shared field. The
            // footer section overwrites the same field with its own instance, which works only
            // because the two tags are processed one after the other and never overlap.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // Name is the only property set. The partial is resolved by that name alone, and with
            // no model or for attribute given, PartialTagHelper passes on the page's current
            // model.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // RunAsync calls ProcessAsync on every helper added to the context. PartialTagHelper
            // writes the partial view into the output content, which marks the content as
            // modified.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // When a tag helper leaves its content unmodified, the tag's own child content is
            // rendered in its place.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Write emits the TagHelperOutput as HTML content, so the partial's markup reaches the
            // response without being encoded a second time.
            Write(__tagHelperExecutionContext.Output);
            // End pops this tag's scope and returns the enclosing context, which is null at the
            // top level of the page. Every Begin in ExecuteAsync has exactly one End before the
            // next tag begins.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // Print and return call global functions that are not part of init(). The transfer
            // button reaches toTurn through the init() component on the root element, so it has to
            // stay inside that element. The hidden-print class keeps all three buttons out of
            // printed output.
            WriteLiteral(@"
        <div class=""page_title_m"">
            <div class=""pull-right hidden-print"">
                <button class=""btn btn-outline-default m-r"" onclick=""alpinePrint()"">
                    打印
                </button>
                <button class=""btn btn-outline-default m-r"" x-on:click=""toTurn();""
                    x-bind:disabled=""!($store.audit.actions.is_can_transfer) || isBusy"">
                    转办
                </button>
                <button class=""btn btn-outline-default""
                    onclick=""alpineBackReturnUrlOr('/works/workflow-unapproved');"">
                    <i class=""lean-icon left-s-line m-r-xs""></i>返回
                </button>
            </div>
            <div class=""title with-mark"">
                <span class=""bill-title"">过程调度回执审批</span>");
#nullable restore
#line 33 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                           // Write HTML-encodes the workflow title. Markup in a
                                           // title shows as text after the fixed page heading
                                           // instead of being interpreted.
                                           Write(Model.WorkflowInfo.Title);

#line default
#line hidden
#nullable disable
            // The padder container opened here holds every table and panel down to the action
            // buttons. The sticky header written above stays outside it.
            WriteLiteral("\n            </div>\n        </div>\n    </div>\n\n    <div class=\"padder m-b-xl\">\n");
#nullable restore
#line 39 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
         // The project hierarchy panel appears only when ShouldShowProjectFullTree returns true
         // for the workflow's deleted state.
         if (Model.Project.ShouldShowProjectFullTree(Model.WorkflowInfo.IsDeleted))
        {

#line default
#line hidden
#nullable disable
            // The panel's own x-data gives it a local isExpand that starts true. Clicking the
            // heading flips it, and x-show hides only the body, so the tree is collapsed without
            // being removed from the page. The later panels use the same pattern.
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
            // This tag has a start and an end tag, so its child content delegate writes only
            // whitespace. The helper sets its own content, which replaces that whitespace in the
            // output.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-full-tree", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "d050772f46585885a2df8020e622810c5ecb3ff7f43d18214cd87a0fccb7b4ec8392", async() => {
                WriteLiteral("\n                    ");
            }
            );
            // CreateTagHelper builds the nested tree helper class. Its constructor needs an
            // IViewComponentHelper, which is supplied through dependency injection.
            __ProjectFullTreeViewComponentTagHelper = CreateTagHelper<__Generated__ProjectFullTreeViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ProjectFullTreeViewComponentTagHelper);
            // The tree view component receives the project, the workflow id as sign-puid, and
            // only-expand-selected set to true.
            __ProjectFullTreeViewComponentTagHelper.data = (Model.Project);
            // The attribute is recorded on the context as well as on the property.
            // ProcessInvokeAsyncArgs checks AllAttributes by name, so without this call the data
            // argument would be left out of the component call.
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ProjectFullTreeViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Output is redirected into a buffer from here on. The id written next becomes the
            // sign-puid string rather than page output.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 48 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                                      // WriteLiteral puts the workflow id into the buffer
                                                      // unencoded, so the component receives the raw id
                                                      // string.
                                                      WriteLiteral(Model.WorkflowInfo.Id);

#line default
#line hidden
#nullable disable
            // EndWriteTagHelperAttribute returns the buffered text and restores normal page
            // output. Any write made before this call would have landed in the attribute value.
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __ProjectFullTreeViewComponentTagHelper.signPuid = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("sign-puid", __ProjectFullTreeViewComponentTagHelper.signPuid, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // The literal true is assigned as a bool, because the property is typed bool rather
            // than string. It is passed to the component as that bool.
            __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected = (true);
            __tagHelperExecutionContext.AddTagHelperAttribute("only-expand-selected", __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Running the helper invokes the ProjectFullTree view component with the data,
            // signPuid and onlyExpandSelected arguments set above.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // The scope is closed before the panel's closing divs are written, so the tree's HTML
            // stays nested inside panel-body.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral(@"
                </div>
            </div>
");
#nullable restore
#line 52 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
        }

#line default
#line hidden
#nullable disable
            // The ruler row fixes the column widths for the table-fixed layout. It has ten
            // columns: a 140px first label, 90px labels after it, and value columns that share the
            // remaining width. The later rows depend on this count for their colspan values.
            WriteLiteral(@"
        <table class=""table table-bordered table-condensed table-fixed pz_table"">
            <tbody>
                <tr class=""ruler"">
                    <td class=""no-padder"" style=""width:140px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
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
            // The tooltip carries the full timestamp while the cell shows only the date. When
            // DownTime is null, the single attribute value is null and the title attribute is left
            // out rather than rendered empty.
            BeginWriteAttribute("title", " title=\"", 3056, "\"", 3120, 1);
#nullable restore
#line 74 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
WriteAttributeValue("", 3064, Model.Project.DownTime?.ToString("yyyy-MM-dd HH:mm:ss"), 3064, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n                            下发时间：");
#nullable restore
#line 75 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                // Only the date part is shown in the cell. With a null DownTime
                                // the conditional access yields null, Write outputs nothing, and
                                // only the label remains.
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
#line 79 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                           // The project title is encoded by Write and sits in its own span, ahead
                           // of the secret-mark span.
                           Write(Model.Project.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                            </span>
                            <span class=""secret-mark"">
");
#nullable restore
#line 82 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                 // The lock icon is written only for secret projects. The
                                 // surrounding secret-mark span is written in every case, so it
                                 // stays empty for other projects.
                                 if (Model.Project.IsSecret)
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <i class=\"lean-icon lock-fill\" title=\"保密\"></i>\n");
#nullable restore
#line 84 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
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
            // The x-html value is built from three parts: the literal call prefix, the serialized
            // target text and the closing parenthesis. The two literal parts are written as they
            // are, so the call syntax reaches the browser intact.
            BeginWriteAttribute("x-html", " x-html=\"", 3960, "\"", 4012, 3);
            WriteAttributeValue("", 3969, "convertLinksToHtml(", 3969, 20, true);
#nullable restore
#line 91 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
// Json.Serialize turns the text into a JavaScript string literal, so x-html gets a valid argument
// for convertLinksToHtml. The "?? \"\"" makes a null target arrive as an empty string rather than
// null. The serialized value is HTML-encoded inside the attribute, and the browser decodes it
// before Alpine evaluates the expression.
WriteAttributeValue("", 3989, Json.Serialize(Model.Project.Target ?? "").ToString(), 3989, 21, false);

#line default
#line hidden
#nullable disable
            // For a target of ab, the finished attribute reads convertLinksToHtml("ab") once the
            // browser has decoded it. Alpine finds convertLinksToHtml on the init() object of the
            // enclosing root element, so these pre elements have to stay inside that element.
            WriteAttributeValue("", 4010, ")", 4010, 2, true);
            EndWriteAttribute();
            // The text goes into a pre element, so line breaks in the HTML that convertLinksToHtml
            // returns are kept when it is displayed.
            WriteLiteral("></pre>\n                    </td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">责任人</td>\n                    <td>");
#nullable restore
#line 96 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   Write(Model.Project.PersonLiable);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">责任单位</td>\n                    <td");
            BeginWriteAttribute("title", " title=\"", 4309, "\"", 4358, 1);
#nullable restore
#line 98 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
// When AccountabilityUnitFullName is null, the single attribute value is null and the title
// attribute is dropped, the same way as the issue-time tooltip above.
WriteAttributeValue("", 4317, Model.Project.AccountabilityUnitFullName, 4317, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line 98 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                                                        // The cell text is the shorter AccountabilityUnit,
                                                                        // while the tooltip on the same cell carries the
                                                                        // full name.
                                                                        Write(Model.Project.AccountabilityUnit);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">指令人</td>\n                    <td>");
#nullable restore
#line 100 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // Assigner, Manager and CreatedName are written as encoded text with no
                   // fallback. A null value leaves its cell blank instead of showing --.
                   Write(Model.Project.Assigner);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">管理员</td>\n                    <td>");
#nullable restore
#line 102 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   Write(Model.Project.Manager);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">创建人</td>\n                    <td>");
#nullable restore
#line 104 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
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
#line 108 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                         // Unlike the workflow creation date further down, the completion time
                         // goes through ToDateString rather than an inline format string, so its
                         // display follows that helper.
                         Write(Model.Project.FinalEndOn.ToDateString());

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n                    </td>\n                    <td class=\"title text-center text-bold\">项目类型</td>\n                    <td>");
#nullable restore
#line 111 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // Type, level and category names are written as they are, encoded, with no
                   // placeholder when a value is missing.
                   Write(Model.Project.TypeName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">项目级别</td>\n                    <td>");
#nullable restore
#line 113 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   Write(Model.Project.LevelName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">业务分类</td>\n                    <td>");
#nullable restore
#line 115 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   Write(Model.Project.CategoryName);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</td>
                    <td class=""title text-center text-bold"">项目群</td>
                    <td>
");
#nullable restore
#line 118 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                         // The group list is rendered only when GroupCodes is non-null and
                         // non-empty; the names printed come from GroupNames.
                         if (Model.Project.GroupCodes != null && Model.Project.GroupCodes.Length != 0)
                        {
                            // Each group name becomes its own span with a small right margin, so
                            // the names sit side by side in one cell.
                            foreach (var name in Model.Project.GroupNames)
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <span class=\"m-r-xs\">");
#nullable restore
#line 121 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                               Write(name);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n");
#nullable restore
#line 122 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                            }
                        }

#line default
#line hidden
#nullable disable
            // This row adds up to the ten ruler columns: one label, seven spanned columns, then
            // the acceptor label and its single value cell, giving 1 + 7 + 1 + 1 = 10.
            WriteLiteral(@"                    </td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">第二责任人</td>
                    <td colspan=""7"">
                        ");
#nullable restore
#line 127 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // Null or whitespace values show "--" so the cell is never blank.
                   Write(Model.OtherPersonLiableNamesStr.IsNotNullAndWhiteSpace() ? Model.OtherPersonLiableNamesStr : "--");

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                    </td>\n                    <td class=\"title text-center text-bold\">验收人</td>\n                    <td>");
#nullable restore
#line 130 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // The acceptor cell uses the same blank-to -- rule as the second-responsible
                   // cell, applied to Model.Project.Accepter.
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
#line 134 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                         // A null ProjectReceiptWorkflowInfo is treated the same as a blank name
                         // through "?? false", so the cell falls back to "--" and the org path is
                         // never read.
                         if (Model.ProjectReceiptWorkflowInfo?.ResponsiblePersonName.IsNotNullAndWhiteSpace() ?? false)
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <span>");
#nullable restore
#line 136 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                             // The name and the organisation path go into two spans, with the path
                             // in parentheses. Only the name is checked, so a null path still
                             // writes the parentheses with nothing between them.
                             Write(Model.ProjectReceiptWorkflowInfo.ResponsiblePersonName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n                            <span>(");
#nullable restore
#line 137 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                             Write(Model.ProjectReceiptWorkflowInfo.ResponsiblePersonOrgFullPath);

#line default
#line hidden
#nullable disable
            WriteLiteral(")</span>    \n");
#nullable restore
#line 138 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable disable
            // The fallback keeps the span element, so the cell holds the same inline element
            // whether or not a receipt person exists.
            WriteLiteral("                            <span>--</span>\n");
#nullable restore
#line 141 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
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
#line 146 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // The leader row spans all nine value columns and uses the same -- fallback as
                   // the acceptor.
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
#line 150 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                         // The project source gets the same link-converting pre as the target, but
                         // only when IsNotNullAndWhiteSpace returns true for it.
                         if (Model.Project.FromSourceCode.IsNotNullAndWhiteSpace())
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <pre");
            // The same three-part attribute as the target row: literal prefix, serialized
            // FromSourceCode, literal closing parenthesis.
            BeginWriteAttribute("x-html", " x-html=\"", 7549, "\"", 7609, 3);
            WriteAttributeValue("", 7558, "convertLinksToHtml(", 7558, 20, true);
#nullable restore
#line 152 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
WriteAttributeValue("", 7578, Json.Serialize(Model.Project.FromSourceCode ?? "").ToString(), 7578, 29, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 7607, ")", 7607, 2, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n");
#nullable restore
#line 153 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable disable
            // The fallback is a plain pre holding -- as text, with no x-html binding and no script
            // call.
            WriteLiteral("                            <pre>--</pre>\n");
#nullable restore
#line 156 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                    </td>\n                </tr>\n");
#nullable restore
#line 158 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                 // Deliverable, criteria and remark rows are each omitted entirely when their text
                 // is null or whitespace, so the table never shows empty rows for them.
                 if (Model.Project.Deliverable.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                    <tr>
                        <td class=""title text-center text-bold"">项目交付物</td>
                        <td colspan=""9"">
                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8080, "\"", 8137, 3);
            WriteAttributeValue("", 8089, "convertLinksToHtml(", 8089, 20, true);
#nullable restore
#line 163 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
WriteAttributeValue("", 8109, Json.Serialize(Model.Project.Deliverable ?? "").ToString(), 8109, 26, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8135, ")", 8135, 2, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 166 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 168 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                 // The optional rows always come in the order deliverable, criteria, remark, and
                 // any of them can be missing. With only a remark present, for example, the table
                 // ends with the project source row and then the remark row.
                 if (Model.Project.Criteria.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                    <tr>
                        <td class=""title text-center text-bold"">验收标准</td>
                        <td colspan=""9"">
                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8480, "\"", 8534, 3);
            WriteAttributeValue("", 8489, "convertLinksToHtml(", 8489, 20, true);
#nullable restore
#line 173 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
WriteAttributeValue("", 8509, Json.Serialize(Model.Project.Criteria ?? "").ToString(), 8509, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8532, ")", 8532, 2, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 176 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 178 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                 // The remark row is the last optional row; when it is skipped, the project table
                 // closes right after whichever earlier row was written last.
                 if (Model.Project.Remark.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                    <tr>
                        <td class=""title text-center text-bold"">备注</td>
                        <td colspan=""9"">
                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8873, "\"", 8925, 3);
            WriteAttributeValue("", 8882, "convertLinksToHtml(", 8882, 20, true);
#nullable restore
#line 183 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
WriteAttributeValue("", 8902, Json.Serialize(Model.Project.Remark ?? "").ToString(), 8902, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8923, ")", 8923, 2, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 186 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
            // The schedule table has eight ruler columns, with four 150px labels alternating with
            // value columns. The first row holds exactly four label-value pairs, and the
            // requirement row spans 7 after its label.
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
#line 207 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // The responsible person here comes from the schedule, separately from the
                   // project's PersonLiable shown in the first table.
                   Write(Model.Schedule.ResponsiblePersonName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度完成时间</td>\n                    <td>");
#nullable restore
#line 209 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // The schedule's target end time is formatted through ToDateString, like the
                   // project completion time.
                   Write(Model.Schedule.TargetEndTime.ToDateString());

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度发起人</td>\n                    <td>");
#nullable restore
#line 211 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // The initiator and start time come from WorkflowInfo rather than Schedule, so
                   // they describe the workflow that carries this receipt.
                   Write(Model.WorkflowInfo.CreatedByName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度发起时间</td>\n                    <td>");
#nullable restore
#line 213 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                   // The yyyy-MM-dd format gives a four-digit year and a two-digit month and day,
                   // with no time part.
                   Write(Model.WorkflowInfo.CreatedOn.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                </tr>\n");
#nullable restore
#line 215 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                 // The schedule requirement row is left out when Remark is blank, and it is
                 // written as encoded plain text rather than through convertLinksToHtml.
                 if (Model.Schedule.Remark.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">调度要求</td>\n                        <td colspan=\"7\">");
#nullable restore
#line 218 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                   Write(Model.Schedule.Remark);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    </tr>\n");
#nullable restore
#line 220 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"            </tbody>
        </table>
        <table class=""table table-bordered table-condensed table-fixed pz_table"">
            <tbody>
                <tr class=""ruler"">
                    <td class=""no-padder"" style=""width:140px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
                    <td class=""no-padder""></td>
                    <td class=""no-padder"" style=""width:90px;""></td>
                    <td class=""no-padder""></td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">
                        反馈
                    </td>
                    <td colspan=""9"">
                        <pre");
            // Unlike the optional project rows, the feedback row has no condition. With a null
            // ReceiptRemark the coalescing passes an empty string, so the row is still written
            // with an empty pre.
            BeginWriteAttribute("x-html", " x-html=\"", 11573, "\"", 11633, 3);
            WriteAttributeValue("", 11582, "convertLinksToHtml(", 11582, 20, true);
#nullable restore
#line 252 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
WriteAttributeValue("", 11602, Json.Serialize(Model.Schedule.ReceiptRemark ?? "").ToString(), 11602, 29, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 11631, ")", 11631, 2, true);
            EndWriteAttribute();
            // The attachment panel holds only the empty #attachment mount point. The footer script
            // fills it with an Attachment component created with editEnable false for this audit
            // id.
            WriteLiteral(@"></pre>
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
            <div class=""panel-body no-wrapper"" x-show=""isExpand"">
                <div id=""attachment""></div>
            </div>
        </div>

");
#nullable restore
#line 273 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
         // The server decides whether this panel exists from ApprovedReceipt. The link's href and
         // text are bound to the client store, so they stay empty until getAudit fills
         // schedule_info. A null ScheduleInfo counts as no approved receipt.
         if (Model.WorkflowInfo.Data.ScheduleInfo?.ApprovedReceipt.IsNotNullAndWhiteSpace() ?? false)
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
                    <span class=""panel-title"">已审回执 <span style=""font-size:12px;"">(此项目已有相关回执审批，详见链接)</span></span>
                </div>
                <div class=""panel-body"" x-show=""isExpand"">
                    <a target=""_blank"" class=""btn btn-link no-padder""
                    x-bind:href=""$store.audit.data.schedule_info.approved_receipt""
                    x-text=""$store.audit.data.schedule_info.approved_receipt""></a>
                </div>
            </div>
");
#nullable restore
#line 291 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("\n        ");
            // The logs tag sits after the approved-receipt panel and outside every condition, so
            // the logs are part of each render.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "d050772f46585885a2df8020e622810c5ecb3ff7f43d18214cd87a0fccb7b4ec35959", async() => {
            }
            );
            // A fresh logs helper is created for this tag. Its IViewComponentHelper comes from
            // dependency injection, as with the tree helper.
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 294 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                       // The workflow logs component takes the audit id and the
                                       // current user id as strings through the attribute buffer.
                                       WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            // The buffered audit id is copied into the helper right away, before the user id below
            // reuses the same buffer.
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 294 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
                                                                           WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.userId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("user-id", __WorkflowLogsViewComponentTagHelper.userId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Running the helper invokes the WorkflowLogs view component with auditId and userId
            // and replaces the tag with its HTML.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The flow settings panel holds an empty #workflowComponent mount point that the
            // Workflow component fills. The approval panel below binds its text box to
            // $store.audit.remark. Because pass and reject send a copy of the whole store, the
            // remark typed there travels with the audit they send.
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

         <div class=""panel panel-default hidden-print"">
            <div class=""panel-heading text-center"">
                <span class=""panel-title"" x-text=""getWorkflowCurrentStepName()""></span>
            </div>
            <div class=""panel-body no-padder"" style=""margin:-1px;"">
                <table st-table=""rowCollectionBasic"" class=""table tab");
            // This write continues the class attribute begun by the previous one; together they
            // give table table-bordered table-condensed pz_table. The selected score button gets
            // btn-primary when its value equals audit_data.score.
            WriteLiteral(@"le-bordered table-condensed pz_table""
                   style=""margin-bottom:0px;"">
                    <tbody>
                        <tr x-show=""getIsShowScore()"">
                            <td class=""title text-center"">
                                完成质量
                                <span class=""pz_required m-l-xs"">*</span>
                            </td>
                            <td class=""content text"" colspan=""3"">
                                <template x-for=""score in $store.audit?.flow?.score_options || []"" :key=""score"">
                                    <button class=""btn btn-outline-default m-r""
                                        :class=""{'btn-primary':score==$store.audit.data.audit_data.score}""
                                        x-on:click=""$store.audit.data.audit_data.score=score;""
                                        x-text=""score"">
                                    </button>
          ");
            // The score options are used as x-for keys, so each value in score_options must be
            // unique. Clicking a button writes the score into audit_data, and audit_data is only
            // present once getAudit has seeded or loaded it.
            WriteLiteral(@"                      </template>
                            </td>
                        </tr>
                        <tr>
                            <td class=""title text-center"">审批意见</td>
                            <td class=""content"" colspan=""3"">
                                <textarea class=""form-control"" cols=""30"" rows=""3""
                                    x-model=""$store.audit.remark""></textarea>
                            </td>
                        </tr>
                    </tbody>
                </table>
            </div>
        </div>

        <div class=""text-right hidden-print"">
            <button x-show=""getIsShowDirectEnd()"" class=""btn btn-outline-default m-r"" x-on:click=""toDirectEnd();""
                x-bind:disabled=""!($store.audit.actions.is_can_approval) || isBusy"">
                结束
            </button>
            <button class=""btn btn-outline-default m-r"" x-on:click=""reject();""
                x-bind:disabled=""!($store.audit.actions.is_can_reject) || isBusy"">
                驳回
            </button");
            // 结束 and 通过 share the is_can_approval flag because ending early goes through pass().
            // 驳回 uses its own is_can_reject flag. All three are also disabled while isBusy is set.
            WriteLiteral(@">
            <button class=""btn btn-primary"" x-on:click=""pass();""
                x-bind:disabled=""!($store.audit.actions.is_can_approval) || isBusy"">
                通过
            </button>

        </div>
    </div>
</div>

");
            // The page script goes into the layout's footer section. init() and the store must be
            // defined there before Alpine evaluates the x-data and x-init attributes above.
            DefineSection("footer", async() => {
                // The footer section starts by assigning isKeepInCurrentPage on window, ahead of
                // both the _ReceiveTasks partial and the page script.
                WriteLiteral("\n");
                WriteLiteral(@"<script type=""text/javascript"">
    window.isKeepInCurrentPage = true;
</script>

");
                // The _ReceiveTasks partial is written before the page script within the footer
                // section.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "d050772f46585885a2df8020e622810c5ecb3ff7f43d18214cd87a0fccb7b4ec41785", async() => {
                }
                );
                // The shared PartialTagHelper field is overwritten with a new instance for this
                // tag. The body's partial has already finished by the time the layout renders this
                // section.
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                // The name comes from the static _ReceiveTasks attribute; as with the header
                // partial, no model is set, so the page's own model is passed on.
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // The script that follows defines the audit store, the two components and init()
                // at global scope. The root element's x-data and x-init therefore find init() and
                // getAudit by name.
                WriteLiteral(@"

<script type=""text/javascript"">
    var auditId = '");
#nullable restore
#line 373 "G:\GitHub\DrabeVex-Web\src\DrabeVex.Web\Views\WorkPages\ScheduleApprove_Submit.cshtml"
              // The audit id is written inside a single-quoted script string; every service call
              // and component on the page uses this value.
              Write(Model.Id);

#line default
#line hidden
#nullable disable
                // The store starts with an empty schedule_info and empty actions. Bindings such as
                // schedule_info.approved_receipt and actions.is_can_transfer can then be evaluated
                // before getAudit resolves. Until then every action flag is undefined, so the
                // transfer, end, reject and pass buttons render disabled.
                WriteLiteral(@"';
    var EAuditStatus = shared.enums.EAuditStatus;
    var Spruce = shared.utils.Spruce;
    Spruce.store('audit', {
        data: {
            schedule_info: {},
        },
        actions: {}
    });

    // 附件
    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false,
        }
    });

");
                // The Workflow component is created with the ProcessSchedule type and this audit's
                // id. pass(), reject() and toDirectEnd() all read its getDataSync() for steps,
                // codes and the reject target, so it must exist before any of those run.
                WriteLiteral("    var workflowComponent = shared.componentFactory.create({\n        selector: \'#workflowComponent\',\n        component: \'Workflow\',\n        data: {\n            type: shared.enums.EWorkflowType.ProcessSchedule,\n            auditId: auditId\n        }\n    });\n\n");
                // getWorkflowCurrentStep matches the step whose rank equals flow.current. It
                // returns an empty string while no flow is loaded, and undefined when no step has
                // that rank. getIsShowScore needs all three conditions: a Completed receipt type,
                // a non-empty score_options (a length of 0 is falsy), and enable_step_score on the
                // current step. It returns the last operand evaluated rather than a strict
                // boolean, and x-show only tests truthiness. handleError acts only on Forbidden:
                // after ERROR_SKIP_WAITING_TIME it leaves for the return URL or the unapproved
                // list. Other codes are left to whatever the services already show.
                WriteLiteral(@"        function verifyAuditSync() {
            return workflowComponent.verifySync();
        }
    
    // 获取工作流当前节点
    function getWorkflowCurrentStep() {
        var audit = Spruce.store('audit');
        var flow = audit.flow;
        if (!flow) {
            return '';
        }
        return _.find(flow.steps, { rank: flow.current });
    }

    // 获取工作流当前节点名称
    function getWorkflowCurrentStepName() {
        var currentStep = getWorkflowCurrentStep();
        return currentStep.name;
    }

    // 获取是否显示完成质量
    function getIsShowScore() {
        var audit = Spruce.store('audit');
        var currentStep = getWorkflowCurrentStep();
        return shared.enums.EReceiptCompleteType.Completed == audit.data.audit_data?.receipt_type
            && audit.flow.score_options.length
            && currentStep.enable_step_score
    }

    // 获取是否显示“结束”（直接结束流程）
    function getIsShowDirectEnd() {
        var currentStep = getWorkflowCurrentStep();
        return currentStep.enable_direct_end_flow;
    }

    // 错误处理
    function handleError(errorResponse) {
        switch (errorResponse.code) {
            // 权限不足403
            case shared.enums.EErrorResponseCode.Forbidden:
                setTimeout(function () {
                    alpineBackReturnUrlOr('/works/workflow-unapproved');
                }, shared.consts.ERROR_SKIP_WAITING_TIME);
                break;
            default:
        }
    }

");
                // init() is the root Alpine component (x-data="init()"); every button's isBusy
                // binding reads this one flag. When the audit has no audit_data yet, getAudit
                // seeds it from the receipt: receipt_type from complete_type, the delay end time,
                // and the flow's default score. The score buttons and getIsShowScore both depend
                // on that seed. Spruce.reset then replaces the whole store, so bindings set up
                // against the initial empty store pick up the loaded values.
                WriteLiteral(@"        function init() {
            return {
                isBusy: false,
                getAudit: function () {
                    shared.services.auditService.getAudit(auditId).then(function (audit) {
                        // 根据回执完成情况，填充审批完成情况；默认打分
                        if (!audit.data.audit_data) {
                            audit.data.audit_data = {
                                receipt_type: audit.data.receipt_data.complete_type,
                                delay_end_time: audit.data.receipt_data.delay_end_time,
                                score: audit.flow.default_score
                            };
                        }
                        Spruce.reset('audit', audit);
                    });
                },
                pass: function (isDirectEnd /* 是否结束（直接结束流程）*/) {
                    var _self = this;
                    if (_self.isBusy) {
                        return;
                    }
                    if (!verifyAuditSync()) {
    ");
                // pass() verifies the flow settings component before anything else, so invalid
                // settings stop the action before any dialog. The flow sent is the stored flow
                // with code, steps, tips, default_score and score_options replaced by the
                // component's current edits; any other flow field keeps its stored value.
                // Object.assign builds new top-level objects, so the store's own audit and flow
                // objects are not reassigned before the server accepts the change. isBusy is set
                // only on confirm, so cancelling the dialog leaves the buttons usable.
                WriteLiteral(@"                    return;
                    }
                    var oldAudit = Spruce.store('audit');
                    var flow = Object.assign({}, oldAudit.flow || {}, {
                        code: workflowComponent.getDataSync().code,
                        steps: workflowComponent.getDataSync().steps,
                        tips: workflowComponent.getDataSync().tips,
                        default_score: workflowComponent.getDataSync().defaultScore,
                        score_options: workflowComponent.getDataSync().scoreOptions
                    });
                    var audit = Object.assign({}, oldAudit, {
                        flow: flow,
                        direct_end_flow: isDirectEnd
                    });
                    shared.services.dialogService.show({
                        title: '提示',
                        type: 'primary',
                        content: '您确定要通过吗？',
                        confirmCallback: function () {
                            _self.isBusy = true;
    ");
                // Both success and failure clear isBusy. Success leaves the page for the return
                // URL or the unapproved list; failure stays on the page and hands the response to
                // handleError.
                WriteLiteral(@"                        shared.services.auditService.passAudit(audit).then(function (result) {
                                _self.isBusy = false;
                                alpineBackReturnUrlOr('/works/workflow-unapproved');
                            }).catch(function (errorResponse) {
                                _self.isBusy = false;
                                handleError(errorResponse);
                            });
                        }
                    });
                },
                reject: function () {
                    var _self = this;
                    if (_self.isBusy) {
                        return;
                    }
                    _self.isBusy = true;
                    var audit = Object.assign({}, Spruce.store('audit'), {
                        reject_to_step: workflowComponent.getDataSync().rejectToStep
                    });
                    if (workflowComponent.getDataSync().rejectToStep >= audit.flow.current) {
    ");
                // reject() works only on a copy of the store plus reject_to_step. The target must
                // be strictly before the current step; otherwise a toast is shown, isBusy is
                // cleared and nothing is sent. For example, with flow.current 3, a rejectToStep of
                // 3 or 4 is refused and 1 is accepted. Here the steps array is indexed by position
                // with the current rank value. A target of 0 gets the generic confirmation text;
                // any other target names that step. isBusy is set before the dialog opens, so
                // every path (refusal, cancel, success, error) clears it again.
                WriteLiteral(@"                    const currentStepName = workflowComponent.getDataSync().steps[audit.flow.current].name;
                        shared.services.toasterService.show({ type: 'danger', title: `只能驳回到『 ${currentStepName} 』之前的节点` });
                        _self.isBusy = false;
                        return;
                    }
                    const name = workflowComponent.getDataSync().steps[workflowComponent.getDataSync().rejectToStep].name;
                    const content = 0 === workflowComponent.getDataSync().rejectToStep
                        ? '您确定要驳回吗？'
                        : `您确定要驳回到『 ${name} 』节点吗？`;
                    shared.services.dialogService.show({
                        title: '提示',
                        content,
                        confirmCallback: function () {
                            shared.services.auditService.rejectAudit(audit).then(function (result) {
                                _self.isBusy = false;
                                alpineBackReturnUrlOr('/works/workflow-unap");
                // toTurn goes straight to the WORKFLOW_UNAPPROVED route after a successful
                // transfer instead of the return URL. The chat actions reload the page so the
                // workflow state shown is refreshed. In toCancelChat, isBusy is cleared as soon as
                // cancelChat resolves, and the page reloads only when it reports success.
                WriteLiteral(@"proved');
                            }).catch(function (errorResponse) {
                                _self.isBusy = false;
                                handleError(errorResponse);
                            });
                        },
                        cancelCallback: function () {
                            _self.isBusy = false;
                        }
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
                        callback: function () {
                            _self.isBusy = false;
                            window.location.href = shared.consts.ROUTE_URLS.WORKFLOW_UNAPPROVED;
                        },
                        cancelCallback: function () {
    ");
                // toChat follows the same busy pattern as toTurn: the flag is set before the chat
                // dialog opens and is cleared in both callbacks.
                WriteLiteral(@"                        _self.isBusy = false;
                        }
                    });
                },
                // 沟通
                toChat: function () {
                    var _self = this;
                    if (_self.isBusy) {
                        return;
                    }
                    _self.isBusy = true;
                    shared.services.chatService.showChat({
                        auditId: auditId,
                        callback: function () {
                            _self.isBusy = false;
                            location.reload();
                        },
                        cancelCallback: function () {
                            _self.isBusy = false;
                        }
                    });
                },
                // 取消沟通
                toCancelChat: function () {
                    var _self = this;
                    if (_self.isBusy) {
                        return;
                    }
                    _self.isBusy = true;
     ");
                // Closing this confirmation through cancelCallback clears the flag that was set
                // before the dialog opened, so the buttons come back without any request being
                // sent.
                WriteLiteral(@"               shared.services.dialogService.show({
                        title: '提示',
                        content: '您确定要取消沟通吗？',
                        confirmCallback: function () {
                            shared.services.chatService.cancelChat(auditId).then(function (isSuccessed) {
                                _self.isBusy = false;
                                if (isSuccessed) {
                                    location.reload();
                                }
                            });
                        },
                        cancelCallback: function () {
                            _self.isBusy = false;
                        }
                    });
                },
                // “结束”（直接结束流程）
                toDirectEnd: function () {
                    var workflowSteps = workflowComponent.getDataSync().steps;
                    var lastWorkflowStep = _.nth(workflowSteps, -2);
                    var _self = this;
                    shared.services.dial");
                // toDirectEnd names the second-to-last step through _.nth(steps, -2); for steps
                // [A, B, C, D] that is C, the step the project will now not reach. Confirming
                // calls pass(true), so the busy check, the flow verification and the second
                // confirmation in pass() all still apply.
                WriteLiteral(@"ogService.show({
                        title: '提示',
                        content: `流程结束，项目审批不到『${lastWorkflowStep.name}』，确定吗？`,
                        confirmCallback: function () {
                            _self.pass(true);
                        },
                        cancelCallback: function () {
                            _self.isBusy = false;
                        }
                    });
                },
                convertLinksToHtml: function (text) {
                    return shared.services.commonService.convertLinksToHtml(text);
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
        /// <summary>
        /// These properties are set by the page activator from dependency injection when the page
        /// instance is created, before ExecuteAsync runs.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        /// <summary>
        /// Json is the helper behind every Json.Serialize call that builds the convertLinksToHtml
        /// arguments in the body.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Models.WorkflowApproveScheduleViewModel> Html { get; private set; }
        /// <summary>
        /// One runner instance executes every tag helper on this page.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        #nullable disable

        /// <summary>
        /// The helper matches only the exact vc:project-full-tree element name. This page writes
        /// that element once, inside the project-tree condition.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:project-full-tree")]
        public class __Generated__ProjectFullTreeViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            /// <summary>
            /// Set once in the constructor and used on each ProcessAsync call; it is the only way
            /// this helper reaches the view component system.
            /// </summary>
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper = null;
            /// <summary>
            /// The helper is built by CreateTagHelper, so this parameter is resolved through
            /// dependency injection rather than supplied by the page.
            /// </summary>
            public __Generated__ProjectFullTreeViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            /// <summary>
            /// ViewContext is not bound from markup. The activator sets it to the current page's
            /// context, and ProcessAsync hands it on to the view component helper.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// Typed as IProjectModel, so the page's Model.Project must be assignable to it for the
            /// data assignment in ExecuteAsync to work.
            /// </summary>
            public DrabeVex.Domain.IProjectModel data { get; set; }
            public string signPuid { get; set; }
            public bool onlyExpandSelected { get; set; }
            /// <summary>
            /// ProcessAsync first hands the helper this page's ViewContext through Contextualize,
            /// because the injected helper is not tied to a view until then; only after that can
            /// InvokeAsync render.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                // InvokeAsync looks up the view component named ProjectFullTree and matches the
                // dictionary keys to its invoke parameters by name. The keys therefore have to be
                // signPuid and onlyExpandSelected, not the kebab-case attribute names.
                var __helperContent = await __helper.InvokeAsync("ProjectFullTree", ProcessInvokeAsyncArgs(__context));
                // Clearing TagName drops the vc: element itself, so only the component's HTML is
                // emitted.
                __output.TagName = null;
                // SetHtmlContent stores the component's result as HTML, so it is written without
                // being encoded again.
                __output.Content.SetHtmlContent(__helperContent);
            }
            /// <summary>
            /// An argument is added only when its attribute is present on the tag, which maps the
            /// kebab-case attribute names onto the component's parameter names. Omitted attributes
            /// let the component's own parameter defaults apply.
            /// </summary>
            private Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("data"))
                {
                    args["data"] = data;
                }
                if (__context.AllAttributes.ContainsName("sign-puid"))
                {
                    args["signPuid"] = signPuid;
                }
                // ContainsName checks that the attribute appeared on the tag, not what its value
                // is. A false onlyExpandSelected is still passed whenever the attribute is
                // written, and this page writes all three attributes, so all three arguments are
                // always present.
                if (__context.AllAttributes.ContainsName("only-expand-selected"))
                {
                    args["onlyExpandSelected"] = onlyExpandSelected;
                }
                return args;
            }
        }

        /// <summary>
        /// The helper matches only the vc:workflow-logs element. Like the tree helper, it replaces
        /// the tag with the view component's output.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper = null;
            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// Both ids are plain strings, filled from the attribute buffer in ExecuteAsync rather
            /// than bound from typed model values.
            /// </summary>
            public string auditId { get; set; }
            public string userId { get; set; }
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                // The component is found by the name WorkflowLogs, and its parameters are matched
                // to the dictionary keys auditId and userId.
                var __helperContent = await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__helperContent);
            }
            /// <summary>
            /// As with the tree helper, only attributes present on the tag are passed, under the
            /// parameter names auditId and userId.
            /// </summary>
            private Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                // The page always writes both attributes, so the component always receives both
                // ids; the checks matter only for other pages that leave one out.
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
    }
}
#pragma warning restore 1591
