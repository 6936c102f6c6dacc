/*
 * Renders the approval detail page for a project change. ExecuteAsync writes the markup top to
 * bottom, filling in values from ProjectChangeViewModel, and runs two view-component tag helpers.
 * Each helper passes its bound properties to IViewComponentHelper and puts the returned HTML where
 * its own tag stood. A footer section adds a partial view and an inline script that builds client
 * components, a shared store and the functions that load, save, submit and recall the audit. All
 * tag helper runs share one execution context field and a lazily built scope manager, so each
 * Begin must be closed by End before the next run starts.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.CompilerServices;
    using System.Security.Claims;
    using System.Text.Encodings.Web;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore;
    using Microsoft.AspNetCore.Builder;
#nullable restore
#line 1 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
using DrabeVex;

#line default
#line hidden
#nullable disable
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Abstractions;
    using Microsoft.AspNetCore.Mvc.Controllers;
    using Microsoft.AspNetCore.Mvc.Core;
    using Microsoft.AspNetCore.Mvc.Diagnostics;
    using Microsoft.AspNetCore.Mvc.Infrastructure;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.Routing;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    using Microsoft.AspNetCore.Mvc.ViewComponents;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Routing;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime;
    using Microsoft.AspNetCore.Razor.Hosting;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using System.Text.Encodings.Web;
    using Microsoft.AspNetCore.Razor.TagHelpers;
    /// <summary>
    /// CreateNewOnMetadataUpdate makes hot reload build a new type instead of patching this one,
    /// the checksum attributes tie the class to its two view sources, and the identifier gives the
    /// view path that view lookup matches against.
    /// </summary>
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"268970f46f343b41729d899e418e2a04f491e8d10bcec4f7b38a1e05b79926a9", @"/Views/WorkPages/Change_Details.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/WorkPages/Change_Details.cshtml")]
    internal sealed class Views_WorkPages_Change_Details : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeVex.Models.ProjectChangeViewModel>
    {
        /// <summary>
        /// Static and reused on every render: the footer's partial tag helper reads its Value as
        /// the partial name and also registers it as a context attribute.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Holds only the latest instance; ExecuteAsync replaces it with a new one from
        /// CreateTagHelper on each render.
        /// </summary>
        private __Generated__ChangeProjectsDiffViewComponentTagHelper __ChangeProjectsDiffViewComponentTagHelper;
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        /// <summary>
        /// Replaced by each scope Begin and restored by the matching End, so a nested scope hands
        /// the outer context back when it closes.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Carries the rendered text of one tag helper attribute from EndWriteTagHelperAttribute to
        /// the property it is assigned to.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// The getter builds the manager on first use and passes the page's writing-scope
        /// delegates, so tag helper child content is buffered apart from the main output.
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
        /// Used only inside the footer section delegate, which runs later than the rest of
        /// ExecuteAsync.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
#pragma warning disable 1998
        /// <summary>
        /// Writes the page in document order; the footer section is only registered here and its
        /// body runs when the layout renders it.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 5 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
  
    // ViewBag values are shared with the layout and partials of the same request, so these must be
    // set before any of them read the menu keys.
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "project-changes";

#line default
#line hidden
#nullable disable
            // The root Alpine scope comes from initRootAlpine in the footer script, and x-init
            // loads the audit as soon as Alpine starts. The whole area hides while the
            // isShowingModal store flag is true, which the change projects component sets through
            // its showingModalCallback.
            WriteLiteral("<div x-data=\"initRootAlpine()\" x-init=\"getAudit()\" x-show=\"!$store.isShowingModal\">\n    <div id=\"sticky-top\">\n        <div class=\"page_title_m\">\n            <div class=\"pull-right hidden-print\">\n                <button class=\"btn btn-outline-default m-r\" onclick=\"alpinePrint()\">\n                    打印\n                </button>\n");
#nullable restore
#line 17 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
                 // The recall button is emitted only while the workflow status is Reviewing.
                 // toRecallSend is still defined in the script, but nothing else in this page
                 // calls it.
                 if (Model.WorkflowInfo.Status == AuditStatus.Reviewing)
                {

#line default
#line hidden
#nullable disable
            // The button is disabled while isBusy is true, which toRecallSend raises before its
            // dialog opens and clears on success, failure or cancel.
            WriteLiteral("                    <button class=\"btn btn-outline-primary m-r\" x-bind:disabled=\"isBusy\" x-on:click=\"toRecallSend()\">撤回</button>\n");
#nullable restore
#line 19 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                <a class=\"btn btn-outline-default\"");
            // The arguments are the attribute name, its prefix and the prefix position, the suffix
            // and its position, and the count of value parts (3 here: the function-call start, the
            // URL and the closing "')").
            BeginWriteAttribute("onclick", " onclick=\"", 711, "\"", 769, 3);
            WriteAttributeValue("", 721, "alpineBackReturnUrlOr(\'", 721, 23, true);
#nullable restore
#line 20 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
// The false flag marks a non-literal value, which gets HTML-encoded before it is written, whereas
// the true parts around it are written as they stand.
WriteAttributeValue("", 744, Model.DefaultReturnUrl, 744, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 767, "\')", 767, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\n                    <i class=\"lean-icon left-s-line m-r-xs\"></i>返回\n                </a>\n            </div>\n            <div class=\"title with-mark\">\n                <span class=\"bill-title\">项目变更审批</span>");
#nullable restore
#line 25 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
                                               // Write HTML-encodes the title, so markup in it
                                               // shows as text next to the fixed heading span.
                                               Write(Model.WorkflowInfo.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n            </div>\n        </div>\n    </div>\n        <div class=\"wrapper\" style=\"padding-bottom:0;\">\n");
#nullable restore
#line 29 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
             // When the check fails, nothing up to the matching closing brace is written, so the
             // whole reason panel is absent from the page rather than hidden.
             if (Model.WorkflowInfo.Data.ModifiedReason.IsNotNullAndWhiteSpace())
            {

#line default
#line hidden
#nullable disable
            // The panel starts expanded, and its local convertLinksToHtml forwards to the shared
            // common service so the x-html expression below can call it inside this scope.
            WriteLiteral("                <div x-data=\"{ isExpand: true,convertLinksToHtml: function (text) {return shared.services.commonService.convertLinksToHtml(text);} }\" class=\"panel panel-default\">\n                    <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                        <span class=\"m-r-sm\">\n                            <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                            <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                        </span>\n                        <span class=\"panel-title\">变更说明</span>\n                    </div>\n               \n                    <div class=\"panel-body\" x-show=\"isExpand\">\n                        <pre");
            // Three parts build the x-html expression: the call prefix, the doubly encoded reason,
            // and the closing "')".
            BeginWriteAttribute("x-html", " x-html=\"", 1940, "\"", 2010, 3);
            WriteAttributeValue("", 1949, "convertLinksToHtml('", 1949, 20, true);
#nullable restore
#line 38 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
// The reason is HTML-encoded first and then JavaScript-encoded, because it lands inside a
// single-quoted JS literal that Alpine evaluates and then renders with x-html. The JS step escapes
// the ampersands, quotes and newlines that the HTML step produces. This keeps the literal intact
// and stops the browser from decoding the entities while it parses the attribute. The text
// therefore reaches x-html still entity-encoded. For example, a reason of "<b>" arrives as
// "&lt;b&gt;" and shows as the literal text "<b>", not as bold markup.
WriteAttributeValue("", 1969, JavaScriptEncoder.Default.Encode(HtmlEncoder.Default.Encode(Model.WorkflowInfo.Data.ModifiedReason)), 1969, 39, false);

#line default
#line hidden
#nullable disable
            // Closes both the single-quoted JS literal and the function call opened by the first
            // part.
            WriteAttributeValue("", 2008, "')", 2008, 2, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n                    </div>\n                </div>\n");
#nullable restore
#line 41 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("\n            ");
            // The tag has no body, so the child content delegate is empty; the long string gives
            // this tag instance a unique id within the page.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:change-projects-diff", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "268970f46f343b41729d899e418e2a04f491e8d10bcec4f7b38a1e05b79926a98656", async() => {
            }
            );
            // CreateTagHelper builds the instance through the page's tag helper factory, which is
            // how its constructor receives an IViewComponentHelper.
            __ChangeProjectsDiffViewComponentTagHelper = CreateTagHelper<__Generated__ChangeProjectsDiffViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ChangeProjectsDiffViewComponentTagHelper);
#nullable restore
#line 43 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
// The whole WorkflowInfo object, an AuditModel, is handed to the view component, not a copy of
// selected fields.
__ChangeProjectsDiffViewComponentTagHelper.data = Model.WorkflowInfo;

#line default
#line hidden
#nullable disable
            // Registering the attribute is what makes ContainsName("data") true in
            // ProcessInvokeAsyncArgs; without it the component would be invoked with no data
            // argument.
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ChangeProjectsDiffViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // The runner calls ProcessAsync on every tag helper added to the context, here only
            // the one above.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // Only when the helper left its content untouched is the (empty) child content
            // rendered into the output.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Because ProcessAsync sets TagName to null, this writes only the component's HTML and
            // no wrapping element.
            Write(__tagHelperExecutionContext.Output);
            // End pops this scope; at top level the restored context is whatever was there before
            // Begin.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n        </div>\n\n    <div class=\"wrapper m-b-lg\" style=\"padding-top:0;\">\n\n        <div");
            // Four parts build a small Alpine object, so the attachment panel starts expanded only
            // when the model reports flow attachments. For example, HasFlowAttachments false
            // yields "{ isExpand: false }".
            BeginWriteAttribute("x-data", " x-data=\"", 2260, "\"", 2329, 4);
            WriteAttributeValue("", 2269, "{", 2269, 1, true);
            WriteAttributeValue(" ", 2270, "isExpand:", 2271, 10, true);
#nullable restore
#line 50 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
// Writes the words true or false, which Alpine then reads as a JS boolean.
WriteAttributeValue(" ", 2280, Model.HasFlowAttachments ? "true" : "false", 2281, 46, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue(" ", 2327, "}", 2328, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 2330, "\"", 2434, 3);
            WriteAttributeValue("", 2338, "panel", 2338, 5, true);
            WriteAttributeValue(" ", 2343, "panel-default", 2344, 14, true);
#nullable restore
#line 50 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
// The panel gets the hidden class only when there are no flow attachments and the user is not a
// system admin. For example, an admin with no attachments sees the panel, collapsed by the x-data
// above.
WriteAttributeValue(" ", 2357, Model.HasFlowAttachments || Model.IsSystemAdmin ? string.Empty : "hidden", 2358, 76, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                </span>\n                <span class=\"panel-title\">附件</span>\n            </div>\n            <div class=\"panel-body no-wrapper\" x-show=\"isExpand\">\n                <div id=\"attachment\"></div>\n            </div>\n        </div>\n\n        ");
            // Same run pattern as the change projects diff above, but both attribute values are
            // rendered into a buffer first and arrive as strings.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "268970f46f343b41729d899e418e2a04f491e8d10bcec4f7b38a1e05b79926a911959", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            // Redirects writing into a buffer until EndWriteTagHelperAttribute returns the
            // collected text.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 66 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
                                  // WriteLiteral writes Model.Id into the buffer without HTML
                                  // encoding, so the string passed to the component is the raw id.
                                  WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            // This registration makes ContainsName("audit-id") true, so the id reaches the
            // component under the auditId argument.
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 66 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
                                                                // Same buffering as the audit id; an empty
                                                                // CurrentUserId yields an empty string, not a
                                                                // missing argument.
                                                                WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.userId = __tagHelperStringValueBuffer;
            // Registered under the kebab-case name that ProcessInvokeAsyncArgs checks before it
            // adds userId.
            __tagHelperExecutionContext.AddTagHelperAttribute("user-id", __WorkflowLogsViewComponentTagHelper.userId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The workflow settings panel has no condition: it is always rendered and starts
            // expanded.
            WriteLiteral("\n\n        <div x-data=\"{ isExpand: true }\" class=\"panel panel-default\">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                </span>\n                <span class=\"panel-title\">流程设置</span>\n            </div>\n            <div class=\"panel-body\" x-show=\"isExpand\">\n                <!-- 流程设置 -->\n                <div id=\"workflow\"></div>\n            </div>\n        </div>\n\n        <div x-data=\"{ isExpand: true }\"");
            // The copy panel is always written, but it gets the hidden class unless HasCopyInfos
            // is true.
            BeginWriteAttribute("class", " class=\"", 3751, "\"", 3822, 3);
            WriteAttributeValue("", 3759, "panel", 3759, 5, true);
            WriteAttributeValue(" ", 3764, "panel-default", 3765, 14, true);
#nullable restore
#line 82 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
WriteAttributeValue(" ", 3778, Model.HasCopyInfos ? string.Empty : "hidden", 3779, 43, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                </span>\n                <span class=\"panel-title\">抄送</span>\n            </div>\n            <div class=\"panel-body\" x-show=\"isExpand\">\n                <!-- 抄送 -->\n                <div id=\"copyInfo\"></div>\n            </div>\n        </div>\n    </div>\n</div>\n\n");
            // Only registers the footer delegate; its body runs when the layout renders the
            // "footer" section, so the script ends up wherever the layout places it.
            DefineSection("footer", async() => {
                WriteLiteral("\n");
                // Self-closing partial tag with no child content; its only input is the name
                // attribute.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "268970f46f343b41729d899e418e2a04f491e8d10bcec4f7b38a1e05b79926a916125", async() => {
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                // The static attribute's Value is cast to string to choose which partial view
                // renders here.
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
                // Adds the same attribute instance to the context so the tag's attribute list
                // matches what was bound.
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // The script's auditId variable is the one id that the getAudit, recall and
                // component setups below all use.
                WriteLiteral("\n\n<script type=\"text/javascript\">\n    var auditId = \'");
#nullable restore
#line 131 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
               // Write HTML-encodes Model.Id before it lands in the single-quoted JS string.
               Write(Model.Id);

#line default
#line hidden
#nullable disable
                // Sets up three shared stores: the audit with empty data and attachment items, a
                // page-level dirty flag, and the modal flag that hides the root area. Each client
                // component is created against a selector and gets auditId. The projects block
                // reports modal state and project list changes through callbacks.
                WriteLiteral(@"';
    var Spruce = shared.utils.Spruce;
    Spruce.store('audit', {
        data: {},
        attachments: { items: [] }
    });
    Spruce.store('isDirty', false);
    Spruce.store('isShowingModal', false);

    // 项目变更block
    var changeProjectsBlockComponent = shared.componentFactory.create({
        selector: '#changeProjectsBlock',
        component: 'ChangeProjectsBlock',
        data: {
            auditId: auditId,
            // 编辑项目时，隐藏项目变更单其他内容
            showingModalCallback: function (isShowingModal) {
                Spruce.reset('isShowingModal', isShowingModal);
            },
            // 项目列表数据变化（导入、修改、追加，不含删除）的回调
            updatedCallback: function (projectsGroup) {
                assignWorkflowStepHandlerPersons(projectsGroup);
            }
        }
    });

    // 附件
    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false
        }
");
                // The attachment, workflow and copy components are created with editEnable false.
                // assignWorkflowStepHandlerPersons only forwards a projects group from the
                // projects block callback to the workflow component.
                WriteLiteral(@"    });

    // 工作流组件
    var workflowComponent = shared.componentFactory.create({
        selector: '#workflow',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.Change,
            auditId: auditId,
            editEnable: false
        }
    });

    // 抄送组件
    var copyInfoComponent = shared.componentFactory.create({
        selector: '#copyInfo',
        component: 'CopyInfo',
        data: {
            auditId: auditId,
            editEnable: false
        }
    });

    // 工作流组件更新审批人
    function assignWorkflowStepHandlerPersons(projectsGroup){
        workflowComponent.assignWorkflowStepHandlerPersons(projectsGroup);
    }

");
                // Builds a new audit object from the stored one plus the current data from each
                // component, so the store object itself is not changed. Project attachments are
                // merged into the attachment items through the UI service. Workflow fields are
                // renamed for the payload, for example defaultScore becomes default_score.
                WriteLiteral(@"        function zipAuditSync(audit) {
            var projects = changeProjectsBlockComponent.getDataSync().projects;
            var cached_project_puids = changeProjectsBlockComponent.getDataSync().cached_project_puids;
            var copyInfo = copyInfoComponent.getDataSync();
            var data = Object.assign({}, audit.data, {
                projects: projects,
                cached_project_puids: cached_project_puids,
                copy_infos: copyInfo
            });
            var attachments = attachmentComponent.getDataSync();
            attachments.items = shared.services.uiService.zipAuditProjectsAttachmentsSync(projects, attachments.items);
            var flow = Object.assign({}, audit.flow || {}, {
                code: workflowComponent.getDataSync().code,
                steps: workflowComponent.getDataSync().steps,
                tips: workflowComponent.getDataSync().tips,
                default_score: workflowComponent.getDataSync().defaultScore,
                score_options: workflowComponent.getDataSync().scoreOption");
                // Finishes the flow mapping, then trims the title and uses an empty string when
                // the title is missing. For example, a title of "  X " becomes "X", and no title
                // becomes "".
                WriteLiteral(@"s
            });
            return Object.assign({}, audit, {
                title: audit.title ? audit.title.trim() : '',
                data: data,
                attachments: attachments,
                flow: flow
            });
        }

");
                // The checks short-circuit in order: the projects block is verified only if the
                // title passes, and the workflow only if both earlier checks pass.
                WriteLiteral(@"        function verifyAuditSync(audit) {
            return verifyTitleNotEmptySync(audit)
                && changeProjectsBlockComponent.verifySync()
                && workflowComponent.verifySync();
        }
");
                // Any falsy title, including the empty string from zipAuditSync, fails and shows
                // one warning toast.
                WriteLiteral(@"        function verifyTitleNotEmptySync(audit) {
            var valid = !!audit.title;
            if (!valid) {
                shared.services.toasterService.show({ type: 'warning', title: '请填写变更主题' });
            }
            return valid;
        }

");
                // Each Alpine root gets its own object, but the audit lives in the shared store.
                // getAudit replaces the store contents with the server copy. saveAudit sends the
                // zipped audit and clears every dirty flag on success. submitAudit verifies first
                // and sends nothing when verification fails.
                WriteLiteral(@"        function initRootAlpine() {
            return {
                isBusy: false,
                getAudit: function () {
                    shared.services.auditService.getAudit(auditId).then(function (audit) {
                        Spruce.reset('audit', audit);
                    });
                },
                saveAudit: function () {
                    var audit = zipAuditSync(Spruce.store('audit'));
                    shared.services.auditService.saveAudit(audit).then(function (result) {
                        resetIsDirtySync();
                        shared.services.toasterService.show({ type: 'success', title: '暂存成功' });
                    });
                },
                submitAudit: function () {
                    var audit = zipAuditSync(Spruce.store('audit'));
                    if (!verifyAuditSync(audit)) {
                        return;
                    }
                    shared.services.auditService.submitAudit(audit).then(function (result) {
               ");
                // Dirty flags are cleared before navigating so the beforeunload handler does not
                // ask the user to confirm leaving.
                WriteLiteral("         resetIsDirtySync();\n                        alpineBackReturnUrlOr(\'");
#nullable restore
#line 222 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
                                          // Write HTML-encodes the return URL inside the JS string
                                          // literal.
                                          Write(Model.DefaultReturnUrl);

#line default
#line hidden
#nullable disable
                // _self keeps the Alpine object, because inside the dialog and promise callbacks
                // this no longer refers to it. The isBusy check makes repeated clicks do nothing
                // while a recall dialog or request is pending.
                WriteLiteral("\');\n                    });\n                },\n                toRecallSend: function() {\n                    var _self = this;\n                    if (_self.isBusy) {\n                        return;\n                    }\n                    _self.isBusy = true;\n                    shared.services.dialogService.show({\n                        title: \'提示\',\n                        content: \'您确定要撤回吗？\',\n                        confirmCallback: function () {\n                            shared.services.auditService.recallAudit(auditId).then(function () {\n                                _self.isBusy = false;\n                                alpineBackReturnUrlOr(\'");
#nullable restore
#line 235 "/DevTeam/NET/DrabeVex.Studio/WebApi/Views/WorkPages/Change_Details.cshtml"
                                                  Write(Model.DefaultReturnUrl);

#line default
#line hidden
#nullable disable
                // isBusy is cleared on each exit path: after a successful recall, on a failed
                // request and on cancel, so the button can be used again.
                WriteLiteral(@"');
                            }).catch(function (errorResponse) {
                                _self.isBusy = false;
                            });
                        },
                        cancelCallback: function() {
                            _self.isBusy = false;
                        }
                    });
                },
                
            }
        }

");
                // True when the page flag or any component reports unsaved changes, and checking
                // stops at the first true result.
                WriteLiteral(@"        function getIsDirtySync() {
            return Spruce.store('isDirty')
                || changeProjectsBlockComponent.getIsDirtySync()
                || attachmentComponent.getIsDirtySync()
                || workflowComponent.getIsDirtySync()
                || copyInfoComponent.getIsDirtySync();
        }

");
                // Clears the page flag and every component's flag, and must cover the same
                // components as getIsDirtySync or the leave prompt would still appear.
                WriteLiteral(@"        function resetIsDirtySync() {
            Spruce.reset('isDirty', false);
            changeProjectsBlockComponent.resetIsDirtySync();
            attachmentComponent.resetIsDirtySync();
            workflowComponent.resetIsDirtySync();
            copyInfoComponent.resetIsDirtySync();
        }

");
                // Setting returnValue only when something is dirty makes the browser show its
                // leave confirmation; clean pages unload with no prompt.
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
        /// RazorInject properties are filled by the view activator from the service container
        /// before ExecuteAsync runs.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Models.ProjectChangeViewModel> Html { get; private set; } = default!;
        #nullable disable
        /// <summary>
        /// One runner per page instance, shared by all three tag helper runs in ExecuteAsync and
        /// the footer.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        #nullable restore
        /// <summary>
        /// Matches the vc:change-projects-diff element and renders the ChangeProjectsDiff view
        /// component in its place.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:change-projects-diff")]
        public class __Generated__ChangeProjectsDiffViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__ChangeProjectsDiffViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            /// <summary>
            /// ViewContextAttribute has the framework set this to the current view context, and
            /// HtmlAttributeNotBound keeps markup attributes from binding to it.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
#pragma warning disable 1591
            public global::DrabeVex.Models.AuditModel data { get; set; }
#pragma warning restore 1591
            /// <summary>
            /// Contextualize binds the shared helper to this view's context before the component is
            /// invoked by name. The tag is then dropped (TagName null), leaving only the
            /// component's HTML as content.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content;
                __content = await __helper.InvokeAsync("ChangeProjectsDiff", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }

            /// <summary>
            /// Adds an argument only when the attribute was present on the tag, so an absent data
            /// attribute means the component gets no data argument at all rather than null.
            /// </summary>
            private Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                Dictionary<string, object> __args = new Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("data"))
                {
                    __args["data"] = data;
                }

                return __args;
            }
        }
        /// <summary>
        /// Matches vc:workflow-logs and renders the WorkflowLogs view component with the audit and
        /// user ids.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
#pragma warning disable 1591
            public string auditId { get; set; }
#pragma warning restore 1591
#pragma warning disable 1591
            public string userId { get; set; }
#pragma warning restore 1591
            /// <summary>
            /// Same flow as the change projects helper: bind the helper to the view context, invoke
            /// WorkflowLogs by name, drop the tag and keep the returned HTML.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content;
                __content = await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }

            /// <summary>
            /// Maps kebab-case attributes to component argument names. For example, audit-id="7"
            /// alone yields { auditId: "7" } with no userId key.
            /// </summary>
            private Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                Dictionary<string, object> __args = new Dictionary<string, object>();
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
