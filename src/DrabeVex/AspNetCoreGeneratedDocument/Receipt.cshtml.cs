/*
 * Renders the read-only receipt page for one project from a ProjectDetailViewModel. It first asks
 * the database for the project's current receipt handler. If the project is missing, it writes a
 * warning and stops. Otherwise it writes a toolbar whose buttons are enabled or disabled by the
 * project's action flags, then collapsible panels for the hierarchy, project info, attachments,
 * approved and related receipts, workflow logs, flow and copy recipients. A footer script section
 * gets the server values and the init() object that the page's x-data and x-init attributes call.
 * The tag-helper blocks share one execution-context field, so each Begin must be matched by its
 * End before the next block starts.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Dynamic;
    using System.Collections.Concurrent;
    using System.Threading.Tasks;
    using Dapper;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Identity;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Infrastructure;
    using Microsoft.AspNetCore.Mvc.Localization;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.Routing;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Options;
    using Microsoft.Extensions.Primitives;
    using DrabeVex;
    using DrabeVex.Database;
    using DrabeVex.Domain;
    using DrabeVex.ViewModels;

#line hidden
    /// <summary>
    /// Each attribute records a SHA-256 checksum of a source view this class renders, so the
    /// hosting layer can match the class to those view files.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"df9da03f14141cd2ce5a51c952601a23e8e383c2e45c3a1e54db286f18104afa", @"/Views/Shared/Receipt.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Receipt.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared_Receipt : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeVex.ViewModels.ProjectDetailViewModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole page in document order, awaiting each tag helper in turn. A null
        /// project ends it early, and then neither the toolbar nor the footer section is written.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\n");
            WriteLiteral("\n");
            WriteLiteral("\n");
#nullable restore
#line 1 "/Views/Shared/Receipt.cshtml"
 
    using IDbConnection conn = _db.GetConnection("Default");
    // Dapper binds @puid from the anonymous object as a command parameter. The using declaration
    // keeps the connection object alive until ExecuteAsync returns. The query uses Model.Puid and
    // runs before the Model.Project null check, so it happens even when the warning branch is
    // taken. When the function yields null, the footer later writes an empty receiptUser string.
    string currentReceiptHandler = await conn.ExecuteScalarAsync<string>("SELECT get_project_receipt_current_handler(@puid)", new { puid = Model.Puid });

#line default
#line hidden
#nullable disable

            WriteLiteral("\n");
#nullable restore
#line 4 "/Views/Shared/Receipt.cshtml"
 // Everything below dereferences Model.Project, so this guard must stay ahead of it.
 if (Model.Project == null)
{

#line default
#line hidden
#nullable disable

            // The alert says, in Chinese, that the project does not exist. It is the only markup
            // written in this case apart from the leading newlines.
            WriteLiteral("    <div class=\"alert alert-warning\" role=\"alert\">项目不存在</div>\n");
#nullable restore
#line 6 "/Views/Shared/Receipt.cshtml"
    return;

}

#line default
#line hidden
#nullable disable

#nullable restore
#line 9 "/Views/Shared/Receipt.cshtml"
// Both flags are set only when the project exists, and this view never reads them itself.
ViewBag.ShowDownTime = true;

#line default
#line hidden
#nullable disable

#nullable restore
#line 10 "/Views/Shared/Receipt.cshtml"
ViewBag.ShowReceiptUser = true;

#line default
#line hidden
#nullable disable

            // x-data="init()" and x-init="initData()" call the functions defined in the footer
            // script, so that section must keep defining both under those names.
            WriteLiteral(@"
<div x-data=""init()"" x-init=""initData()"">
    <div id=""sticky-top"">
        <div class=""page_title_m"">
            <div class=""pull-right hidden-print"">
                <button class=""btn btn-outline-default m-r-md"" onclick=""alpinePrint()"">
                    打印
                </button>
");
#nullable restore
#line 19 "/Views/Shared/Receipt.cshtml"
                 // Every toolbar action has a disabled twin with the same label, so the button row
                 // keeps the same set of buttons whatever the user's rights. Here either the
                 // change flag or the add flag enables the change button.
                 if (Model.Project.Actions.IsCanChange || Model.Project.Actions.IsCanAdd)
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\"");
            // The arguments are the attribute name, its prefix and suffix, their positions in the
            // view source, and the count of values that follow. With three values, "toChange('",
            // the Puid and "');", the result is onclick="toChange('<puid>');".
            BeginWriteAttribute("onclick", " onclick=\"", 993, "\"", 1035, 3);
            WriteAttributeValue("", 1003, "toChange(\'", 1003, 10, true);
#nullable restore
#line 21 "/Views/Shared/Receipt.cshtml"
// The false flag marks this as a non-literal value, so the Puid is HTML-encoded inside the
// attribute.
WriteAttributeValue("", 1013, Model.Project.Puid, 1013, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 1032, "\');", 1032, 3, true);
            EndWriteAttribute();
            WriteLiteral("\n                    x-bind:disabled=\"isBusy\">\n                        变更\n                    </button>\n");
#nullable restore
#line 25 "/Views/Shared/Receipt.cshtml"
                }
                else
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\" disabled>\n                        变更\n                    </button>\n");
#nullable restore
#line 30 "/Views/Shared/Receipt.cshtml"
                }

#line default
#line hidden
#nullable disable

            WriteLiteral("\n");
#nullable restore
#line 32 "/Views/Shared/Receipt.cshtml"
                 // This button uses x-on:click, not onclick, because toTurn is a method of the
                 // init() object. toChange and toAuthProject are global functions.
                 if (Model.Project.Actions.IsCanTurnReceipt)
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\"");
            // Three values build x-on:click="toTurn('<workflow id>');", so isAuditTransfer is
            // undefined and the dialog gets the plain transfer title.
            BeginWriteAttribute("x-on:click", " x-on:click=\"", 1495, "\"", 1551, 3);
            WriteAttributeValue("", 1508, "toTurn(\'", 1508, 8, true);
#nullable restore
#line 34 "/Views/Shared/Receipt.cshtml"
WriteAttributeValue("", 1516, Model.Project.ReceiptWorkflowId, 1516, 32, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 1548, "\');", 1548, 3, true);
            EndWriteAttribute();
            WriteLiteral("\n                    x-bind:disabled=\"isBusy\">\n                        转办\n                    </button>\n");
#nullable restore
#line 38 "/Views/Shared/Receipt.cshtml"
                }
                else
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\" disabled>\n                        转办\n                    </button>\n");
#nullable restore
#line 43 "/Views/Shared/Receipt.cshtml"
                }

#line default
#line hidden
#nullable disable

            WriteLiteral("\n                <!--TODO:缩小授权查看的规模-->\n                <!-- 非归档模式下，展示授权查看按钮 -->\n");
#nullable restore
#line 46 "/Views/Shared/Receipt.cshtml"
                 // ViewBag.ArchivedOn is dynamic. Both an unset entry and an explicit null count
                 // as not archived, and then the viewer-rights flag also has to be set.
                 if (ViewBag.ArchivedOn == null && Model.Project.Actions.IsCanChangeProjectViewer)
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\"");
            BeginWriteAttribute("onclick", " onclick=\"", 2128, "\"", 2175, 3);
            WriteAttributeValue("", 2138, "toAuthProject(\'", 2138, 15, true);
#nullable restore
#line 48 "/Views/Shared/Receipt.cshtml"
WriteAttributeValue("", 2153, Model.Project.Puid, 2153, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 2172, "\');", 2172, 3, true);
            EndWriteAttribute();
            WriteLiteral("\n                    x-bind:disabled=\"isBusy\">\n                        授权查看\n                    </button>\n");
#nullable restore
#line 52 "/Views/Shared/Receipt.cshtml"
                }
                else
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\" disabled>\n                        授权查看\n                    </button>\n");
#nullable restore
#line 57 "/Views/Shared/Receipt.cshtml"
                }

#line default
#line hidden
#nullable disable

            WriteLiteral("\n");
#nullable restore
#line 59 "/Views/Shared/Receipt.cshtml"
                 // The scheduling check depends only on the action flag, not on archive state.
                 if (Model.Project.Actions.IsCanSchedule)
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\"");
            BeginWriteAttribute("x-on:click", " x-on:click=\"", 2636, "\"", 2682, 3);
            WriteAttributeValue("", 2649, "toScheduleProject(\'", 2649, 19, true);
#nullable restore
#line 61 "/Views/Shared/Receipt.cshtml"
// This argument comes from Model.Puid, not Model.Project.Puid as the change and authorize buttons
// use.
WriteAttributeValue("", 2668, Model.Puid, 2668, 11, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 2679, "\');", 2679, 3, true);
            EndWriteAttribute();
            WriteLiteral("\n                    x-bind:disabled=\"isBusy\">\n                        过程调度\n                    </button>\n");
#nullable restore
#line 65 "/Views/Shared/Receipt.cshtml"
                }
                else
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <button class=\"btn btn-outline-default m-r-md\" disabled>\n                        过程调度\n                    </button>\n");
#nullable restore
#line 70 "/Views/Shared/Receipt.cshtml"
                }

#line default
#line hidden
#nullable disable

            WriteLiteral("                <!-- 非归档模式下，展示删除按钮 -->\n");
#nullable restore
#line 72 "/Views/Shared/Receipt.cshtml"
                 // The delete button exists only in a template driven by hasDeletePermission. That
                 // flag starts false and turns true only after getDeletePermission resolves, so
                 // the button appears later, if at all.
                 if (ViewBag.ArchivedOn == null)
                {

#line default
#line hidden
#nullable disable

            WriteLiteral("                    <template x-if=\"hasDeletePermission\">\n                        <button class=\"btn btn-outline-danger\" x-on:click=\"toDelete();\">\n                            删除\n                        </button>\n                    </template>\n");
#nullable restore
#line 78 "/Views/Shared/Receipt.cshtml"
                }

#line default
#line hidden
#nullable disable

            WriteLiteral("                <!--TODO:实现沟通-->\n");
#nullable restore
#line 80 "/Views/Shared/Receipt.cshtml"
                 // The Menu entry is dynamic, so this comparison runs at runtime. Any other value,
                 // or none, leaves out the back link.
                 if (@ViewBag.Menu == "work-center")
                {

#line default
#line hidden
#nullable disable

            // alpineBackReturnUrlOr receives the work-center list path as its fallback target.
            WriteLiteral("                    <a class=\"btn btn-outline-default m-l-md\" onclick=\"alpineBackReturnUrlOr(\'/works/project-issue-sent\');\">\n                        <i class=\"lean-icon left-s-line m-r-xs\"></i>返回\n                    </a>\n");
#nullable restore
#line 83 "/Views/Shared/Receipt.cshtml"
                }

#line default
#line hidden
#nullable disable

            WriteLiteral(@"            </div>
            <div class=""title"">
                <text>查看项目回执信息</text>
            </div>
        </div>
    </div>

    <div class=""m m-b-xl"">
");
#nullable restore
#line 91 "/Views/Shared/Receipt.cshtml"
         // The hierarchy panel appears only when the project's own rule accepts the model's
         // HideProjectFullTree setting.
         if (Model.Project.ShouldShowProjectFullTree(Model.HideProjectFullTree))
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
            // Opens a tag-helper scope for the project-full-tree element. The string names this
            // element occurrence, and the empty lambda means it has no child content.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-full-tree", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "df9da03f14141cd2ce5a51c952601a23e8e383c2e45c3a1e54db286f18104afa14933", async() => {
            }
            );
            // CreateTagHelper builds the helper through dependency injection, which supplies its
            // IViewComponentHelper constructor argument.
            __ProjectFullTreeViewComponentTagHelper = CreateTagHelper<__Generated__ProjectFullTreeViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ProjectFullTreeViewComponentTagHelper);
#nullable restore
#line 98 "/Views/Shared/Receipt.cshtml"
            // Sets the helper property for the call, and the next line records the attribute.
            __ProjectFullTreeViewComponentTagHelper.data = Model.Project;

#line default
#line hidden
#nullable disable
            // Registering the attribute is what makes "data" appear in AllAttributes.
            // ProcessInvokeAsyncArgs passes only registered names on to the view component.
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ProjectFullTreeViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Starts buffering output so the next write becomes the sign-puid string, not page
            // output.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 99 "/Views/Shared/Receipt.cshtml"
                                        // WriteLiteral puts the Puid into the buffer without HTML
                                        // encoding.
                                        WriteLiteral(Model.Project.Puid);

#line default
#line hidden
#nullable disable
            // Ends the buffer and returns the collected text as the attribute string.
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __ProjectFullTreeViewComponentTagHelper.signPuid = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("sign-puid", __ProjectFullTreeViewComponentTagHelper.signPuid, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
#nullable restore
#line 99 "/Views/Shared/Receipt.cshtml"
                                                                                      // Always asks the tree to expand only the selected
                                                                                      // branch.
                                                                                      __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected = true;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("only-expand-selected", __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Runs ProcessAsync of each registered helper on this context.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // Both view-component helpers set their content themselves. This fallback fills in the
            // empty child content only if a helper left the output untouched.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End restores the enclosing context. Without it, the shared field would still point
            // at this element when the next block begins.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n                </div>\n            </div>\n");
#nullable restore
#line 102 "/Views/Shared/Receipt.cshtml"
        }

#line default
#line hidden
#nullable disable

            WriteLiteral("\n        ");
            // A self-closing partial tag with no child content.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "df9da03f14141cd2ce5a51c952601a23e8e383c2e45c3a1e54db286f18104afa17696", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // The partial name comes from the static attribute field, so each render reuses the
            // same TagHelperAttribute instance.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
#nullable restore
#line 104 "/Views/Shared/Receipt.cshtml"
            // The partial renders with Model.Project as its model instead of the page's whole view
            // model.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model = (Model.Project);

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("model", __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // Each panel's visibility and expansion comes from init() fields. The isShow* flags
            // start false and are set in getAudit, so panels appear only after the audit loads.
            WriteLiteral(@"

        <div x-show=""isShowAttachment"" class=""panel panel-default"">
            <div x-on:click=""isExpandAttachment = !isExpandAttachment""
                class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpandAttachment"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpandAttachment"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">回执附件</span>

            </div>
            <div class=""panel-body no-wrapper"" x-show=""isExpandAttachment"">
                <div id=""attachment""></div>
            </div>
        </div>

        <div class=""panel panel-default""
            x-show=""audit.data && audit.data.receipt_data && audit.data.receipt_data.approved_receipt"">
            <div x-on:click=""isExpandApprovedReceipt = !isExpandApprovedReceipt""
                class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
           ");
            WriteLiteral(@"         <i x-show=""isExpandApprovedReceipt"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpandApprovedReceipt"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>

                <span class=""panel-title"">已审回执 <span style=""font-size:12px;"">(此项目已有相关回执审批，详见链接)</span></span>
            </div>
            <div class=""panel-body"" x-show=""isExpandApprovedReceipt"">
                <a target=""_blank"" class=""btn btn-link no-padder"" x-bind:href=""audit.data.receipt_data.approved_receipt""
                    x-text=""audit.data.receipt_data.approved_receipt""></a>
            </div>
        </div>

        <div x-show=""isShowConnectReceipts"" class=""panel panel-default"">
            <div x-on:click=""isExpandConnectReceipts = !isExpandConnectReceipts""
                class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpandConnectReceipts"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExp");
            WriteLiteral(@"andConnectReceipts"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">关联回执 <span style=""font-size:12px;"">(如下项目与本次回执项目类似，责任人申请一并提交回执)</span></span>
            </div>
            <div class=""panel-body no-wrapper"" x-show=""isExpandConnectReceipts"">
                <div id=""relativeTask""></div>
            </div>
        </div>

        ");
            // The workflow-logs block follows the same Begin, create, set attributes, run, write
            // and End order as the hierarchy block.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "df9da03f14141cd2ce5a51c952601a23e8e383c2e45c3a1e54db286f18104afa21890", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 152 "/Views/Shared/Receipt.cshtml"
                            // The receipt workflow id is written unencoded into the audit-id
                            // buffer.
                            WriteLiteral(Model.Project.ReceiptWorkflowId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 153 "/Views/Shared/Receipt.cshtml"
                      // The current user id goes into user-id the same way.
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
            WriteLiteral(@"

        <div x-show=""isShowFlow"" class=""panel panel-default no-print-page-break position-relative"">
            <div x-on:click=""isExpandFlow = !isExpandFlow"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpandFlow"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpandFlow"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">流程设置</span>
            </div>
            <div class=""panel-body"" x-show=""isExpandFlow"">
");
#nullable restore
#line 165 "/Views/Shared/Receipt.cshtml"
                 // ViewBag.IsAdminCanTransfer is dynamic. Only a true value passes, and null,
                 // false or a missing entry all leave out the menu. The template inside then
                 // applies a further status and deletion check in the browser.
                 if (ViewBag.IsAdminCanTransfer == true)
                {

#line default
#line hidden
#nullable disable

            WriteLiteral(@"                    <template x-if=""audit.status === 10 && !audit.is_deleted"">
                        <div class=""btn-group pull-right hidden-print panel-header-right-actions"">
                            <button class=""btn btn-sm dropdown-toggle no-border"" type=""button"" data-toggle=""dropdown""
                                aria-haspopup=""true"" aria-expanded=""false"" x-on-click=""preventDefault()"">
                                <span class=""lean-icon more-fill""></span>
                            </button>
                            <ul class=""dropdown-menu disabled"">
                                <li");
            // Four values: "toTurn('", the workflow id, "'," and "true)". The last has a space
            // prefix, so the result is toTurn('<id>', true), which gives the admin dialog title.
            BeginWriteAttribute("x-on:click", " x-on:click=\"", 8905, "\"", 8966, 4);
            WriteAttributeValue("", 8918, "toTurn(\'", 8918, 8, true);
#nullable restore
#line 170 "/Views/Shared/Receipt.cshtml"
WriteAttributeValue("", 8926, Model.Project.ReceiptWorkflowId, 8926, 32, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8958, "\',", 8958, 2, true);
            WriteAttributeValue(" ", 8960, "true)", 8961, 6, true);
            EndWriteAttribute();
            WriteLiteral(">\n                                    <a>\n                                        <i class=\"fa fa-send-o m-r-xs\"></i>当前审批转办\n                                    </a>\n                                </li>\n                            </ul>\n                        </div>\n                    </template>\n");
#nullable restore
#line 178 "/Views/Shared/Receipt.cshtml"
                }

#line default
#line hidden
#nullable disable

            WriteLiteral(@"                <div id=""workflowComponent""></div>
            </div>
        </div>

        <div x-show=""isShowCopyInfos"" class=""panel panel-default"">
            <div x-on:click=""isExpandCopyInfos = !isExpandCopyInfos"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpandCopyInfos"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpandCopyInfos"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">抄送</span>
            </div>
            <div class=""panel-body"" x-show=""isExpandCopyInfos"">
                <div id=""copyInfo""></div>
            </div>
        </div>
    </div>
</div>

");
            // Registers the footer section for the layout to render. Because it is defined after
            // the null-project return, a missing project leaves it undefined.
            DefineSection("footer", async() => {
                WriteLiteral(@"
<script type=""text/javascript"">
    var receiptUser = '");
#nullable restore
#line 207 "/Views/Shared/Receipt.cshtml"
                   // Write HTML-encodes the handler id into a single-quoted script string. turn
                   // later passes it as userId to the transfer dialog.
                   Write(currentReceiptHandler);

#line default
#line hidden
#nullable disable
                WriteLiteral("';\n    var auditId = \'");
#nullable restore
#line 208 "/Views/Shared/Receipt.cshtml"
              Write(Model.Project.ReceiptWorkflowId);

#line default
#line hidden
#nullable disable
                WriteLiteral("\';\n    var EAuditStatus = shared.enums.EAuditStatus;\n    var projectId = \'");
#nullable restore
#line 210 "/Views/Shared/Receipt.cshtml"
                Write(Model.Project.Id);

#line default
#line hidden
#nullable disable
                WriteLiteral("\';\n    var projectTitle = ");
#nullable restore
#line 211 "/Views/Shared/Receipt.cshtml"
                            // Json.Serialize produces a complete quoted script literal, so this
                            // value, unlike its neighbours, is not wrapped in quotes here.
                            Write(Json.Serialize(Model.Project.Title));

#line default
#line hidden
#nullable disable
                WriteLiteral(";\n    var projectItemType = \'");
#nullable restore
#line 212 "/Views/Shared/Receipt.cshtml"
                     // Written inside quotes and used, with projectId, by deleteProject.
                     Write(Model.Project.ItemType);

#line default
#line hidden
#nullable disable
                // The attachment component is created right away, with editing off. The auditId it
                // receives can be empty.
                WriteLiteral(@"';

    // 附件组件
    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false,
            enforceDisabled: '");
#nullable restore
#line 220 "/Views/Shared/Receipt.cshtml"
                        // A bool writes as True or False, so the script compares it with 'True'.
                        // For example, HideProjectFullTree = true gives 'True' == 'True', which is
                        // true.
                        Write(Model.HideProjectFullTree);

#line default
#line hidden
#nullable disable
                // The workflow and copy components are built as the script loads. The
                // related-receipt component waits for initRelativTaskComponent, which getAudit
                // calls.
                WriteLiteral(@"' == 'True'
        }
    });

    // 工作流组件
    var workflowComponent = shared.componentFactory.create({
        selector: '#workflowComponent',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.Receipt,
            auditId: auditId
        }
    });

    // #region 关联回执
    // 初始化关联回执组件
    var relativeTaskComponent;
    function initRelativTaskComponent(auditId, type, editEnable) {
        relativeTaskComponent = shared.componentFactory.create({
            selector: '#relativeTask',
            component: 'RelativeTask',
            data: {
                auditId: auditId,
                type: type,
                editEnable: editEnable
            }
        });
    }

    // 抄送
    var copyInfoComponent = shared.componentFactory.create({
        selector: '#copyInfo',
        component: 'CopyInfo',
        data: {
            auditId: auditId
        }
    });

    // 授权查看
    function toAuthProject(projectPuid) {
        shared.services.authService.show(projec");
                // escapeHtml replaces & first, so the entities added by the later replacements are
                // not escaped again. For example, a<b becomes a&lt;b, not a&amp;lt;b.
                WriteLiteral(@"tPuid);
    }

    // 变更
    function toChange(projectPuid) {
        shared.services.auditService.toProjectChangeNew([projectPuid]);
    }

    // 文本转为 HTML 显示
    function escapeHtml(text) {
        return String(text == null ? '' : text)
            .replace(/&/g, '&amp;')
            .replace(/</g, '&lt;')
            .replace(/>/g, '&gt;')
            .replace(/""/g, '&quot;')
            .replace(/'/g, '&#39;');
    }

    // 删除
    function deleteProject() {
        shared.services.projectService.deleteProject(projectId, projectItemType).then(function () {
            alpineBackReturnUrlOr('/projects');
        });
    }

    function init() {
        return {
            isBusy: false,
            isExpand: true,
            isShowFlow: false,
            isExpandFlow: true,
            isShowCopyInfos: false,
            isExpandCopyInfos: true,
            isShowAttachment: false,
            isExpandAttachment: true,
            isExpandApprovedReceipt: true,
            isShowConnectReceipts: false,
            isExpandConnectReceipts: true,
            hasDeletePermission: false,
            days: 0,
            scheduleRole: '',
            audit: {
                data: {
                    receipt_data: {
                        complete_type: -1,
                        del");
                // initData starts the three requests without awaiting them, so they can finish in
                // any order, and each writes only its own fields.
                WriteLiteral(@"ay_end_time: '',
                        receipt_explain: ''
                    }
                }
            },
            initData: function () {
                this.getAudit();
                this.getDeletePermission();
                this.getScheduleConfig();
            },
            getAudit: function () {
                var _self = this;
                if (auditId) {
                    shared.services.auditService.getAudit(auditId).then(function (audit) {
                        _self.audit = audit;
                        _self.isShowCopyInfos = audit.data.copy_infos && ((audit.data.copy_infos.items && audit.data.copy_infos.items.length > 0) || (audit.data.copy_infos.org_items && audit.data.copy_infos.org_items.length > 0));
                        _self.isShowFlow = audit.flow != null && (audit.status == EAuditStatus.Reviewing || audit.status == EAuditStatus.Approved || audit.status == EAuditStatus.Rejected);    // 审批中 || 通过 || 驳回
                        _self.isShowAttachment = (audit.sta");
                // Attachments show for reviewing, approved and rejected audits. The flow also
                // needs a non-null flow. Related receipts show when connected ids exist, or for a
                // reviewing or approved audit that is itself connected. When auditId is empty,
                // none of this runs and every isShow* flag stays false.
                WriteLiteral(@"tus == EAuditStatus.Reviewing || audit.status == EAuditStatus.Approved || audit.status == EAuditStatus.Rejected);

                        // 调整关联回执展示逻辑，主流程和子流程都需要展示
                        _self.isShowConnectReceipts = (audit.connected_audit_ids && audit.connected_audit_ids.length > 0) || ((audit.status == EAuditStatus.Reviewing || audit.status == EAuditStatus.Approved) && audit.is_connected);
                        // 初始化关联回执
                        initRelativTaskComponent(audit.id, audit.data.receipt_data.complete_type, false);
                    });
                }
            },
            // 获取删除权限
            getDeletePermission: function () {
                var _self = this;
                shared.services.permissionService
                    .getCurrentCertainPermissionOptionValue('批量删除')
                    .then(function (hasDeletePermission) {
                        _self.hasDeletePermission = hasDeletePermission;
                    });
            },
            getScheduleConfig: funct");
                // getScheduleConfig uses an arrow function so that this still means the component
                // when days and scheduleRole are set. toScheduleProject reads both in its dialog
                // remark.
                WriteLiteral("ion() {\n                return axios.get(\'/api/configs/schedule-options\').then(res => {\n                    this.days = res.data.days;\n                    this.scheduleRole = res.data.default_role_name;\n                });\n            },\n            toDelete: function () {\n                var hasChildren = \'True\' == \'");
#nullable restore
#line 335 "/Views/Shared/Receipt.cshtml"
                              // HasChildren writes as True or False, so hasChildren is true only
                              // for True.
                              Write(Model.Project.HasChildren);

#line default
#line hidden
#nullable disable
                // The title is escaped before it goes into the dialog content. Only confirming
                // calls deleteProject, which returns to /projects after the delete resolves.
                WriteLiteral(@"';
                var titleHtml = escapeHtml(projectTitle);
                var content = hasChildren ? `您确定要删除『 ${titleHtml} 』及其子项目吗？` : `您确定要删除『 ${titleHtml} 』项目吗？`;
                shared.services.dialogService.show({
                    title: '提示',
                    content: content,
                    confirmCallback: function () {
                        deleteProject();
                    },
                });
            },
            toTurn: function(auditId, isAuditTransfer) {
");
                // toTurn only forwards to turn, so the buttons and the admin menu item share the
                // busy guard.
                WriteLiteral(@"                this.turn(auditId, isAuditTransfer);
            },
            turn: function (auditId, isAuditTransfer) {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                _self.isBusy = true;
                var transferTitle = isAuditTransfer ? '当前审批转办' : '转办';
                shared.services.turnService.show({
                    auditId: auditId,
                    userId: receiptUser,
                    title: transferTitle,
                    callback: function () {
                        _self.isBusy = false;
                        location.reload();
                    },
                    cancelCallback: function () {
                        _self.isBusy = false;
                    }
                });
            },
            // 过程调度
            toScheduleProject: function (projectPuid) {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
   ");
                // isBusy blocks a second scheduling dialog while one is open. Both callbacks clear
                // it, and confirming goes to the new-schedule page for the given Puid.
                WriteLiteral(@"             _self.isBusy = true;
                shared.services.dialogService.show({
                    type: 'primary',
                    title: '确定要进行过程调度吗？',
                    remark: `(默认调度本项目${this.scheduleRole}，调度时间为当前时间向后${this.days}天，人和时间均可调整)`,
                    confirmCallback: function () {
                        _self.isBusy = false;
                        window.location.href = '/works/new-schedule/' + projectPuid;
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
        /// <summary>
        /// Each RazorInject property is filled from dependency injection before the page runs. _db
        /// provides the connection used at the top of ExecuteAsync.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public DrabeVex.Database.IDbContext _db { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        /// <summary>
        /// Json serializes the project title for the footer script.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<DrabeVex.ViewModels.ProjectDetailViewModel> Html { get; private set; }
        /// <summary>
        /// A single runner executes every tag helper on this page.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private __Generated__ProjectFullTreeViewComponentTagHelper __ProjectFullTreeViewComponentTagHelper;
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        /// <summary>
        /// Holds the current element's context between a Begin and its End. Both blocks reuse it.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Holds the last buffered attribute string until it is copied into a helper property.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Created on first use with the page's writing-scope callbacks, so a Begin can
                // redirect output into buffers and an End can restore it.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        /// <summary>
        /// Static and read-only, so every render of this page uses one attribute naming the
        /// _NormalProjectInfo partial.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_NormalProjectInfo", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Handles vc:project-full-tree elements by rendering the ProjectFullTree view component in
        /// their place.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElement("vc:project-full-tree")]
        public class __Generated__ProjectFullTreeViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            /// <summary>
            /// Set once in the constructor and used for each invocation.
            /// </summary>
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__ProjectFullTreeViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            /// <summary>
            /// ViewContext is set by the framework and never read from markup. ProcessAsync hands
            /// it to the helper.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute, global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public DrabeVex.Domain.IProjectModel data { get; set; }
            public string signPuid { get; set; }
            public bool onlyExpandSelected { get; set; }

            /// <summary>
            /// The helper must be contextualized with the current ViewContext before InvokeAsync.
            /// Setting TagName to null drops the wrapper element, so only the component's HTML is
            /// written.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var content = await __helper.InvokeAsync("ProjectFullTree", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

#pragma warning disable 1998
            /// <summary>
            /// Passes only the attributes written on the element, under their property names. For
            /// example, sign-puid becomes the signPuid key, and an omitted attribute leaves its key
            /// out.
            /// </summary>
            private System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new System.Collections.Generic.Dictionary<string, object>();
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
#pragma warning restore 1998
        }
        /// <summary>
        /// Handles vc:workflow-logs elements by rendering the WorkflowLogs view component in their
        /// place.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElement("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute, global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public string auditId { get; set; }
            public string userId { get; set; }

            /// <summary>
            /// Same steps as the hierarchy helper: contextualize, invoke, then replace the element
            /// with the result.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var content = await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

#pragma warning disable 1998
            /// <summary>
            /// Maps audit-id to auditId and user-id to userId, and only for attributes present on
            /// the element.
            /// </summary>
            private System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new System.Collections.Generic.Dictionary<string, object>();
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
#pragma warning restore 1998
        }
    }
}
#pragma warning restore 1591
