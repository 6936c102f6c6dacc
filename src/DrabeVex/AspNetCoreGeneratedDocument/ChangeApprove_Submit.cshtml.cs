/*
 * Renders the approval page for a project change request: the server writes the title, an optional
 * change-reason panel, attachment and copy panels whose visibility follows model flags, and two
 * view components (project diff and workflow logs) run through nested tag helpers. The footer
 * section emits client script. On init it loads the audit into a shared 'audit' store and mounts
 * attachment, workflow and copy-info components keyed by the same audit id. It also defines the
 * pass, reject, transfer, chat and direct-end actions that post the store's audit. Each tag helper
 * block must pair Begin with End, because End restores the outer execution context.
 */
#pragma warning disable 1591
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using DrabeVex;
    using DrabeVex.Models;
    
    /// <summary>
    /// Identifier ties this class to the view path that MVC resolves for ChangeApprove_Submit; the
    /// checksum attributes pair that view and _ViewImports with SHA-256 hashes.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/WorkPages/ChangeApprove_Submit.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"c9e7a58db0316da37ef61b7a282b6f5bd674404b06dc9689a1742e4192439941", @"/Views/WorkPages/ChangeApprove_Submit.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_WorkPages_ChangeApprove_Submit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeVex.Models.WorkflowApproveChangeViewModel>
    {
        /// <summary>
        /// Immutable and static, so one instance is shared by every render; its value names the
        /// partial rendered at the top of the page.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Names the partial rendered in the footer section, ahead of the page script.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0169
        /// <summary>
        /// Holds the text captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute, so the audit-id and user-id strings can be assigned to the
        /// logs tag helper.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        /// <summary>
        /// Points at the innermost tag helper context; each Begin replaces it and each End hands
        /// back the enclosing one, so it is reassigned after every block.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Starts null and is created on first use by the property below.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Lazily builds the scope manager around this page's writing-scope callbacks, so pages
        /// without tag helpers never allocate one.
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
        /// One field serves both partial tags; CreateTagHelper replaces its instance before each
        /// use, so no state carries from the header partial to the footer partial.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        /// <summary>
        /// Typed as the nested class below, which turns the vc:change-projects-diff element into a
        /// view component call.
        /// </summary>
        private Views_WorkPages_ChangeApprove_Submit.__Generated__ChangeProjectsDiffViewComponentTagHelper __ChangeProjectsDiffViewComponentTagHelper;
        private Views_WorkPages_ChangeApprove_Submit.__Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        /// <summary>
        /// RazorInject properties are filled by the view activator before ExecuteAsync runs; Json
        /// is the one used directly here, to serialize the change reason.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Models.WorkflowApproveChangeViewModel> Html { get; private set; }
        #pragma warning disable 1998
        /// <summary>
        /// Writes the page strictly top to bottom, so the order of the Write calls is the order of
        /// the HTML; the footer section is only registered here and runs later.
        /// </summary>
        public override async Task ExecuteAsync()
        {
#nullable restore
#line (3, 2)-(5, 69) "/Views/WorkPages/ChangeApprove_Submit.cshtml"

    // Set before any output, so anything that reads ViewBag later in this request, including the
    // partial written just below, sees the work-center menu, workflow tab and unapproved sub-tab.
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "workflow";
    ViewBag.SubTab = "unapproved";

#line default
#line hidden
#nullable disable
            // x-data binds the whole page to the init() object defined in the footer script, and
            // x-init calls its getAudit so the store fills after mount. Until then,
            // $store.audit.actions is the empty object seeded in the footer. Every is_can_* flag
            // reads undefined, so the transfer, reject and pass buttons stay disabled.
            WriteLiteral("<div x-data=\"init()\" x-init=\"getAudit()\">\n    <div id=\"sticky-top\">\n        ");
            // The unique id keys this tag helper instance; the empty lambda means the partial tag
            // has no child content.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "c9e7a58db0316da37ef61b7a282b6f5bd674404b06dc9689a1742e41924399415122", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // The partial name comes from the static attribute, so this renders _SubTabs.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // If the partial tag helper wrote no content, SetOutputContentAsync falls back to the
            // (empty) child content, so the written output is never left unset.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End pops the scope; the following WriteLiteral must come after it or the text would
            // land inside the tag helper's buffer.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The transfer button needs both is_can_transfer from the loaded audit and isBusy
            // false; print and back are always enabled.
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
                <span class=""bill-title"">项目变更审批</span>");
#nullable restore
#line 41 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
                                                   // Write HTML-encodes the workflow title, which is
                                                   // appended after the fixed bill title.
                                                   Write(Model.WorkflowInfo.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
            </div>
        </div>
    </div>

    <div class=""padder m-b-xl"">
");
#nullable restore
#line 46 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
            // The change-reason panel is written only when ModifiedReason passes
            // IsNotNullAndWhiteSpace; otherwise nothing is emitted and the page goes straight to
            // the diff component.
            if (Model.WorkflowInfo.Data.ModifiedReason.IsNotNullAndWhiteSpace())
            {
                

#line default
#line hidden
#nullable disable
                // A nested x-data scope gives this panel its own isExpand, starting true, and a
                // convertLinksToHtml wrapper over the shared commonService, which the x-html
                // attribute below calls.
                WriteLiteral(@"            <div x-data=""{ isExpand: true, convertLinksToHtml: function (text) { return shared.services.commonService.convertLinksToHtml(text);} }"" class=""panel panel-default"">
                <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                    <span class=""m-r-sm"">
                        <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                        <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                    </span>
                    <span class=""panel-title"">变更说明</span>
                </div>
           
                <div class=""panel-body"" x-show=""isExpand"">
                    <pre");
                // The final 3 is the number of WriteAttributeValue calls that follow; it must
                // match them, here the call prefix, the serialized reason and the closing
                // parenthesis.
                BeginWriteAttribute("x-html", " x-html=\"", 1931, "\"", 2001, 3);
                WriteAttributeValue("", 1940, "convertLinksToHtml(", 1940, 20, true);
#nullable restore
#line 55 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
// Json.Serialize turns the reason into a JSON string literal, and the false flag makes it
// HTML-encoded in the attribute. A reason of say "hi" becomes "say \"hi\"", stored with &quot;
// entities that the browser decodes, so Alpine evaluates convertLinksToHtml("say \"hi\"") as a
// valid JavaScript string.
WriteAttributeValue("", 1960, Json.Serialize(Model.WorkflowInfo.Data.ModifiedReason).ToString(), 1960, 39, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue("", 1999, ")", 1999, 2, true);
                EndWriteAttribute();
                // Closes the pre and the panel; the closing brace of the if follows, so this
                // markup is skipped as a unit when there is no reason.
                WriteLiteral("></pre>\n                </div>\n            </div>\n");
#nullable restore
#line 59 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("        ");
            // Opens the project-diff view component block; its content is filled entirely by the
            // nested tag helper's ProcessAsync.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:change-projects-diff", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "c9e7a58db0316da37ef61b7a282b6f5bd674404b06dc9689a1742e41924399419241", async() => {
            }
            );
            __ChangeProjectsDiffViewComponentTagHelper = CreateTagHelper<global::AspNetCoreGeneratedDocument.Views_WorkPages_ChangeApprove_Submit.__Generated__ChangeProjectsDiffViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ChangeProjectsDiffViewComponentTagHelper);
#nullable restore
#line 61 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
            // Passes the model's WorkflowInfo object itself, not a string, so the view component
            // receives the same AuditModel instance.
            __ChangeProjectsDiffViewComponentTagHelper.data = Model.WorkflowInfo;

#line default
#line hidden
#nullable disable
            // Registering the attribute is what makes ContainsName("data") true in
            // ProcessInvokeAsyncArgs; without it the data argument would be left out of the call.
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ChangeProjectsDiffViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n\n        <div");
            // Builds x-data from four pieces, "{", "isExpand:", the flag and "}", matching the
            // count of 4.
            BeginWriteAttribute("x-data", " x-data=\"", 2162, "\"", 2231, 4);
            WriteAttributeValue("", 2171, "{", 2171, 1, true);
            WriteAttributeValue(" ", 2172, "isExpand:", 2173, 10, true);
#nullable restore
#line 63 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
// The attachments panel starts expanded only when HasFlowAttachments is true. With no attachments
// it renders as "{ isExpand: false }" and starts collapsed.
WriteAttributeValue(" ", 2182, Model.HasFlowAttachments ? "true" : "false", 2183, 46, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue(" ", 2229, "}", 2230, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("class", "\n            class=\"", 2232, "\"", 2348, 3);
            WriteAttributeValue("", 2252, "panel", 2252, 5, true);
            WriteAttributeValue(" ", 2257, "panel-default", 2258, 14, true);
#nullable restore
#line 64 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
// The panel is visible when there are attachments or the user is a system admin, and gets the
// hidden class otherwise. An admin viewing a change without attachments sees the panel collapsed.
// Hidden panels stay in the DOM, so the #attachment component still mounts.
WriteAttributeValue(" ", 2271, Model.HasFlowAttachments || Model.IsSystemAdmin ? string.Empty : "hidden", 2272, 76, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The heading toggles isExpand, and the x-show icons swap between down and right
            // arrows to match.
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
            // Opens the workflow-logs view component block, fed by two string attributes captured
            // below.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "c9e7a58db0316da37ef61b7a282b6f5bd674404b06dc9689a1742e419243994112501", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<global::AspNetCoreGeneratedDocument.Views_WorkPages_ChangeApprove_Submit.__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            // Starts a writing scope, so the next WriteLiteral goes into a buffer instead of the
            // page.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 81 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
// WriteLiteral writes the id without encoding into that buffer; the buffered text becomes the
// audit-id value.
WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            // The buffered string is assigned to the property and then registered under the
            // attribute name audit-id, which ProcessInvokeAsyncArgs maps to the auditId argument.
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 81 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
// The same capture is repeated for the current user id, which becomes the user-id attribute.
WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.userId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("user-id", __WorkflowLogsViewComponentTagHelper.userId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // The logs component runs only after both attributes are set, so its arguments carry
            // both values.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The workflow settings panel is always rendered, because pass, reject and toDirectEnd
            // all read from the component mounted at #workflowComponent.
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
            // The copy panel's class is built from three pieces, with the last one depending on
            // HasCopyInfos.
            BeginWriteAttribute("class", " class=\"", 3664, "\"", 3735, 3);
            WriteAttributeValue("", 3672, "panel", 3672, 5, true);
            WriteAttributeValue(" ", 3677, "panel-default", 3678, 14, true);
#nullable restore
#line 100 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
// Without copy infos the panel only gets the hidden class; #copyInfo stays in the DOM, so the
// copy-info component mounts either way.
WriteAttributeValue(" ", 3691, Model.HasCopyInfos ? string.Empty : "hidden", 3692, 43, false);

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


        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">审批意见</span>
            </div>
            <div clas");
            // The textarea writes into $store.audit.remark. Both pass and reject copy the whole
            // store object into the request, so the typed opinion travels with either action.
            WriteLiteral(@"s=""panel-body"" x-show=""isExpand"">
                <textarea class=""form-control"" x-model=""$store.audit.remark""></textarea>
            </div>
        </div>

        <div class=""text-right hidden-print"">
            <button x-show=""getIsShowDirectEnd()"" class=""btn btn-outline-default m-r"" x-on:click=""toDirectEnd();""
                x-bind:disabled=""!($store.audit.actions.is_can_approval) || isBusy"">
                结束
            </button>
");
            // The end button is shown only when getIsShowDirectEnd() is truthy. Reject needs
            // is_can_reject and pass needs is_can_approval, and each also requires isBusy false.
            // pass() is bound with no argument, so isDirectEnd is undefined for a normal approval.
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
            // DefineSection only registers the footer; its lambda runs when the layout renders
            // that section, after this body.
            DefineSection("footer", async() => {
                // The page flag is set before the _ReceiveTasks partial is written below.
                WriteLiteral(@"
<script type=""text/javascript"">
    window.isKeepInCurrentPage = true;
</script>

");
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "c9e7a58db0316da37ef61b7a282b6f5bd674404b06dc9689a1742e419243994118208", async() => {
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
                // Opens the page script and starts the auditId string literal that every component
                // and service call below uses.
                WriteLiteral("\n\n<script type=\"text/javascript\">\n    var auditId = \'");
#nullable restore
#line 148 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
               // Write HTML-encodes Model.Id as it is placed between the single quotes of auditId.
               Write(Model.Id);

#line default
#line hidden
#nullable disable
                // Seeds the audit store with an empty actions object, so every
                // $store.audit.actions.is_can_* binding reads undefined rather than failing before
                // getAudit runs.
                WriteLiteral(@"';
    var EAuditStatus = shared.enums.EAuditStatus;
    var Spruce = shared.utils.Spruce;
    Spruce.store('audit', {
        actions: {}
    });

");
                // The attachment component is mounted read-only, since editEnable is false, on the
                // #attachment element from the attachments panel.
                WriteLiteral(@"    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false
        }
    });

");
                // The workflow component is created with the Change workflow type; its verifySync
                // and getDataSync supply the step data that pass, reject and toDirectEnd send.
                WriteLiteral(@"    var workflowComponent = shared.componentFactory.create({
        selector: '#workflowComponent',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.Change,
            auditId: auditId
        }
    });

");
                // The copy-info component only needs the audit id to load its entries into
                // #copyInfo.
                WriteLiteral(@"    var copyInfoComponent = shared.componentFactory.create({
        selector: '#copyInfo',
        component: 'CopyInfo',
        data: {
            auditId: auditId
        }
    });

");
                // handleError acts only on the Forbidden code, returning to the unapproved list
                // after ERROR_SKIP_WAITING_TIME; other codes do nothing here.
                // getWorkflowCurrentStep returns '' before the flow is loaded. In that case
                // getIsShowDirectEnd reads ''.enable_direct_end_flow, which is undefined, so the
                // end button stays hidden until getAudit fills the store. Otherwise it finds the
                // step whose rank equals flow.current.
                WriteLiteral(@"        function verifyAuditSync() {
            return workflowComponent.verifySync();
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

    // 获取工作流当前节点
    function getWorkflowCurrentStep() {
        var audit = Spruce.store('audit');
        var flow = audit.flow;
        if (!flow) {
            return '';
        }
        return _.find(flow.steps, { rank: flow.current });
    }

    // 获取是否显示“结束”（直接结束流程）
    function getIsShowDirectEnd() {
        var currentStep = getWorkflowCurrentStep();
        return currentStep.enable_direct_end_flow;
    }

");
                // init returns the Alpine object bound by x-data; its single isBusy flag is shared
                // by every action and is what the disabled bindings watch. getAudit replaces the
                // store wholesale with Spruce.reset. pass returns early while busy or when
                // verifyAuditSync fails.
                WriteLiteral(@"        function init() {
            return {
                isBusy: false,
                getAudit: function () {
                    shared.services.auditService.getAudit(auditId).then(function (audit) {
                        Spruce.reset('audit', audit);
                    });
                },
                pass: function (isDirectEnd /* 是否结束（直接结束流程）*/) {
                    var _self = this;
                    if (_self.isBusy) {
                        return;
                    }
                    if (!verifyAuditSync()) {
                        return;
                    }
                    var oldAudit = Spruce.store('audit');
                    var flow = Object.assign({}, oldAudit.flow || {}, {
                        code: workflowComponent.getDataSync().code,
                        steps: workflowComponent.getDataSync().steps,
                        tips: workflowComponent.getDataSync().tips,
                        default_score: workflowComponent.getDataSync().defaultScore,
");
                // The request is a new object: the old flow is merged with the workflow
                // component's current code, steps, tips, default_score and score_options, then set
                // on a copy of the audit with direct_end_flow. isBusy is set only once the dialog
                // is confirmed. On success it navigates away; on failure it clears isBusy and
                // calls handleError.
                WriteLiteral(@"                        score_options: workflowComponent.getDataSync().scoreOptions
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
                            shared.services.auditService.passAudit(audit).then(function (result) {
                                alpineBackReturnUrlOr('/works/workflow-unapproved');
                            }).catch(function (errorResponse) {
                                _self.isBusy = false;
                                handleError(errorResponse);
                            });
                        }
                    });
             ");
                // reject sets isBusy before any check and copies the store with reject_to_step.
                // The target must come before the current step. With flow.current 3, a
                // rejectToStep of 3 or more shows the danger toast, clears isBusy and stops; a
                // rejectToStep of 1 proceeds.
                WriteLiteral(@"   },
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
                    const content = 0 === workflowComponent.getDataSyn");
                // Step 0 gets a plain confirmation; any later step names its target. With
                // rejectToStep 2, the message uses steps[2].name. Success, failure and cancel each
                // clear isBusy.
                WriteLiteral(@"c().rejectToStep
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
                    });
                },
                toTurn: function () {
                    var _self = this;
          ");
                // toTurn hands the audit id to turnService. After a completed transfer it leaves
                // for ROUTE_URLS.WORKFLOW_UNAPPROVED; on cancel it only clears isBusy.
                WriteLiteral(@"          if (_self.isBusy) {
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
                         ");
                // toChat reloads the page after a chat is sent. toCancelChat asks for
                // confirmation, then reloads only when cancelChat resolves truthy. Both clear
                // isBusy first, so a falsy result leaves the page usable.
                WriteLiteral(@"   _self.isBusy = false;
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
               ");
                // toDirectEnd names the second-to-last workflow step in its prompt. With steps [A,
                // B, C, D], _.nth(steps, -2) is C. Confirming calls pass(true), which sets
                // direct_end_flow and runs pass's own busy and verify checks.
                WriteLiteral(@"             });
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
                    });
                },
                
            }
        }
</script>
");
#nullable restore
#line 142 "/Views/WorkPages/ChangeApprove_Submit.cshtml"
}

#line default
#line hidden
#nullable disable
            );
        }
        #pragma warning restore 1998
        /// <summary>
        /// Bound to vc:change-projects-diff elements; each render builds an instance through
        /// CreateTagHelper, which supplies the view component helper to the constructor.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:change-projects-diff")]
        public class __Generated__ChangeProjectsDiffViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper = null;
            public __Generated__ChangeProjectsDiffViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// Typed AuditModel, so the value assigned from Model.WorkflowInfo must be an
            /// AuditModel.
            /// </summary>
            public global::DrabeVex.Models.AuditModel data { get; set; }
            /// <summary>
            /// The helper is contextualized with this view's ViewContext before the call, so the
            /// view component renders within the current request.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var content = await __helper.InvokeAsync("ChangeProjectsDiff", ProcessInvokeAsyncArgs(__context));
                // A null TagName drops the vc element itself, leaving only the component's HTML in
                // the page.
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var args = new global::System.Collections.Generic.Dictionary<string, object>();
                // Only attributes actually present on the element become arguments; if data were
                // absent, the dictionary would be empty and no data argument would be passed.
                if (__context.AllAttributes.ContainsName("data"))
                {
                    args["data"] = data;
                }
                return args;
            }
        }
        /// <summary>
        /// Bound to vc:workflow-logs elements; it works like the diff helper but passes two string
        /// arguments.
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
            public string auditId { get; set; }
            public string userId { get; set; }
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var content = await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var args = new global::System.Collections.Generic.Dictionary<string, object>();
                // Kebab-case attribute names map to the component's argument keys: audit-id
                // becomes auditId, and user-id below becomes userId. Each key is added only when
                // its attribute was registered.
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
