/*
 * Renders the receipt approval page for one audit from a WorkflowApproveReceiptViewModel, in two
 * layers. On the server, ExecuteAsync writes the project's details as a fixed ten-column table
 * from Model.Project and Model.WorkflowInfo. It adds optional panels based on model checks and
 * embeds two view components through the nested tag helper classes, each run inside a Begin and
 * End pair on the shared scope manager. Free text goes through ToScriptText into
 * convertLinksToHtml expressions that the browser evaluates. The footer section writes a script
 * that fills the Spruce store 'audit' through getAudit, mounts components into element ids written
 * by the body, and drives the pass, reject, transfer and direct-end buttons.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line hidden
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 1 "/Areas/Audits/Views/_ViewImports.cshtml"
using DrabeVex;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/Areas/Audits/Views/_ViewImports.cshtml"
using DrabeVex.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/Areas/Audits/Views/_ViewImports.cshtml"
using DrabeVex.Domain;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "/Areas/Audits/Views/_ViewImports.cshtml"
using System.Security.Claims;

#line default
#line hidden
#nullable disable
    using Microsoft.AspNetCore.Razor.TagHelpers;
    #nullable restore
    // Model in this page is a WorkflowApproveReceiptViewModel. The body reads Model.Project and
    // Model.WorkflowInfo without null checks, in the heading, the tree condition and the status
    // tests, so both must be non-null when the page runs; a null in either one throws during
    // rendering.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"d71878ac077910d138eabe5dfb523a143f22233248338d6b597e5a8b4c59b407", @"/Views/WorkPages/ReceiptApprove_Submit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    #nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/WorkPages/ReceiptApprove_Submit.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_WorkPages_ReceiptApprove_Submit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeVex.Models.WorkflowApproveReceiptViewModel>
    {
        /// <summary>
        /// Name value for the partial at the top of the page. Being static readonly, this one
        /// attribute object is shared by every render. It is both copied into PartialTagHelper.Name
        /// and added to the execution context, so the name also appears in the element's attribute
        /// list.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Same pattern for the partial rendered inside the footer section, just before the page
        /// script.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Holds the latest ProjectFullTree helper. CreateTagHelper replaces it on each use, so the
        /// field carries nothing from one render to the next.
        /// </summary>
        private __Generated__ProjectFullTreeViewComponentTagHelper __ProjectFullTreeViewComponentTagHelper;
        /// <summary>
        /// Holds the WorkflowLogs helper, set once per page render just before its two attributes
        /// are assigned.
        /// </summary>
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        /// <summary>
        /// Points at the context of the tag helper being processed now. Begin replaces it and End
        /// restores the enclosing one, so code between a Begin and its End must touch only this
        /// context.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// One runner serves all four tag helper uses in the page: two partials and two view
        /// components. The context is passed to it on each call, so reusing it carries nothing from
        /// one element to the next.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Receives the text captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute. It is overwritten for each of sign-puid, audit-id and
        /// user-id, and each value is copied into its tag helper property before the next capture
        /// starts.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        /// <summary>
        /// Backing store for the scope manager below. It stays null until the first tag helper in
        /// the page asks for the manager.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Created on first use and reused for every Begin and End pair in the page.
                if (__backed__tagHelperScopeManager == null)
                {
                    // The two callbacks let the manager divert page output into a buffer while an
                    // element's child content runs, and then restore the previous writer. That is
                    // how SetOutputContentAsync collects child markup without writing it straight
                    // into the page.
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Shared by the two partial elements. Each use assigns a new instance from
        /// CreateTagHelper. The footer use happens only when that section is rendered, after the
        /// body has finished with the field, so the two uses never overlap.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the page body in document order. Literal markup goes through WriteLiteral. Model
        /// values go through Write, which HTML-encodes text and writes nothing for null. Tag helper
        /// output is written between Begin and End pairs. The footer section is only registered
        /// here, and its delegate runs later, when the section is rendered.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\n");
#nullable restore
#line 8 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
  
    // These three ViewBag values are set before any markup is written, so the _SubTabs partial
    // below and anything rendered later in the request sees them.
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "workflow";
    ViewBag.SubTab = "unapproved";

#line default
#line hidden
#nullable disable
            // init() and getAudit() are defined in the footer script. getAudit runs when this
            // element initialises and fills the audit store that the whole page binds to.
            WriteLiteral("\n<div x-data=\"init()\" x-init=\"getAudit()\">\n    <div id=\"sticky-top\">\n        ");
            // Opens the self-closing _SubTabs partial element. A self-closing element has no child
            // content, hence the empty delegate; the output comes entirely from the partial.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "d71878ac077910d138eabe5dfb523a143f22233248338d6b597e5a8b4c59b4075130", async() => {
            }
            );
            // CreateTagHelper builds and activates a fresh PartialTagHelper, so no Name or model
            // from an earlier use carries over.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // Value is typed object, hence the cast. Setting Name is what selects the partial view
            // that renders.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            // Recording the attribute on the context keeps it in the element's attribute list,
            // alongside the property that carries the value.
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // Runs the partial tag helper, which renders the named partial into the output content
            // before the check below.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // When no tag helper has set output content, the child content is rendered instead.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Writes the finished output, here the partial's HTML, into the page at this position.
            Write(__tagHelperExecutionContext.Output);
            // Each End must pair with a Begin; it returns the enclosing context, or null at the
            // top level.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // Transfer stays disabled while another action runs or while the loaded actions do not
            // allow it.
            WriteLiteral("\n        <div class=\"page_title_m\">\n            <div class=\"pull-right hidden-print\">\n                <button class=\"btn btn-outline-default m-r\" onclick=\"alpinePrint()\">\n                    打印\n                </button>\n                <button class=\"btn btn-outline-default m-r\" x-on:click=\"toTurn();\"\n                    x-bind:disabled=\"!($store.audit.actions.is_can_transfer) || isBusy\">\n                    转办\n                </button>\n                <button class=\"btn btn-outline-default\"\n                    onclick=\"alpineBackReturnUrlOr(\'/works/workflow-unapproved\');\">\n                    <i class=\"lean-icon left-s-line m-r-xs\"></i>返回\n                </button>\n            </div>\n            <div class=\"title with-mark\">\n                <span class=\"bill-title\">项目回执审批</span>");
#nullable restore
#line 23 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                                                      // Write HTML-encodes the title, so any markup in it
                                                      // shows as text. A null Title leaves only the
                                                      // bill-title span in the heading.
                                                      Write(Model.Project.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n            </div>\n        </div>\n    </div>\n\n    <div class=\"padder m-b-xl\">\n");
#nullable restore
#line 28 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
         // The hierarchy panel renders only when ShouldShowProjectFullTree returns true for the
         // flow's deleted flag.
         if (Model.Project.ShouldShowProjectFullTree(Model.WorkflowInfo.IsDeleted))
        {

#line default
#line hidden
#nullable disable
            // Each collapsible panel declares its own isExpand in x-data, so clicking one heading
            // toggles only that panel. Every panel starts expanded, and the arrow icon swaps with
            // the same flag.
            WriteLiteral("            <div x-data=\"{ isExpand: true }\" class=\"panel panel-default\">\n                <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                    <span class=\"m-r-sm\">\n                        <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                        <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                    </span>\n                    <span class=\"panel-title\">项目层级 <span style=\"font-size:12px;\">（此处代表当前回执或查阅项目来源，点击行任意位置可折叠）</span></span>\n                </div>\n                <div class=\"panel-body no-padder\" x-show=\"isExpand\">\n                    ");
            // This view component element has start and end tags, but its child content is only
            // whitespace. The helper sets the output content itself, so the child delegate is
            // never run.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-full-tree", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "d71878ac077910d138eabe5dfb523a143f22233248338d6b597e5a8b4c59b4078373", async() => {
                WriteLiteral("\n                    ");
            }
            );
            // Built per use. Its IViewComponentHelper comes through the constructor from
            // dependency injection, and ViewContext is filled during activation.
            __ProjectFullTreeViewComponentTagHelper = CreateTagHelper<__Generated__ProjectFullTreeViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ProjectFullTreeViewComponentTagHelper);
#nullable restore
#line 36 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                       // The tree gets the project object itself, its Puid as text for sign-puid,
                       // and only-expand-selected fixed to true.
                       __ProjectFullTreeViewComponentTagHelper.data = Model.Project;

#line default
#line hidden
#nullable disable
            // The attribute is recorded on the context because ProcessInvokeAsyncArgs forwards a
            // value only when its attribute name is in the context's attribute list.
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ProjectFullTreeViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Starts capturing output, so the Puid written next becomes a string instead of going
            // to the page.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 36 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                           // WriteLiteral adds Puid to the capture without HTML-encoding, so the
                           // component receives the Puid text as it is.
                           WriteLiteral(Model.Project.Puid);

#line default
#line hidden
#nullable disable
            // Ends the capture and returns everything written since the matching Begin as one
            // string.
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __ProjectFullTreeViewComponentTagHelper.signPuid = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("sign-puid", __ProjectFullTreeViewComponentTagHelper.signPuid, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
#nullable restore
#line 36 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                                                                       __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected = true;

#line default
#line hidden
#nullable disable
            // Recording only-expand-selected makes ProcessInvokeAsyncArgs forward the true value
            // instead of leaving that parameter at the component's default.
            __tagHelperExecutionContext.AddTagHelperAttribute("only-expand-selected", __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // RunAsync calls ProcessAsync, which invokes ProjectFullTree and sets the output
            // content. The IsContentModified check below is therefore already satisfied.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // These closing tags sit inside the if, so the whole hierarchy panel disappears,
            // heading included, when the tree condition is false.
            WriteLiteral("\n                </div>\n            </div>\n");
#nullable restore
#line 40 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
        }

#line default
#line hidden
#nullable disable
            // The ruler row fixes the ten column widths for the fixed table layout: a 140px label
            // column, then four pairs of a 90px label cell and a flexible value cell. Later rows
            // depend on this grid, using colspan 9 for one wide value or colspan 7 to leave room
            // for a trailing label and value pair.
            WriteLiteral(@"
        <table x-data=""{ isExpand: true, convertLinksToHtml: function (text) {return shared.services.commonService.convertLinksToHtml(text);}  }"" class=""table table-bordered table-condensed table-fixed pz_table""
            x-show=""isExpand"">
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
                    <td colspan");
            // The value cell spans the nine ruler columns after the label, so the project name row
            // is one label and one wide value.
            WriteLiteral("=\"9\">\n                        <div class=\"pull-right issue-time-mark\"");
            // The last argument is the number of value parts. Here the title has a single part,
            // the formatted download time.
            BeginWriteAttribute("title", " title=\"", 3206, "\"", 3270, 1);
#nullable restore
#line 73 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
// A null DownTime writes nothing and leaves the title empty. The tooltip carries the time to the
// second; the visible label below shows only the date.
WriteAttributeValue("", 3214, Model.Project.DownTime?.ToString("yyyy-MM-dd HH:mm:ss"), 3214, 56, false);

#line default
#line hidden
#nullable disable
            // Closes the attribute by writing its quote suffix.
            EndWriteAttribute();
            WriteLiteral(">\n                            下发时间：");
#nullable restore
#line 74 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                                  // A null DownTime leaves only the label text.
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
#line 78 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                           // Write encodes the title again. The same Title appears both in the
                           // page heading and in this row.
                           Write(Model.Project.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                            </span>\n                            <span class=\"secret-mark\">\n");
#nullable restore
#line 81 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                                 // A secret project gets a lock icon after the title. Otherwise
                                 // the secret-mark span stays empty.
                                 if (Model.Project.IsSecret)
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <i class=\"lean-icon lock-fill\" title=\"保密\"></i>\n");
#nullable restore
#line 83 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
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
            // Three value parts make one JavaScript call for x-html: the literal call opening, the
            // encoded text, and the closing parenthesis.
            BeginWriteAttribute("x-html", " x-html=\"", 4110, "\"", 4162, 3);
            // With isLiteral true this part is written unencoded, so the function name and the
            // parenthesis stay readable as script.
            WriteAttributeValue("", 4119, "convertLinksToHtml(", 4119, 19, true);
#nullable restore
#line 89 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
// The serialized string is placed inside the attribute as a JavaScript expression. The attribute
// writer HTML-encodes it once more, and the browser strips that layer before Alpine reads the
// expression.
WriteAttributeValue("", 4139, ToScriptText(Model.Project.Target), 4139, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 4160, ")", 4160, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                    </td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">责任人</td>\n                    <td>");
#nullable restore
#line 93 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                   // A null people field writes nothing and leaves the cell blank. Unlike the
                   // 第二责任人, 验收人 and 责任领导 cells below, these cells have no "--" fallback.
                   Write(Model.Project.PersonLiable);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">责任单位</td>\n                    <td");
            // The tooltip carries AccountabilityUnitFullName, while the cell text is the shorter
            // AccountabilityUnit, so hovering shows the full unit name.
            BeginWriteAttribute("title", " title=\"", 4459, "\"", 4508, 1);
#nullable restore
#line 95 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
// With a single value part, a null full name drops the title attribute altogether instead of
// writing an empty one.
WriteAttributeValue("", 4467, Model.Project.AccountabilityUnitFullName, 4467, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line 95 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                                                                              Write(Model.Project.AccountabilityUnit);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">指令人</td>\n                    <td>");
#nullable restore
#line 97 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                   Write(Model.Project.Assigner);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">管理员</td>\n                    <td>");
#nullable restore
#line 99 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                   Write(Model.Project.Manager);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">创建人</td>\n                    <td>");
#nullable restore
#line 101 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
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
#line 105 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                         // The format passed asks for the date only, so any time of day stored in
                         // FinalEndOn is not shown.
                         Write(Model.Project.FinalEndOn.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</span>
                    </td>
                    <td class=""title text-center text-bold"">项目类型</td>
                    <td>");
#nullable restore
#line 108 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                   // This row uses all ten ruler columns without any colspan: five label and value
                   // pairs, with the first label in the 140px column.
                   Write(Model.Project.TypeName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">项目级别</td>\n                    <td>");
#nullable restore
#line 110 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                   Write(Model.Project.LevelName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">业务分类</td>\n                    <td>");
#nullable restore
#line 112 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                   Write(Model.Project.CategoryName);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</td>
                    <td class=""title text-center text-bold"">项目群</td>
                    <td>
");
#nullable restore
#line 115 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                         // A null GroupCodes makes the comparison false and leaves the cell empty.
                         // When GroupCodes has entries, GroupNames is enumerated and must not be
                         // null.
                         if (Model.Project.GroupCodes?.Length > 0)
                        {
                            // GroupCodes only decides whether the loop runs. The spans come from
                            // GroupNames, one per name, so the two counts need not agree. For
                            // example, codes [x] with names [A, B] writes two spans.
                            foreach (var groupName in Model.Project.GroupNames)
                            {

#line default
#line hidden
#nullable disable
            // The m-r-xs class spaces the names apart, because no separator text is written
            // between the spans.
            WriteLiteral("                                <span class=\"m-r-xs\">");
#nullable restore
#line 118 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                                                Write(groupName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n");
#nullable restore
#line 119 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                            }
                        }

#line default
#line hidden
#nullable disable
            // This row adds up to the ten ruler columns as 1 + 7 + 1 + 1: the label, a
            // seven-column value, then the 验收人 label and its value.
            WriteLiteral(@"                    </td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">第二责任人</td>
                    <td colspan=""7"">");
#nullable restore
#line 123 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                               // Null or whitespace-only values fall back to "--". The accepter
                               // and leader cells do the same.
                               Write(Model.OtherPersonLiableNamesStr.IsNotNullAndWhiteSpace() ? Model.OtherPersonLiableNamesStr : "--");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">验收人</td>\n                    <td>");
#nullable restore
#line 125 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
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
#line 129 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                         // The name and the organisation path show only together. A blank name
                         // shows "--" even when a path is set.
                         if (Model.WorkflowInfo.ResponsiblePersonName.IsNotNullAndWhiteSpace())
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <span>");
#nullable restore
#line 131 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                             Write(Model.WorkflowInfo.ResponsiblePersonName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n                            <span>(");
#nullable restore
#line 132 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                              // An empty organisation path still writes the parentheses, so a set
                              // name with no path shows as the name followed by ().
                              Write(Model.WorkflowInfo.ResponsiblePersonOrgFullPath);

#line default
#line hidden
#nullable disable
            WriteLiteral(")</span>    \n");
#nullable restore
#line 133 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <span>--</span>\n");
#nullable restore
#line 136 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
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
#line 140 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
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
#line 145 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                         // When FromSourceCode is blank, this row still shows, with -- in a pre
                         // block, rather than being dropped.
                         if (Model.Project.FromSourceCode.IsNotNullAndWhiteSpace())
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 7602, "\"", 7662, 3);
            WriteAttributeValue("", 7611, "convertLinksToHtml(", 7611, 19, true);
#nullable restore
#line 147 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
WriteAttributeValue("", 7631, ToScriptText(Model.Project.FromSourceCode), 7631, 29, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 7660, ")", 7660, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n");
#nullable restore
#line 148 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <pre>--</pre>\n");
#nullable restore
#line 151 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                    </td>\n                </tr>\n");
#nullable restore
#line 153 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                 // Unlike the source row, a blank Deliverable, Criteria or Remark drops its whole
                 // row. Each of the three is tested on its own, so any mix of them can appear.
                 if (Model.Project.Deliverable.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">项目交付物</td>\n                        <td colspan=\"9\">\n                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8133, "\"", 8190, 3);
            WriteAttributeValue("", 8142, "convertLinksToHtml(", 8142, 19, true);
#nullable restore
#line 157 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
WriteAttributeValue("", 8162, ToScriptText(Model.Project.Deliverable), 8162, 26, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8188, ")", 8188, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 159 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 160 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                 // Same pattern as the deliverable row, for the acceptance criteria text.
                 if (Model.Project.Criteria.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">验收标准</td>\n                        <td colspan=\"9\">\n                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8533, "\"", 8587, 3);
            WriteAttributeValue("", 8542, "convertLinksToHtml(", 8542, 19, true);
#nullable restore
#line 164 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
WriteAttributeValue("", 8562, ToScriptText(Model.Project.Criteria), 8562, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8585, ")", 8585, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 166 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 167 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                 // Same pattern again, for the remark text.
                 if (Model.Project.Remark.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">备注</td>\n                        <td colspan=\"9\">\n                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8926, "\"", 8978, 3);
            WriteAttributeValue("", 8935, "convertLinksToHtml(", 8935, 19, true);
#nullable restore
#line 171 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
WriteAttributeValue("", 8955, ToScriptText(Model.Project.Remark), 8955, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8976, ")", 8976, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 173 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 174 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                 // The link row appears only when WorkflowId is set. For an id of abc, the href is
                 // /audits/project-issue/abc, and target _blank opens it in a new tab.
                 if (Model.Project.WorkflowId.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">下发流程及附件</td>\n                        <td colspan=\"9\">\n                            <a");
            BeginWriteAttribute("href", " href=\"", 9324, "\"", 9385, 1);
#nullable restore
#line 177 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
// The path is joined as plain text. As a non-literal part, the joined value is HTML-encoded inside
// the attribute.
WriteAttributeValue("", 9331, "/audits/project-issue/" + Model.Project.WorkflowId, 9331, 54, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"btn-link\"\n                            target=\"_blank\">查看项目下发审批流程及附件</a>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 180 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 181 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                 // The completion state and the receipt explanation appear only once the flow is
                 // Approved or Reviewing.
                 if (Model.WorkflowInfo.Status == AuditStatus.Approved || Model.WorkflowInfo.Status == AuditStatus.Reviewing)
                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                    <tr>
                        <td class=""title text-center text-bold"">
                            完成情况
                        </td>
                        <td colspan=""9"">
                            <b>");
#nullable restore
#line 187 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                          // ReceiptTypeMsg is written as encoded text in bold. A null leaves the
                          // bold tags empty while the row still shows.
                          Write(Model.ReceiptTypeMsg);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</b>
                        </td>
                    </tr>
                    <tr>
                        <td class=""title text-center text-bold"">
                            回执说明
                        </td>
                        <td colspan=""9"">
                            <pre");
            // Same three-part x-html pattern as the other free-text rows. Its closing parenthesis
            // follows in the next value part.
            BeginWriteAttribute("x-html", " x-html=\"", 10233, "\"", 10318, 3);
            WriteAttributeValue("", 10242, "convertLinksToHtml(", 10242, 19, true);
#nullable restore
#line 194 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
// Any link in the chain may be null; a null ends up as an empty string through ToScriptText.
WriteAttributeValue("", 10262, ToScriptText(Model.WorkflowInfo?.Data?.ReceiptData?.ReceiptExplain), 10262, 54, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10316, ")", 10316, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line 196 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                }

#line default
#line hidden
#nullable disable
            // The attachment panel has no condition, so #attachment always exists when the
            // Attachment component is created in the footer.
            WriteLiteral(@"            </tbody>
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
#line 212 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
         // `== true` is needed because ReceiptData?. makes the result bool?. A null ReceiptData
         // then counts as false. Data itself is read without a check and must be set. The server
         // decides whether the panel exists; its link text and href come from the client store, so
         // they stay empty until getAudit resolves.
         if (Model.WorkflowInfo.Data.ReceiptData?.ApprovedReceipt.IsNotNullAndWhiteSpace() == true)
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
                    x-bind:href=""$store.audit.data.receipt_data.approved_receipt""
                    x-text=""$store.audit.data.receipt_data.approved_receipt""></a>
                </div>
            </div>
");
#nullable restore
#line 228 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 229 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
         // A null ConnectedAuditIds counts as none. The #relativeTask container exists only inside
         // this block, while the RelativeTask component in the footer is created either way.
         if (Model.WorkflowInfo.ConnectedAuditIds?.Length > 0)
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
                    <span class=""panel-title"">关联回执 <span style=""font-size:12px;"">(如下项目与本次回执项目类似，责任人申请一并提交回执)</span></span>
                </div>
                <div class=""panel-body no-wrapper"" x-show=""isExpand"">
                    <div id=""relativeTask""></div>
                </div>
            </div>
");
#nullable restore
#line 243 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("\n        ");
            // The workflow logs element sits outside every condition, so the logs render on each
            // view of this page.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "d71878ac077910d138eabe5dfb523a143f22233248338d6b597e5a8b4c59b40735534", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            // audit-id and user-id are captured one after the other through the shared string
            // buffer. Each value is stored on the helper before the next capture begins.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 247 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                     // Model.Id and Model.CurrentUserId are passed as text and reach WorkflowLogs
                     // as auditId and userId.
                     WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 247 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                                     WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.userId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("user-id", __WorkflowLogsViewComponentTagHelper.userId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // RunAsync invokes WorkflowLogs with both recorded values and replaces the element
            // with the component's HTML.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // #workflowComponent is always written. The Workflow component mounted there supplies
            // the code, steps, tips, scores and rejectToStep that pass and reject read, and runs
            // verifySync.
            WriteLiteral("\n\n        <div x-data=\"{ isExpand: true }\" class=\"panel panel-default no-print-page-break\">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                </span>\n                <span class=\"panel-title\">流程设置</span>\n            </div>\n            <div class=\"panel-body\" x-show=\"isExpand\">\n                <div id=\"workflowComponent\"></div>\n            </div>\n        </div>\n\n        <div x-data=\"{ isExpand: true }\"");
            // Three parts are written with their prefixes: panel, then panel-default after a
            // space, then the conditional class after another space. With copy entries the result
            // is "panel panel-default " with a trailing space; without them it is "panel
            // panel-default hidden".
            BeginWriteAttribute("class", " class=\"", 13650, "\"", 13721, 3);
            WriteAttributeValue("", 13658, "panel", 13658, 5, true);
            WriteAttributeValue(" ", 13663, "panel-default", 13664, 14, true);
#nullable restore
#line 262 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
// With no copy entries the panel is hidden by a class rather than left out, so #copyInfo always
// exists for the CopyInfo component.
WriteAttributeValue(" ", 13677, Model.HasCopyInfos ? string.Empty : "hidden", 13678, 43, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The approval panel and the button row after it carry hidden-print, so the printout
            // shows the details without the form. The panel header text comes from
            // getWorkflowCurrentStepName.
            WriteLiteral(@">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">抄送</span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <!-- 抄送 -->
                <div id=""copyInfo""></div>
            </div>
        </div>


        <div class=""panel panel-default hidden-print"">
            <div class=""panel-heading text-center"">
                <span class=""panel-title"" x-text=""getWorkflowCurrentStepName()""></span>
            </div>
            <div class=""panel-body no-padder"" style=""margin:-1px;"">
                <table st-table=""rowCollectionBasic"" class=""table table-bordered table-condensed pz_table""
                    style=""margin-bottom:0px;"">
                    <tbody>
             ");
            // Completed and Cancelled also clear the delay date through the plain onclick, which
            // runs alongside the Alpine handler; Delayed keeps the date. Clicking the date picker
            // area selects Delayed too.
            WriteLiteral(@"           <tr x-show=""getIsShowCompleteInfo()"">
                            <td class=""title text-center"">
                                完成情况
                                <span class=""pz_required m-l-xs"">*</span>
                            </td>
                            <td class=""content text"" colspan=""3"">
                                <div class=""form-inline"">
                                    <div class=""form-group m-r"">
                                        <button class=""btn btn-outline-default""
                                            :class=""{'btn-primary': EReceiptCompleteType.Completed==$store.audit.data.audit_data.receipt_type }""
                                            x-on:click=""$store.audit.data.audit_data.receipt_type = EReceiptCompleteType.Completed;""
                                            onclick=""clearDelayEndTime()"">
                                            完成
                                        </button>
        ");
            // The Delayed button sets only receipt_type. Any date already chosen in the picker is
            // kept, unlike the Completed and Cancelled buttons.
            WriteLiteral(@"                            </div>
                                    <div class=""form-group m-r"">
                                        <button class=""btn btn-outline-default""
                                            :class=""{'btn-primary':EReceiptCompleteType.Delayed==$store.audit.data.audit_data.receipt_type}""
                                            x-on:click=""$store.audit.data.audit_data.receipt_type = EReceiptCompleteType.Delayed;"">
                                            延期
                                        </button>
");
            // #delayEndTime is always written, so the DatePicker created inside getAudit has its
            // container. The container sits in the Delayed button's group.
            WriteLiteral(@"                                        <div style=""display:inline-block;"" id=""delayEndTime""
                                            x-on:click=""$store.audit.data.audit_data.receipt_type = EReceiptCompleteType.Delayed;"">
                                        </div>
                                    </div>
                                    <div class=""form-group"">
                                        <button class=""btn btn-outline-default""
                                            :class=""{'btn-primary': EReceiptCompleteType.Cancelled==$store.audit.data.audit_data.receipt_type}""
                                            x-on:click=""$store.audit.data.audit_data.receipt_type = EReceiptCompleteType.Cancelled;""
                                            onclick=""clearDelayEndTime()"">
                                            取消
                                        </button>
                                    </div>
                                </div>
                      ");
            // `|| []` keeps the loop empty before the flow has loaded.
            WriteLiteral(@"      </td>
                        </tr>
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
                                </template>
                            </td>
                        </tr>
                        <tr>
                            <td class=");
            // The remark travels inside the store object that pass and reject send.
            WriteLiteral(@"""title text-center"">审批意见</td>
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
");
            // 驳回 and 通过 follow is_can_reject and is_can_approval. 结束 also uses the approval flag
            // and shows only when the current step allows a direct end.
            WriteLiteral(@"            <button class=""btn btn-outline-default m-r"" x-on:click=""reject();""
                x-bind:disabled=""!($store.audit.actions.is_can_reject) || isBusy"">
                驳回
            </button>
            <button class=""btn btn-primary"" x-on:click=""pass();""
                x-bind:disabled=""!($store.audit.actions.is_can_approval) || isBusy"">
                通过
            </button>
        </div>
    </div>
</div>

");
            // The footer delegate runs when the section is rendered, after this body has finished.
            // It reuses the shared context field and the PartialTagHelper field, which the body no
            // longer needs by then.
            DefineSection("footer", async() => {
                // isKeepInCurrentPage is set on window before the _ReceiveTasks partial's output,
                // so any script in that partial can already read it.
                WriteLiteral("\n<script type=\"text/javascript\">\n    window.isKeepInCurrentPage = true;\n</script>\n\n");
                // Follows the same Begin, create, run, write and End sequence as the top partial,
                // using the second static name attribute.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "d71878ac077910d138eabe5dfb523a143f22233248338d6b597e5a8b4c59b40745294", async() => {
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
                // Model.Id is written between single quotes, so auditId is a JavaScript string.
                // Write HTML-encodes it, as it does any other text.
                WriteLiteral(@"

<script type=""text/javascript"">
    var auditId = '");
#nullable restore
#line 347 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
              // auditId keys every component and service call in this script.
              Write(Model.Id);

#line default
#line hidden
#nullable disable
                // The store starts with empty receipt_data, audit_data and actions. Bindings such
                // as audit_data.receipt_type then read undefined instead of throwing before load,
                // and every button tied to an action flag stays disabled. isCanReceiptDone starts
                // true, so completion is allowed until the check says otherwise.
                WriteLiteral(@"';
    var EAuditStatus = shared.enums.EAuditStatus;
    var Spruce = shared.utils.Spruce;
    var EReceiptCompleteType = shared.enums.EReceiptCompleteType;   // 回执完成情况
    Spruce.store('audit', {
        data: {
            receipt_data: {},
            audit_data: {}
        },
        actions: {}
    });
    Spruce.store('isCanReceiptDone', true);   // 当前回执是否可申请完成

    // 附件
    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false,
            enforceDisabled: '");
#nullable restore
#line 363 "/Areas/Audits/Views/WorkPages/ReceiptApprove_Submit.cshtml"
                        // bool.ToString writes True or False, and the comparison turns that into a
                        // JavaScript boolean, so a deleted flow gives enforceDisabled true.
                        Write(Model.WorkflowInfo.IsDeleted);

#line default
#line hidden
#nullable disable
                // Attachment and RelativeTask are given editEnable false, and Workflow is also
                // given the receipt workflow type. All four components take the same auditId and
                // mount by selector into markup written earlier in the body, so the script runs
                // after those elements exist.
                WriteLiteral(@"' == 'True'
        }
    });

    // 关联回执
    var relativeTaskComponent = shared.componentFactory.create({
        selector: '#relativeTask',
        component: 'RelativeTask',
        data: {
            auditId: auditId,
            editEnable: false
        }
    });

        var workflowComponent = shared.componentFactory.create({
        selector: '#workflowComponent',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.Receipt,
            auditId: auditId
        }
    });

        var copyInfoComponent = shared.componentFactory.create({
        selector: '#copyInfo',
        component: 'CopyInfo',
        data: {
            auditId: auditId
        }
    });

    // 延期完成时间
    var datePickerComponent;
    function initDatePickerComponent(value) {
      ");
                // datePickerComponent is assigned only here, and only from getAudit, so
                // clearDelayEndTime needs getAudit to have resolved. getCheckReceiptDone skips
                // detail views, leaving isCanReceiptDone at true. getWorkflowCurrentStep matches
                // flow.current against a step's rank. getIsLastWorkflowStepHandlerPerson and
                // reject instead use flow.current as an array position, so ranks must equal
                // positions 0, 1, 2 and so on.
                WriteLiteral(@"  datePickerComponent = shared.componentFactory.create({
            selector: '#delayEndTime',
            component: 'DatePicker',
            data: {
                placeholder: '延期时间',
                value: value
            }
        });
    }

    // 获取当前回执是否可申请完成（子项目全部完成）
    function getCheckReceiptDone(audit) {
        if (audit.actions.is_detail) {
            return;
        }
        shared.services.receiptService.getCheckReceiptDone(audit.id).then(function (response) {
            Spruce.reset('isCanReceiptDone', response.is_valid);
        });
    }

    // 清空延期时间
    function clearDelayEndTime() {
        datePickerComponent.clearDataSync();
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
        var currentSt");
                // getWorkflowCurrentStepName reads name from whatever getWorkflowCurrentStep
                // returns. Before the flow loads, that is the empty string, whose name is
                // undefined. Once loaded, flow.current must match some step's rank, or the name
                // read fails on undefined.
                WriteLiteral(@"ep = getWorkflowCurrentStep();
        return currentStep.name;
    }

    // 获取是否显示完成情况
    function getIsShowCompleteInfo() {
        var currentStepName = getWorkflowCurrentStepName();
");
                // getIsShowScore needs all three: receipt_type Completed, at least one score
                // option, and scoring enabled on the current step. Choosing Delayed or Cancelled
                // hides the score row. getIsLastWorkflowStepHandlerPerson example with start, a, b, end:
                // it is true only when flow.current is 2 and exactly one person on that step is
                // still Pending. verifyCanReceiptDone blocks only an approval that ends the flow,
                // either by direct end or as the last pending approver, while marking Completed
                // with child projects not done. verifyAuditSync checks only the workflow editor.
                // handleError acts only on Forbidden, going back to the list after
                // ERROR_SKIP_WAITING_TIME; other codes leave the page as it is.
                WriteLiteral("        return false;\n    }\n\n    // 获取是否显示完成质量\n    function getIsShowScore() {\n        var audit = Spruce.store(\'audit\');\n        var currentStep = getWorkflowCurrentStep();\n        return shared.enums.EReceiptCompleteType.Completed == audit.data.audit_data?.receipt_type\n            && audit.flow.score_options.length\n            && currentStep.enable_step_score\n    }\n\n    // 获取是否显示“结束”（直接结束流程）\n    function getIsShowDirectEnd() {\n        var currentStep = getWorkflowCurrentStep();\n        return currentStep.enable_direct_end_flow;\n    }\n\n    // 获取是否是最后一个审批节点（除了结束节点）上的最后一个审批人（其他人都已审过）\n    function getIsLastWorkflowStepHandlerPerson() {\n        var audit = Spruce.store(\'audit\');\n        var flow = audit.flow;\n        if (!flow) {\n            return false;\n        }\n        var isLastStep = flow.current === flow.steps.length - 2;\n        var currentStep = _.find(flow.steps, { rank: flow.current });\n        var isLastHanderPerson = 1 === _.filter(currentStep.persons, { status: shared.enums.EWorkflowStepStatus.Pending }).length;\n        return isLastStep && isLastHanderPerson;\n    }\n\n    // #region 校验\n    // audit数据合法性验证\n    function verifyAuditSync(audit) {\n        // return vefifyDelayEndTime(audit)\n        //    && workflowComponent.verifySync();\n        return workflowComponent.verifySync();\n    }\n\n    // 验证延期完成时间\n    function vefifyDelayEndTime(audit) {\n        if (EReceiptCompleteType.Delayed !== audit.data.audit_data.receipt_type) {\n            return true;\n        }\n        var oldAudit = Spruce.store(\'audit\');\n        var oldDelayEndTime = oldAudit.data.audit_data.delay_end_time;\n        var newDelayEndTime = audit.data.audit_data.delay_end_time;\n        if (!newDelayEndTime) {\n            shared.services.toasterService.show({ type: \'warning\', title: \'请选择延期时间\' });\n            return false;\n        }\n        if (moment(newDelayEndTime).isBefore(oldDelayEndTime)) {\n            shared.services.toasterService.show({ type: \'warning\', title: \'延期时间不可早于项目本身的完成时间\' });\n            return false;\n        }\n        if (moment(newDelayEndTime).isBefore(moment().format(\'YYYY-MM-DD\'))) {\n            shared.services.toasterService.show({ type: \'warning\', title: \'延期时间不可早于当前时间\' });\n            return false;\n        }\n        return true;\n    }\n\n    // 验证是否可完成\n    function verifyCanReceiptDone(audit, isDirectEnd /* 是否结束（直接结束流程）*/) {\n        if ((isDirectEnd || getIsLastWorkflowStepHandlerPerson())   // 结束 || 最后一个节点上的最后一个审批人\n            && EReceiptCompleteType.Completed == audit.data.audit_data.receipt_type // 完成情况：完成\n            && !Spruce.store(\'isCanReceiptDone\')    // ！可完成\n        ) {\n            shared.services.toasterService.show({ type: \'warning\', title: \'子项目尚未完成，父项目不能申请完成。\' });\n            return false;\n        }\n        return true;\n    }\n    // #endregion\n\n    // 错误处理\n    function handleError(errorResponse) {\n        switch (errorResponse.code) {\n            // 权限不足403\n            case shared.enums.EErrorResponseCode.Forbidden:\n                setTimeout(function () {\n                    alpineBackReturnUrlOr(\'/works/workflow-unapproved\');\n                }, shared.consts.ERROR_SKIP_WAITING_TIME);\n                break;\n            default:\n        }\n    }\n\n");
                // When the audit has no audit_data yet, getAudit fills it from receipt_data:
                // receipt type and delay date from there, score from the flow's default_score. The
                // picker is created before the store reset, so it exists once the reset enables
                // the buttons that call clearDelayEndTime. The child-completion check runs last
                // and updates isCanReceiptDone on its own.
                WriteLiteral("        function init() {\n            return {\n                isBusy: false,\n                getAudit: function () {\n                    shared.services.auditService.getAudit(auditId).then(function (audit) {\n                        // 根据回执完成情况，填充审批完成情况；默认打分\n                        if (!audit.data.audit_data) {\n                            audit.data.audit_data = {\n                                receipt_type: audit.data.receipt_data.complete_type,\n                                delay_end_time: audit.data.receipt_data.delay_end_time,\n                                score: audit.flow.default_score\n                            };\n                        }\n                        // 初始化datepicker，填充延期完成时间\n                        initDatePickerComponent(audit.data.audit_data.delay_end_time);\n                        Spruce.reset(\'audit\', audit);\n                        getCheckReceiptDone(audit);\n                    });\n                },\n                pass: function (isDirectEnd /* 是否结束（直接结束流程）*/) {\n                ");
                // Object.assign copies one level only. audit.data is the store's own object, so
                // writing delay_end_time here also changes the store. code, steps, tips and the
                // score fields come from the workflow editor as edited; the other flow fields come
                // from the store. The 通过 button calls pass() with no argument, so direct_end_flow
                // is undefined there and is true only through toDirectEnd. The child-completion
                // check runs before the workflow editor check, and isBusy is set only once the
                // dialog is confirmed. reject sets isBusy at once, and every exit (invalid step,
                // cancel, reply or error) clears it. rejectToStep must be below flow.current: at
                // step 2 only 0 or 1 pass, and 0 gets the plain prompt without a step name.
                WriteLiteral(@"    var _self = this;
                    if (_self.isBusy) {
                        return;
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
                        attachments: attachmentComponent.getDataSync()
                    });
                    if (datePickerComponent) {
                        audit.data.audit_data.delay_end_time = datePickerComponent.getDataSync().value;
                    }
                    // 直接结束流程
                    audit.direct_end_flow = isDirectEnd;

                    // 校验是否可完成
                    if (!verifyCanReceiptDone(audit, isDirectEnd)) {
                        return;
                    }
                    if (!verifyAuditSync(audit)) {
                        return;
                    }
                    shared.services.dialogService.show({
                        title: '提示',
                        type: 'primary',
                        content: '您确定要通过吗？',
                        confirmCallback: function () {
                            _self.isBusy = true;
                            shared.services.auditService.passAudit(audit).then(function (result) {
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
                        const currentStepName = workflowComponent.getDataSync().steps[audit.flow.current].name;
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
                                alpineBackReturnUrlOr('/works/workflow-unapproved');
                            }).catch(function (errorResponse) {
                                _self.isBusy = false;
                                handleError(errorResponse);
                            });
                        },
                        cancelCallback: function () {
                            _self.isBusy = false;
                        }
                    ");
                // toTurn goes to ROUTE_URLS.WORKFLOW_UNAPPROVED after a transfer, not to the
                // return URL that pass and reject use. In toDirectEnd, _.nth(steps, -2) is the
                // second-to-last step: for [A, B, C, End] the prompt names C. toDirectEnd does not
                // check isBusy itself; pass(true) does.
                WriteLiteral(@"});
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
                            _self.isBusy = false;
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
                    shared.services.dialogService.show({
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
                    shared.services.dialogService.show({
                        title: '提示',
                        content: `流程结束，项目审批不到『${lastWorkflowStep.name}』，确定吗？`,
                        confirmCallback: function () {
                            _self.pass(true);
                        },
                        cancelCallback: function () {
                            _self.isBusy = false;
                        }
      ");
                // The closing braces end toDirectEnd's dialog options, the object returned by
                // init, and the script. init must stay a global function, because x-data at the
                // top of the page calls it by name.
                WriteLiteral("              });\n                },\n            }\n        }\n</script>\n");
            }
            );
        }
        #pragma warning restore 1998
        /// <summary>
        /// Renders the ProjectFullTree view component in place of a vc:project-full-tree element.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:project-full-tree")]
        public class __Generated__ProjectFullTreeViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            /// <summary>
            /// Stored at construction. ProcessAsync uses it both to contextualize and to invoke
            /// ProjectFullTree.
            /// </summary>
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__ProjectFullTreeViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            /// <summary>
            /// Marked as not bound, so no attribute in the markup can set it. ViewContextAttribute
            /// makes activation fill it with the current page's context, which Contextualize then
            /// uses.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// Receives the project object itself, which ProcessInvokeAsyncArgs hands to the
            /// component under the key data.
            /// </summary>
            public global::DrabeVex.Domain.IProjectModel data { get; set; }
            /// <summary>
            /// Holds the captured Puid text and is forwarded as signPuid.
            /// </summary>
            public string signPuid { get; set; }
            /// <summary>
            /// The page sets this to true. Because the attribute is recorded, that true reaches the
            /// component.
            /// </summary>
            public bool onlyExpandSelected { get; set; }
#pragma warning disable 1998
            /// <summary>
            /// Contextualize must run before InvokeAsync, because the view component helper needs
            /// the current view context. Setting TagName to null drops the vc element, so only the
            /// component's HTML is written.
            /// </summary>
            public override async System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                // InvokeAsync picks the component by the name ProjectFullTree and passes the
                // dictionary as named arguments.
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("ProjectFullTree", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                // SetHtmlContent stores the component's HTML as it is, without encoding it a
                // second time.
                __output.Content.SetHtmlContent(__content);
            }
            #pragma warning restore 1998
            /// <summary>
            /// Only attributes present on the element become arguments. Kebab-case names map to
            /// parameter names, e.g. sign-puid to signPuid, and an absent attribute leaves that
            /// parameter at its default.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string,object> ProcessInvokeAsyncArgs(Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                // A new dictionary is built on each call. Its keys are the component's parameter
                // names, not the attribute names.
                var __args = new global::System.Collections.Generic.Dictionary<string, object>();
                // ContainsName tests only whether the attribute is present. An element with data
                // and sign-puid but no only-expand-selected would send two entries.
                if (__context.AllAttributes.ContainsName("data"))
                {
                    __args["data"] = data;
                }
                if (__context.AllAttributes.ContainsName("sign-puid"))
                {
                    __args["signPuid"] = signPuid;
                }
                if (__context.AllAttributes.ContainsName("only-expand-selected"))
                {
                    __args["onlyExpandSelected"] = onlyExpandSelected;
                }
                return __args;
            }
        }
        /// <summary>
        /// Renders the WorkflowLogs view component in place of a vc:workflow-logs element.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            /// <summary>
            /// Stored at construction and used to contextualize and then invoke WorkflowLogs.
            /// </summary>
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// Receives the captured Model.Id text.
            /// </summary>
            public string auditId { get; set; }
            /// <summary>
            /// Receives the captured Model.CurrentUserId text.
            /// </summary>
            public string userId { get; set; }
#pragma warning disable 1998
            /// <summary>
            /// Same order as the tree helper: contextualize, invoke WorkflowLogs, then drop the
            /// wrapper tag.
            /// </summary>
            public override async System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                // The component is chosen by the name WorkflowLogs. Its HTML replaces the vc
                // element in the page.
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }
            #pragma warning restore 1998
            /// <summary>
            /// audit-id and user-id become auditId and userId only when written on the element.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string,object> ProcessInvokeAsyncArgs(Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new global::System.Collections.Generic.Dictionary<string, object>();
                // This page writes both audit-id and user-id, so both entries are always sent from
                // here.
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
        #pragma warning restore 1998
        // Plain text as an HTML-encoded JavaScript string literal for convertLinksToHtml.
        private static string ToScriptText(string text)
        {
            // HtmlEncode runs first so x-html gets entities instead of live markup. JSON quoting
            // then escapes quotes, backslashes and newlines, so the value stays a single
            // JavaScript string argument. Null becomes "" and gives an empty block. Example: a<b
            // reaches convertLinksToHtml as the string a&lt;b.
            return global::System.Text.Json.JsonSerializer.Serialize(global::System.Net.WebUtility.HtmlEncode(text ?? string.Empty));
        }
        /// <summary>
        /// Each RazorInject property is filled by the page activator before ExecuteAsync runs. Html
        /// is typed to this page's model.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Models.WorkflowApproveReceiptViewModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
