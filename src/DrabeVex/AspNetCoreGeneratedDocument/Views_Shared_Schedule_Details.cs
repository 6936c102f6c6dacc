/*
 * Renders the read-only details page of a project's process-schedule receipt from a
 * ProjectScheduleViewModel. ExecuteAsync writes markup in page order: a sub-tab partial, action
 * buttons gated by workflow flags, a project table, a schedule table, collapsible panels and two
 * view components. It then registers a footer section with a second partial and a script. The two
 * nested tag helper classes turn the vc:project-full-tree and vc:workflow-logs elements into view
 * component calls. Every tag helper use shares one execution context field and one lazily built
 * scope manager, so each Begin must be closed by End before the next element starts.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Localization;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line 1 "F:\github\DrabeVex\Views\_ViewImports.cshtml"
    using DrabeVex;

    #line default
    #line hidden
    #nullable restore
    #line 1 "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
    using DrabeVex.Models;

    #line default
    #line hidden
    #nullable restore
    /// <summary>
    /// These attributes hold a SHA-256 checksum and path for the page and for its imports file,
    /// plus the identifier the Razor hosting layer uses to find this page type.
    /// CreateNewOnMetadataUpdate tells a metadata update to replace the whole type rather than
    /// patch it in place.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"37aab71d8fe665dd362e2356cadc98096c4ea62075762918e624bc0457632162", @"/Views/Shared/Schedule_Details.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Schedule_Details.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared_Schedule_Details : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<ProjectScheduleViewModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole response body in one top-down pass. Literal HTML, encoded model values
        /// and tag helper output go to the page's writer in the exact order of the calls below, so
        /// reordering any two calls reorders the HTML. Model members are read without null checks
        /// except where ?. or ?? appears, so Model.WorkflowInfo, Model.Project and Model.Schedule
        /// must all be non-null before rendering starts.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (4,2)-(4,34) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
  
    // Both ViewBag entries are set before any markup or partial runs, so anything that reads
    // ViewBag later in this request sees them.
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "project-receipt";

#line default
#line hidden
#nullable restore
            // The outer div's x-data calls the init() function defined in the footer script, and
            // x-init calls its getAudit. That script must be on the page when Alpine starts, or
            // these expressions fail to resolve.
            WriteLiteral("\n<div x-data=\"init()\" x-init=\"getAudit()\">\n    <div id=\"sticky-top\">\n        ");
            // Opens a tag helper scope for a self-closing partial element. The empty async lambda
            // is its child content, so a self-closing tag has nothing inside.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "37aab71d8fe665dd362e2356cadc98096c4ea62075762918e624bc04576321625020", async() => {
            }
            );
            // The partial tag helper instance is created through the page's activator and stored
            // in a field that the footer section reuses for its own partial element.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // The partial name comes from the static __tagHelperAttribute_0. The attribute is also
            // added to the context so that tag helpers reading context attributes see it too.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // Runs every tag helper registered on this context. Here that is only the partial
            // helper, which renders the named partial view into the output.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // Child content is rendered only if no helper has already replaced it. With the empty
            // lambda this adds nothing, but the call keeps the output complete.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Writes the finished element output (start tag, content and end tag, as the helper
            // left them) to the page.
            Write(__tagHelperExecutionContext.Output);
            // End pops the scope opened by Begin and hands back the enclosing context. Skipping it
            // would leave the next element's context nested inside this one.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The print button calls alpinePrint, which the footer script does not define, so it
            // must come from a script loaded elsewhere on the page.
            WriteLiteral("\n        <div class=\"page_title_m\">\n            <div class=\"pull-right hidden-print\">\n                <button class=\"btn btn-outline-default m-r-md\" onclick=\"alpinePrint()\">\n                    打印\n                </button>\n");
#nullable restore
#line (15,17)-(20,21) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                // IsCanRecall picks between a live recall button wired to toRecallSend and a
                // permanently disabled one. Either way the button takes up the same slot.
                if (Model.WorkflowInfo.Actions.IsCanRecall)
                {

#line default
#line hidden
#nullable restore
            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\"");
            // Opens an x-on:click attribute built from three parts: the literal toRecallSend('
            // text, the model id and the closing '); text. The final argument 3 must match the
            // number of WriteAttributeValue calls before EndWriteAttribute.
            BeginWriteAttribute("x-on:click", " x-on:click=\"", 584, "\"", 623, 3);
            WriteAttributeValue("", 597, "toRecallSend('", 597, 14, true);
#nullable restore
#line (16,105)-(16,114) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
// The final false marks the id as a non-literal value, so it is HTML-encoded when written. For an
// id of abc the attribute becomes x-on:click="toRecallSend('abc');".
WriteAttributeValue("", 611, Model.Id, 611, 9, false);

#line default
#line hidden
#nullable restore
            WriteAttributeValue("", 620, "\');", 620, 3, true);
            EndWriteAttribute();
            // x-bind:disabled ties the button to the isBusy flag from init(), so the button stays
            // disabled while a recall or transfer dialog is in progress.
            WriteLiteral(" x-bind:disabled=\"isBusy\">\n                        撤回\n                    </button>\n");
#nullable restore
#line (18,17)-(22,21) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                }
                else
                {

#line default
#line hidden
#nullable restore
            // A static disabled attribute renders the button but keeps it from ever firing,
            // whatever isBusy is.
            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\" disabled>\n                        撤回\n                    </button>\n");
#nullable restore
#line (22,21)-(25,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                }

#line default
#line hidden
#nullable restore
            WriteLiteral("\n");
#nullable restore
#line (26,17)-(37,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                // The transfer button appears only when the current user is the workflow's
                // responsible person. Any other user gets neither the live nor the disabled
                // variant.
                if (Model.WorkflowInfo.ResponsiblePerson == Model.CurrentUserId)
                {
                    if (Model.WorkflowInfo.Actions.IsCanTransfer)
                    {

#line default
#line hidden
#nullable restore
            // toTurn takes no argument because it reads the script-level auditId variable set in
            // the footer.
            WriteLiteral("                        <button class=\"btn btn-outline-default m-r-md\" x-on:click=\"toTurn();\" x-bind:disabled=\"isBusy\">\n                            转办\n                        </button>\n");
#nullable restore
#line (31,25)-(35,29) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                    }
                    else
                    {

#line default
#line hidden
#nullable restore
            // Shown to the responsible person when transfer is not allowed, so the button position
            // stays in the toolbar.
            WriteLiteral("                        <button class=\"btn btn-outline-default m-r-md\" disabled>\n                            转办\n                        </button>\n");
#nullable restore
#line (35,29)-(38,25) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                    }

                }

#line default
#line hidden
#nullable restore
            // The back button goes to a stored return URL through alpineBackReturnUrlOr, with
            // /works/receipt-sent as the fallback. That is the same path the recall success
            // handler navigates to.
            WriteLiteral(@"
                <button class=""btn btn-outline-default"" onclick=""alpineBackReturnUrlOr('/works/receipt-sent');"">
                    <i class=""lean-icon left-s-line m-r-xs""></i>返回
                </button>
            </div>

            <div class=""title"">
                查看过程调度回执信息
            </div>
        </div>
    </div>
    <div class=""wrapper m-b-xs"">
");
#nullable restore
#line (55,13)-(64,13) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
        // ShouldShowProjectFullTree receives the workflow's IsDeleted flag and decides whether the
        // collapsible project-hierarchy panel is rendered at all. The panel starts expanded
        // through its own x-data { isExpand: true } scope.
        if (Model.Project.ShouldShowProjectFullTree(Model.WorkflowInfo.IsDeleted))
        {

#line default
#line hidden
#nullable restore
            WriteLiteral("            <div x-data=\"{ isExpand: true }\" class=\"panel panel-default\">\n                <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                    <span class=\"m-r-sm\">\n                        <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                        <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                    </span>\n                    <span class=\"panel-title\">项目层级 <span style=\"font-size:12px;\">（此处代表当前回执或查阅项目来源，点击行任意位置可折叠）</span></span>\n                </div>\n                <div class=\"panel-body no-padder\" x-show=\"isExpand\">\n                    ");
            // The element vc:project-full-tree is matched by the nested
            // __Generated__ProjectFullTreeViewComponentTagHelper class, whose ProcessAsync invokes
            // the ProjectFullTree view component.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-full-tree", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "37aab71d8fe665dd362e2356cadc98096c4ea62075762918e624bc045763216210840", async() => {
            }
            );
            // A fresh helper instance is created for each use, so its data, signPuid and
            // onlyExpandSelected values do not leak between renders.
            __ProjectFullTreeViewComponentTagHelper = CreateTagHelper<__Generated__ProjectFullTreeViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ProjectFullTreeViewComponentTagHelper);
#nullable restore
#line (72,64)-(72,80) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
            // The project object goes to the helper property as-is, without string conversion,
            // because the data parameter is typed IProjectModel.
            __ProjectFullTreeViewComponentTagHelper.data = Model.Project;

#line default
#line hidden
#nullable restore
            // The attribute is also recorded in the context. ProcessInvokeAsyncArgs forwards a
            // parameter only when the context contains its attribute name, so leaving this out
            // would drop data from the component call.
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ProjectFullTreeViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Begin/EndWriteTagHelperAttribute redirect writes into a buffer, so the workflow id
            // below is captured as a string for sign-puid instead of going to the response.
            BeginWriteTagHelperAttribute();
#nullable restore
#line (72,73)-(72,85) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
            // WriteLiteral writes the id unencoded into the buffer, so the attribute string is
            // exactly the raw id text.
            WriteLiteral(Model.WorkflowInfo.Id);

#line default
#line hidden
#nullable restore
            // The buffered text becomes the signPuid value, and the shared
            // __tagHelperStringValueBuffer field is then free for the next attribute.
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __ProjectFullTreeViewComponentTagHelper.signPuid = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("sign-puid", __ProjectFullTreeViewComponentTagHelper.signPuid, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // onlyExpandSelected is a fixed true, so the tree opens only along the path to the
            // node marked by sign-puid.
            __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected = true;
            __tagHelperExecutionContext.AddTagHelperAttribute("only-expand-selected", __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // The run, optional child-content fill, write and End steps follow the same order as
            // for the partial element above, and every tag helper element on this page relies on
            // that order.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n                </div>\n            </div>\n");
#nullable restore
#line (76,9)-(76,16) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
        }

#line default
#line hidden
#nullable restore
            // The ruler row has no visible content. It fixes ten column widths (150, 90, 150, 90,
            // 90 pixels on alternating cells) so that cells with colspan 9 or 7 in later rows line
            // up against the same grid.
            WriteLiteral("\n        <table class=\"table table-bordered table-condensed table-fixed pz_table\">\n            <tbody>\n                <tr class=\"ruler\">\n                    <td class=\"no-padder\" style=\"width:150px;\"></td>\n                    <td class=\"no-padder\"></td>\n                    <td class=\"no-padder\" style=\"width:90px;\"></td>\n                    <td class=\"no-padder\"></td>\n                    <td class=\"no-padder\" style=\"width:150px;\"></td>\n                    <td class=\"no-padder\"></td>\n                    <td class=\"no-padder\" style=\"width:90px;\"></td>\n                    <td class=\"no-padder\"></td>\n                    <td class=\"no-padder\" style=\"width:90px;\"></td>\n                    <td class=\"no-padder\"></td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">项目名称</td>\n                    <td colspan=\"9\">\n                        <div class=\"pull-right issue-time-mark\"");
            // A one-part title attribute holding the full issue timestamp, while the visible text
            // shows only the date.
            BeginWriteAttribute("title", " title=\"", 4036, "\"", 4100, 1);
#nullable restore
#line (94,121)-(94,177) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
// With ?., a null DownTime yields null instead of throwing. A value of 2024-03-05 14:07:09 gives a
// title of 2024-03-05 14:07:09 and visible text of 2024-03-05.
WriteAttributeValue("", 4044, Model.Project.DownTime?.ToString("yyyy-MM-dd HH:mm:ss"), 4044, 56, false);

#line default
#line hidden
#nullable restore
            EndWriteAttribute();
            WriteLiteral(">\n                            下发时间：");
#nullable restore
#line (95,43)-(95,87) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
Write(Model.Project.DownTime?.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable restore
            WriteLiteral(@"
                        </div>
                        <div class=""title-flex"">
                            <span class=""title"">
                                ");
#nullable restore
#line (99,33)-(99,58) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                           // Write HTML-encodes the title, so markup characters in a project title
                           // show as text.
                           Write(Model.Project.Title);

#line default
#line hidden
#nullable restore
            WriteLiteral("\n                            </span>\n                            <span class=\"secret-mark\">\n");
#nullable restore
#line (102,33)-(104,37) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                                // The lock icon is added only for secret projects, and the
                                // secret-mark span is written either way so the layout stays the
                                // same.
                                if (Model.Project.IsSecret)
                                {

#line default
#line hidden
#nullable restore
            WriteLiteral("                                    <i class=\"lean-icon lock-fill\" title=\"保密\"></i>\n");
#nullable restore
#line (104,37)-(106,33) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                                }

#line default
#line hidden
#nullable restore
            WriteLiteral(@"                            </span>
                        </div> 
                    </td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">项目目标</td>
                    <td colspan=""9"">
                        <pre");
            // The target text is not written as HTML on the server. It is placed in an x-html
            // expression, so Alpine calls convertLinksToHtml in the browser and inserts the
            // returned HTML into the pre element.
            BeginWriteAttribute("x-html", " x-html=\"", 4941, "\"", 4993, 3);
            WriteAttributeValue("", 4950, "convertLinksToHtml(", 4950, 19, true);
#nullable restore
#line (113,75)-(113,102) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
// JsonSerializer.Serialize turns the text into a quoted JavaScript string literal, and the ?? ""
// keeps a null target from serializing as the bare token null. A null target becomes
// convertLinksToHtml(""). The value is then attribute-encoded because it is marked non-literal.
WriteAttributeValue("", 4970, global::System.Text.Json.JsonSerializer.Serialize(Model.Project.Target ?? ""), 4970, 21, false);

#line default
#line hidden
#nullable restore
            WriteAttributeValue("", 4991, ")", 4991, 1, true);
            EndWriteAttribute();
            WriteLiteral(@"></pre>
                    </td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">责任人</td>
                    <td>");
#nullable restore
#line (117,26)-(117,54) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   // Plain Write calls HTML-encode each model value, so the people, unit, type,
                   // level and category cells always show text and never markup.
                   Write(Model.Project.PersonLiable);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">责任单位</td>\n                    <td");
            // The title attribute carries AccountabilityUnitFullName while the cell body shows the
            // shorter AccountabilityUnit, so hovering reveals the full unit path.
            BeginWriteAttribute("title", " title=\"", 5290, "\"", 5339, 1);
#nullable restore
#line (119,27)-(119,74) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
WriteAttributeValue("", 5298, Model.Project.AccountabilityUnitFullName, 5298, 41, false);

#line default
#line hidden
#nullable restore
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line (119,80)-(119,113) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                                                      Write(Model.Project.AccountabilityUnit);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">指令人</td>\n                    <td>");
#nullable restore
#line (121,26)-(121,49) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Project.Assigner);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">管理员</td>\n                    <td>");
#nullable restore
#line (123,26)-(123,48) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Project.Manager);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">创建人</td>\n                    <td>");
#nullable restore
#line (125,26)-(125,52) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Project.CreatedName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">完成时间</td>\n                    <td>\n                        <span>");
#nullable restore
#line (129,32)-(129,71) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        // ToDateString is called on FinalEndOn with a format string rather than
                        // using DateTime.ToString, so whatever type FinalEndOn has must offer that
                        // method.
                        Write(Model.Project.FinalEndOn.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable restore
            WriteLiteral("</span>\n                    </td>\n                    <td class=\"title text-center text-bold\">项目类型</td>\n                    <td>");
#nullable restore
#line (132,26)-(132,49) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Project.TypeName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">项目级别</td>\n                    <td>");
#nullable restore
#line (134,26)-(134,50) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Project.LevelName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">业务分类</td>\n                    <td>");
#nullable restore
#line (136,26)-(136,54) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Project.CategoryName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">项目群</td>\n                    <td>\n");
#nullable restore
#line (138,21)-(141,21) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        // The check is made on GroupCodes, and the names come from GroupNames. A
                        // null GroupCodes makes ?.Length null, and null > 0 is false, so the cell
                        // is left empty instead of throwing.
                        if (Model.Project.GroupCodes?.Length > 0)
                        {
                            foreach (var groupName in Model.Project.GroupNames)
                            {

#line default
#line hidden
#nullable restore
            // Each group name gets its own span with a small right margin, so several groups sit
            // side by side in one cell.
            WriteLiteral("                                <span class=\"m-r-xs\">");
#nullable restore
#line (141,55)-(141,71) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                                                Write(groupName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</span>\n");
#nullable restore
#line (142,29)-(144,29) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                            }
                        }

#line default
#line hidden
#nullable restore
            WriteLiteral("                    </td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">第二责任人</td>\n                    <td colspan=\"7\">");
#nullable restore
#line (149,38)-(149,156) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                              // A blank or missing list of other liable persons shows -- in place
                              // of an empty cell. The accepter and leader cells below use the same
                              // fallback.
                              Write(Model.OtherPersonLiableNamesStr.IsNotNullAndWhiteSpace() ? Model.OtherPersonLiableNamesStr : "--");

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">验收人</td>\n                    <td>");
#nullable restore
#line (151,26)-(151,117) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Project.Accepter.IsNotNullAndWhiteSpace() ? Model.Project.Accepter : "--");

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">当前回执人</td>\n                    <td colspan=\"9\">\n");
#nullable restore
#line (156,21)-(160,28) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        // ProjectReceiptWorkflowInfo may be null. ?. then makes the whole
                        // expression null, and ?? false turns it into false, so the cell shows --
                        // instead of throwing.
                        if (Model.ProjectReceiptWorkflowInfo?.ResponsiblePersonName.IsNotNullAndWhiteSpace() ?? false)
                        {

#line default
#line hidden
#nullable restore
            WriteLiteral("                            <span>");
#nullable restore
#line (158,39)-(158,86) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                             // Inside this branch ProjectReceiptWorkflowInfo is known to be
                             // non-null, so the name and org path are read directly. The path is
                             // wrapped in parentheses after the name.
                             Write(Model.ProjectReceiptWorkflowInfo.ResponsiblePersonName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</span>\n                            <span>(");
#nullable restore
#line (159,38)-(159,92) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                             Write(Model.ProjectReceiptWorkflowInfo.ResponsiblePersonOrgFullPath);

#line default
#line hidden
#nullable restore
            WriteLiteral(")</span>    \n");
#nullable restore
#line (160,28)-(164,28) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable restore
            WriteLiteral("                            <span>--</span>\n");
#nullable restore
#line (164,28)-(165,25) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        }

#line default
#line hidden
#nullable restore
            WriteLiteral("                    </td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">责任领导</td>\n                    <td colspan=\"9\">\n                        ");
#nullable restore
#line (170,25)-(170,122) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Project.Leader.IsNotNullAndWhiteSpace() ? Model.Project.Leader : "--");

#line default
#line hidden
#nullable restore
            WriteLiteral("\n                    </td>\n                </tr>\n                <tr>\n                    <td class=\"title text-center text-bold\">项目来源</td>\n                    <td colspan=\"9\">\n");
#nullable restore
#line (175,21)-(177,21) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        // The source text goes through the same convertLinksToHtml route as the
                        // target. When the check fails, a static -- pre is written so the row is
                        // never empty.
                        if (Model.Project.FromSourceCode.IsNotNullAndWhiteSpace())
                        {

#line default
#line hidden
#nullable restore
            WriteLiteral("                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 8483, "\"", 8543, 3);
            WriteAttributeValue("", 8492, "convertLinksToHtml(", 8492, 19, true);
#nullable restore
#line (178,71)-(178,100) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
WriteAttributeValue("", 8512, global::System.Text.Json.JsonSerializer.Serialize(Model.Project.FromSourceCode ?? ""), 8512, 29, false);

#line default
#line hidden
#nullable restore
            WriteAttributeValue("", 8541, ")", 8541, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n");
#nullable restore
#line (179,28)-(181,28) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable restore
            WriteLiteral("                            <pre>--</pre>\n");
#nullable restore
#line (181,28)-(182,25) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        }

#line default
#line hidden
#nullable restore
            WriteLiteral("                    </td>\n                </tr>\n");
#nullable restore
#line (184,17)-(192,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                // The deliverable, criteria and remark rows are written only when their text
                // passes IsNotNullAndWhiteSpace, so those rows disappear from the table when the
                // text is missing.
                if (Model.Project.Deliverable.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable restore
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">项目交付物</td>\n                        <td colspan=\"9\">\n                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 9013, "\"", 9070, 3);
            WriteAttributeValue("", 9022, "convertLinksToHtml(", 9022, 19, true);
#nullable restore
#line (188,79)-(188,108) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
// The ?? "" here makes no difference inside the guarded branch, but it keeps the expression the
// same shape as the target row.
WriteAttributeValue("", 9042, global::System.Text.Json.JsonSerializer.Serialize(Model.Project.Deliverable ?? ""), 9042, 26, false);

#line default
#line hidden
#nullable restore
            WriteAttributeValue("", 9068, ")", 9068, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line (190,25)-(193,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                }

#line default
#line hidden
#nullable restore
            WriteLiteral("\n");
#nullable restore
#line (194,17)-(202,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                if (Model.Project.Criteria.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable restore
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">验收标准</td>\n                        <td colspan=\"9\">\n                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 9414, "\"", 9468, 3);
            WriteAttributeValue("", 9423, "convertLinksToHtml(", 9423, 19, true);
#nullable restore
#line (198,79)-(198,106) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
WriteAttributeValue("", 9443, global::System.Text.Json.JsonSerializer.Serialize(Model.Project.Criteria ?? ""), 9443, 23, false);

#line default
#line hidden
#nullable restore
            WriteAttributeValue("", 9466, ")", 9466, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line (200,25)-(203,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                }

#line default
#line hidden
#nullable restore
            WriteLiteral("\n");
#nullable restore
#line (204,17)-(212,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                if (Model.Project.Remark.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable restore
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">备注</td>\n                        <td colspan=\"9\">\n                            <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 9808, "\"", 9860, 3);
            WriteAttributeValue("", 9817, "convertLinksToHtml(", 9817, 19, true);
#nullable restore
#line (208,79)-(208,106) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
WriteAttributeValue("", 9837, global::System.Text.Json.JsonSerializer.Serialize(Model.Project.Remark ?? ""), 9837, 21, false);

#line default
#line hidden
#nullable restore
            WriteAttributeValue("", 9858, ")", 9858, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                        </td>\n                    </tr>\n");
#nullable restore
#line (210,25)-(213,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                }

#line default
#line hidden
#nullable restore
            // The second table has its own ruler of eight columns with four fixed 150-pixel label
            // columns, so its rows use colspan 7 for full-width cells.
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
#line (235,26)-(235,55) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.Schedule.ResponsiblePersonName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度完成时间</td>\n                    <td>");
#nullable restore
#line (237,26)-(237,75) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   // The schedule's target end time is formatted with the same ToDateString call
                   // as the project's final end date.
                   Write(Model.Schedule.TargetEndTime.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度发起人</td>\n                    <td>");
#nullable restore
#line (239,26)-(239,58) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Model.WorkflowInfo.CreatedByName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    <td class=\"title text-center text-bold\">过程调度发起时间</td>\n                    <td>");
#nullable restore
#line (241,26)-(241,64) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   // CreatedOn is formatted with ToString directly, with no ?., so it is read as a
                   // non-nullable date here.
                   Write(Model.WorkflowInfo.CreatedOn.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable restore
            WriteLiteral(@"</td>
                </tr>
                <tr>
                    <td class=""title text-center text-bold"">当前回执人</td>
                    <td colspan=""7"">");
#nullable restore
#line (244,37)-(244,77) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                               // The receipt holder in this table is read from WorkflowInfo. The
                               // one in the project table is read from ProjectReceiptWorkflowInfo,
                               // so the two can differ.
                               Write(Model.WorkflowInfo.ResponsiblePersonName);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                </tr>\n");
#nullable restore
#line (246,17)-(251,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                // The scheduling-requirement row is written only when Schedule.Remark has text.
                if (Model.Schedule.Remark.IsNotNullAndWhiteSpace())
                {

#line default
#line hidden
#nullable restore
            WriteLiteral("                    <tr>\n                        <td class=\"title text-center text-bold\">调度要求</td>\n                        <td colspan=\"7\">");
#nullable restore
#line (249,42)-(249,72) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                                   // Unlike the other free-text fields, this remark is written as
                                   // encoded plain text and does not go through
                                   // convertLinksToHtml, so links in it stay unclickable.
                                   Write(Model.Schedule.Remark);

#line default
#line hidden
#nullable restore
            WriteLiteral("</td>\n                    </tr>\n");
#nullable restore
#line (251,25)-(254,17) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                }

#line default
#line hidden
#nullable restore
            WriteLiteral("                <tr>\n                    <td class=\"title text-center text-bold\">\n                        反馈\n");
#nullable restore
#line (257,25)-(259,25) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        // The required-field star is shown only when IsDetail is false. The
                        // feedback itself is always shown read-only below.
                        if (!Model.IsDetail)
                        {

#line default
#line hidden
#nullable restore
            WriteLiteral("                            <span class=\"pz_required m-l-xs\">*</span>\n");
#nullable restore
#line (259,25)-(261,25) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        }

#line default
#line hidden
#nullable restore
            WriteLiteral("                    </td>\n                    <td colspan=\"7\">\n                        <pre");
            BeginWriteAttribute("x-html", " x-html=\"", 12103, "\"", 12163, 3);
            WriteAttributeValue("", 12112, "convertLinksToHtml(", 12112, 19, true);
#nullable restore
#line (263,76)-(263,112) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
// The receipt feedback follows the JSON-in-x-html route, so an empty or null ReceiptRemark renders
// convertLinksToHtml("") and leaves the pre element empty.
WriteAttributeValue("", 12132, global::System.Text.Json.JsonSerializer.Serialize(Model.Schedule.ReceiptRemark ?? ""), 12132, 29, false);

#line default
#line hidden
#nullable restore
            WriteAttributeValue("", 12161, ")", 12161, 1, true);
            EndWriteAttribute();
            WriteLiteral(@"></pre>
                    </td>
                </tr>
            </tbody>
        </table>


        <div");
            // x-data is built from four parts. The parts after the first carry a single-space
            // prefix, so HasFlowAttachments = true yields x-data="{ isExpand: true }" and false
            // yields { isExpand: false }.
            BeginWriteAttribute("x-data", " x-data=\"", 12272, "\"", 12341, 4);
            WriteAttributeValue("", 12281, "{", 12281, 1, true);
            WriteAttributeValue(" ", 12282, "isExpand:", 12283, 10, true);
#nullable restore
#line (271,98)-(271,167) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
// The condition chooses the literal strings true and false, which are valid JavaScript booleans.
// Writing the C# bool itself would produce True or False, which Alpine would not read as booleans.
WriteAttributeValue(" ", 12292, Model.HasFlowAttachments ? "true" : "false", 12293, 46, false);

#line default
#line hidden
#nullable restore
            WriteAttributeValue(" ", 12339, "}", 12340, 2, true);
            EndWriteAttribute();
            // The class attribute starts with a newline and indentation in its prefix, which
            // matches the markup layout and has no effect on the result.
            BeginWriteAttribute("class", "\n            class=\"", 12342, "\"", 12458, 3);
            WriteAttributeValue("", 12362, "panel", 12362, 5, true);
            WriteAttributeValue(" ", 12367, "panel-default", 12368, 14, true);
#nullable restore
#line (272,55)-(272,142) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
// The panel gets the hidden class only when there are no flow attachments and the user is not a
// system admin. Admins always see the attachment panel, collapsed if it is empty.
WriteAttributeValue(" ", 12381, Model.HasFlowAttachments || Model.IsSystemAdmin ? string.Empty : "hidden", 12382, 76, false);

#line default
#line hidden
#nullable restore
            EndWriteAttribute();
            WriteLiteral(@">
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
#line (284,9)-(292,9) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
        // The server-side check decides whether the approved-receipt panel exists. The link inside
        // binds to $store.audit, which first holds the schedule_info embedded in the script and is
        // then replaced by getAudit's response.
        if (Model.WorkflowInfo.Data.ScheduleInfo?.ApprovedReceipt.IsNotNullAndWhiteSpace() ?? false)
        {

#line default
#line hidden
#nullable restore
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
#line (301,9)-(313,9) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
        }

#line default
#line hidden
#nullable restore
            WriteLiteral("\n        ");
            // The vc:workflow-logs element is handled by
            // __Generated__WorkflowLogsViewComponentTagHelper, which invokes the WorkflowLogs view
            // component.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "37aab71d8fe665dd362e2356cadc98096c4ea62075762918e624bc045763216239204", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            // The model id is buffered into a string so it can be passed as the component's
            // auditId parameter.
            BeginWriteTagHelperAttribute();
#nullable restore
#line (315,34)-(315,48) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
WriteLiteral(Model.Id);

#line default
#line hidden
#nullable restore
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line (315,61)-(315,83) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
// The current user id is buffered the same way and becomes the userId parameter. Both attributes
// are added to the context, so both reach the component.
WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable restore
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
            // The #workflow and #attachment placeholders stay empty on the server. The footer
            // script mounts client components into them by selector.
            WriteLiteral(@"

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">流程设置</span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <!-- 流程设置 -->
                <div id=""workflow""></div>
            </div>
        </div>
    </div>
</div>

");
    // DefineSection only registers the delegate. Its body runs when the layout renders the footer
    // section, after this main body has been written, and still reads the same Model.
    DefineSection("footer", async ()  =>
    {
        WriteLiteral("\n");
        // This reuses the shared partial tag helper field and execution context. It is safe to do
        // here only because the main body has already called End on its last scope.
        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "37aab71d8fe665dd362e2356cadc98096c4ea62075762918e624bc045763216242183", async() => {
        }
        );
        __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
        __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
        // The partial name comes from __tagHelperAttribute_1, which is a separate static attribute
        // from the one used for the top partial.
        __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;
        __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        if (!__tagHelperExecutionContext.Output.IsContentModified)
        {
            await __tagHelperExecutionContext.SetOutputContentAsync();
        }
        Write(__tagHelperExecutionContext.Output);
        __tagHelperExecutionContext = __tagHelperScopeManager.End();
        WriteLiteral("\n\n<script type=\"text/javascript\">\n    var auditId = '");
#nullable restore
#line (341,21)-(341,31) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
              // Write HTML-encodes the id inside a single-quoted JavaScript string. The same
              // auditId then feeds getAudit, recallAudit, the transfer dialog and both client
              // components.
              Write(Model.Id);

#line default
#line hidden
#nullable restore
        WriteLiteral("\';\n    var schedule_info = ");
#nullable restore
#line (342,26)-(342,53) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                   Write(Html.Raw(Model.Schedule.ToJson().Replace("<", "\\u003c")));

#line default
#line hidden
#nullable restore
        // The audit store starts with the embedded schedule_info so bindings like
        // $store.audit.data.schedule_info.approved_receipt work before getAudit returns. The
        // isDirty store begins false.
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
            editEnable: false,
            enforceDisabled: '");
#nullable restore
#line (355,30)-(355,59) "F:\github\DrabeVex\Views\Shared\Schedule_Details.cshtml"
                        // A C# bool is written as True or False, so the script compares with
                        // 'True'. For a deleted workflow this reads 'True' == 'True', which is
                        // true, and the attachment component is forced disabled.
                        Write(Model.WorkflowInfo.IsDeleted);

#line default
#line hidden
#nullable restore
        WriteLiteral("\' == \'True\'\n        }\n    });\n\n");
        // The workflow component is created read-only with the process-schedule type and the same
        // auditId. init() returns the Alpine state used by the outer div. Its isBusy flag is set
        // before a dialog opens and cleared on confirm, success, failure or cancel, so a second
        // click in between returns early.
        WriteLiteral(@"    var workflowComponent = shared.componentFactory.create({
        selector: '#workflow',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.ProcessSchedule,
            auditId: auditId,
            editEnable: false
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
            // 撤回
            toRecallSend: function (auditId) {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                _self.isBusy = true;
                shared.services.dialogService.show({
                    title: '提示',
                    content: '您确定要撤回吗？',
                    confirmCallback: function () {
                        shared.services.auditService.recallAudit(auditId).then(function () {
                            _self.isBusy = false;
                            alpineBackReturnUrlOr('/works/receipt-sent');
                        }).catch(function (errorResponse) {
                            _self.isBusy = false;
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
                        window.location.href = shared.consts.ROUTE_URLS.RECEIPT_TODO;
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

    // 切换工作流
    function changeWorkflow() {
        var audit = Spruce.store('audit');
        var workflowType = audit.data.schedule_info.approved_receipt.trim()
            ? shared.enums.EWorkflowType.AuditedReceipt   // 已审回执审批流程
            : shared.enums.EWorkflowType.ProcessSchedule;   // 过程调度审批流程
        workflowComponent.changeWorkflow(workflowType);
    }

");
        // The page counts as dirty if the isDirty store or either client component reports unsaved
        // changes.
        WriteLiteral(@"        function getIsDirtySync() {
            return Spruce.store('isDirty')
                || attachmentComponent.getIsDirtySync()
                || workflowComponent.getIsDirtySync();
        }

");
        WriteLiteral(@"        function resetIsDirtySync() {
            Spruce.reset('isDirty', false);
            attachmentComponent.resetIsDirtySync();
            workflowComponent.resetIsDirtySync();
        }

");
        // When getIsDirtySync is true at unload, setting event.returnValue makes the browser show
        // its leave-page confirmation.
        WriteLiteral(@"        window.addEventListener(""beforeunload"", function(event) {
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
        /// <summary>
        /// Properties marked RazorInject are filled by the framework when the page is activated.
        /// They stay at default! until then, so they must not be used from a constructor.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<ProjectScheduleViewModel> Html { get; private set; } = default!;
        #nullable disable
        /// <summary>
        /// A shared, immutable name attribute for the top partial element. It is static because the
        /// value never changes between requests.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0169
        /// <summary>
        /// This buffer holds the string captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute. It is reused for each buffered attribute in turn.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        /// <summary>
        /// Holds the context of whichever tag helper element is currently being processed. Begin
        /// sets it and End restores the outer context.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// The scope manager is created on first access and bound to the page's writing-scope
        /// methods, so the page's Start/EndTagHelperWritingScope handle nested output buffering.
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
        /// Shared by both partial elements. Each use overwrites it with a new instance before
        /// setting Name.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        private __Generated__ProjectFullTreeViewComponentTagHelper __ProjectFullTreeViewComponentTagHelper;
        /// <summary>
        /// The footer partial's name attribute, built once like __tagHelperAttribute_0.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;

        /// <summary>
        /// Matches vc:project-full-tree elements and forwards their attributes as ProjectFullTree
        /// view component parameters.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElement("vc:project-full-tree")]
        public class __Generated__ProjectFullTreeViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            /// <summary>
            /// The view component helper arrives through the constructor and has to be
            /// contextualized with the current ViewContext before each invocation.
            /// </summary>
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__ProjectFullTreeViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            /// <summary>
            /// HtmlAttributeNotBound keeps markup from setting ViewContext, and the ViewContext
            /// attribute has the framework fill it with the current request's context.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBound, global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContext]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// The lower-case property names are the parameter names passed to the view component.
            /// The markup uses the kebab-case forms sign-puid and only-expand-selected.
            /// </summary>
            public global::DrabeVex.Domain.IProjectModel data { get; set; }
            public string signPuid { get; set; }
            public bool onlyExpandSelected { get; set; }

            /// <summary>
            /// Contextualize runs only when the helper implements IViewContextAware. Without it,
            /// the component invocation would have no view context.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                // The component is invoked by its name, ProjectFullTree, with the parameter
                // dictionary built below. The awaited HTML becomes this element's content.
                global::Microsoft.AspNetCore.Html.IHtmlContent content = await __helper.InvokeAsync("ProjectFullTree" , ProcessInvokeAsyncArgs(__context));
                // A null TagName removes the vc:project-full-tree start and end tags, so only the
                // component's HTML reaches the page.
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            /// <summary>
            /// Parameters are added only for attributes that appear on the element. An attribute
            /// left off the markup is simply absent from the dictionary, not passed as null or
            /// false.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> __args = new global::System.Collections.Generic.Dictionary<string, object>();
                // ContainsName checks all attributes on the element, bound or not. With all three
                // present, the dictionary holds data, signPuid and onlyExpandSelected.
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
        /// Matches vc:workflow-logs elements and maps audit-id and user-id to the WorkflowLogs
        /// component's auditId and userId parameters.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElement("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBound, global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContext]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public string auditId { get; set; }
            public string userId { get; set; }

            /// <summary>
            /// Follows the same contextualize-invoke-unwrap sequence as the project tree helper, so
            /// the output is only the WorkflowLogs HTML.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent content = await __helper.InvokeAsync("WorkflowLogs" , ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            /// <summary>
            /// Only attributes present on the element are forwarded. If user-id were left off the
            /// markup, the dictionary would hold auditId alone.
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
