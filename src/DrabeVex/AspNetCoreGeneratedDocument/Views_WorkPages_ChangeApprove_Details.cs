/*
 * Renders a read-only detail page for one approved project-change workflow item, using a
 * WorkflowApproveChangeViewModel. ExecuteAsync writes the page in markup order: it sets ViewBag
 * menu keys, then renders the `_SubTabs` partial and a title, then an optional change-reason
 * panel, then the ChangeProjectsDiff and WorkflowLogs view components through the nested tag
 * helper classes. After those come panels for attachments, workflow settings and copy recipients,
 * which the browser fills in. A "footer" section renders the `_ReceiveTasks` partial and a script
 * that ties the client components to the audit id and loads the audit into a store. Every tag
 * helper block runs the same Begin, create, set attributes, run, write, End sequence on the shared
 * execution context.
 */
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
    using Microsoft.AspNetCore.Mvc.Razor;
    using global::DrabeVex;
    using global::DrabeVex.Models;

    #line default
    #line hidden
    // SHA-256 checksums of the view and of `_ViewImports`, keyed by their paths, so the hosting
    // layer can match this class to those source files.
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"788471d74960ff9431a9b230c2f66a69d93c69970e546787ae2505379fdc8203", @"/Views/WorkPages/ChangeApprove_Details.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/WorkPages/ChangeApprove_Details.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Views_WorkPages_ChangeApprove_Details : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<global::DrabeVex.Models.WorkflowApproveChangeViewModel>
    #nullable disable
    {
        /// <summary>
        /// Static and immutable, so all page instances share it; it supplies both the partial's
        /// Name and the attribute recorded on the execution context.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_SubTabs", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Used only inside the footer section, for the second partial tag.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0649
        /// <summary>
        /// Holds the context of the tag currently being processed. Each Begin replaces it and each
        /// End restores the enclosing one, which is null at the top level.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        #pragma warning restore 0649
        /// <summary>
        /// One runner per page instance; each tag helper block below calls it once.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Receives the captured text of an attribute value between EndWriteTagHelperAttribute and
        /// its assignment to a tag helper property.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        #pragma warning disable 0169
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        #pragma warning restore 0169
        /// <summary>
        /// Created on first use because it binds the instance methods StartTagHelperWritingScope
        /// and EndTagHelperWritingScope of this page.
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
        /// Reused across blocks: the partial helper field is overwritten when the footer creates
        /// its own partial tag helper.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        private __Generated__ChangeProjectsDiffViewComponentTagHelper __ChangeProjectsDiffViewComponentTagHelper;
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Output order follows the markup exactly. Any Write call that dereferences
        /// Model.WorkflowInfo throws if that value is null.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 1 "/Views/WorkPages/ChangeApprove_Details.cshtml"
  
    // Set before any content is written. Razor renders the layout after the view body, so the
    // layout sees these values.
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "workflow";
    ViewBag.SubTab = "approved";

#line default
#line hidden
#nullable disable
            WriteLiteral("<div id=\"sticky-top\">\n    ");
            // Opens a context for a self-closing `<partial>`. The empty lambda is its child
            // content, and the string argument identifies this tag instance.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "788471d74960ff9431a9b230c2f66a69d93c69970e546787ae2505379fdc82035074", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 7 "/Views/WorkPages/ChangeApprove_Details.cshtml"
// Value is typed object, so it is cast; the partial helper renders the view named `_SubTabs`.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;

#line default
#line hidden
#nullable disable
            // Recording the attribute keeps it available to the output if the helper passes
            // attributes through.
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // Falls back to the tag's own child content when the helper produced none. Here that
            // content is empty.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // Pops this tag's scope, so the next block starts from the outer context again.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n    <div class=\"page_title_m\">\n        <div class=\"pull-right hidden-print\">\n            <button class=\"btn btn-outline-default\" onclick=\"alpineBackReturnUrlOr(\'/works/workflow-approved\')\">\n                <i class=\"lean-icon left-s-line m-r-xs\"></i>返回\n            </button>\n            <button class=\"btn btn-outline-default m-r\" onclick=\"alpinePrint()\">\n                打印\n            </button>\n        </div>\n        <div class=\"title with-mark\">\n            <span class=\"bill-title\">项目变更审批</span>");
#nullable restore
#line 18 "/Views/WorkPages/ChangeApprove_Details.cshtml"
                                // Write HTML-encodes the title, so markup characters in it appear
                                // as text.
                                Write(Model.WorkflowInfo.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n        </div>\n    </div>\n</div>\n\n<div x-data=\"init()\" x-init=\"getAudit()\" class=\"padder m-b-xl\">\n");
#nullable restore
#line 24 "/Views/WorkPages/ChangeApprove_Details.cshtml"
     // The "change description" panel is emitted only when ModifiedReason passes
     // IsNotNullAndWhiteSpace. Otherwise nothing between here and the closing brace is written.
     if (Model.WorkflowInfo.Data.ModifiedReason.IsNotNullAndWhiteSpace())
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("        <div x-data=\"{ isExpand: true, convertLinksToHtml: function (text) {return shared.services.commonService.convertLinksToHtml(text);}  }\" class=\"panel panel-default\">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                </span>\n                <span class=\"panel-title\">变更说明</span>\n            </div>\n       \n            <div class=\"panel-body\" x-show=\"isExpand\">\n                <pre");
            // Builds x-html from three parts: the literal `convertLinksToHtml(`, the serialized
            // reason, and `)`.
            BeginWriteAttribute("x-html", " x-html=\"", 1559, "\"", 1629, 3);
            WriteAttributeValue("", 1568, "convertLinksToHtml(", 1568, 19, true);
#nullable restore
#line 36 "/Views/WorkPages/ChangeApprove_Details.cshtml"
WriteAttributeValue("", 1588, global::System.Text.Json.JsonSerializer.Serialize(Model.WorkflowInfo.Data.ModifiedReason), 1588, 39, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 1627, ")", 1627, 1, true);
            EndWriteAttribute();
            WriteLiteral("></pre>\n            </div>\n        </div>\n");
#nullable restore
#line 39 "/Views/WorkPages/ChangeApprove_Details.cshtml"
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("\n    ");
            // A start-and-end tag for the view component. The child content is empty because the
            // component's output replaces it.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:change-projects-diff", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "788471d74960ff9431a9b230c2f66a69d93c69970e546787ae2505379fdc82038864", async() => {
            }
            );
            __ChangeProjectsDiffViewComponentTagHelper = CreateTagHelper<__Generated__ChangeProjectsDiffViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ChangeProjectsDiffViewComponentTagHelper);
#nullable restore
#line 41 "/Views/WorkPages/ChangeApprove_Details.cshtml"
// Passes the whole WorkflowInfo audit as the component's `data` argument.
__ChangeProjectsDiffViewComponentTagHelper.data = Model.WorkflowInfo;

#line default
#line hidden
#nullable disable
            // Needed as well as the property: ProcessInvokeAsyncArgs forwards `data` only when the
            // context holds an attribute of that name.
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ChangeProjectsDiffViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n\n    <div");
            // Four parts join into an Alpine object. When HasFlowAttachments is true, the parts
            // `{`, ` isExpand:`, ` true` and ` }` give `{ isExpand: true }`, so the panel starts
            // expanded; otherwise it starts collapsed.
            BeginWriteAttribute("x-data", " x-data=\"", 1771, "\"", 1840, 4);
            WriteAttributeValue("", 1780, "{", 1780, 1, true);
            WriteAttributeValue(" ", 1781, "isExpand:", 1782, 10, true);
#nullable restore
#line 44 "/Views/WorkPages/ChangeApprove_Details.cshtml"
WriteAttributeValue(" ", 1791, Model.HasFlowAttachments ? "true":"false", 1792, 46, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue(" ", 1838, "}", 1839, 2, true);
            EndWriteAttribute();
            // The class ends in `hidden` unless there are attachments or the user is a system
            // admin. With no attachments and no admin rights, the result is `panel panel-default
            // hidden`. An admin with no attachments sees the panel, but collapsed.
            BeginWriteAttribute("class", "\n        class=\"", 1841, "\"", 1953, 3);
            WriteAttributeValue("", 1857, "panel", 1857, 5, true);
            WriteAttributeValue(" ", 1862, "panel-default", 1863, 14, true);
#nullable restore
#line 45 "/Views/WorkPages/ChangeApprove_Details.cshtml"
WriteAttributeValue(" ", 1876, Model.HasFlowAttachments || Model.IsSystemAdmin ? string.Empty : "hidden", 1877, 76, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n        <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n            <span class=\"m-r-sm\">\n                <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n            </span>\n            <span class=\"panel-title\">附件</span>\n        </div>\n        <div class=\"panel-body no-wrapper\" x-show=\"isExpand\">\n            <div id=\"attachment\"></div>\n        </div>\n    </div>\n\n    ");
            // Opens the workflow-logs view component tag, which gets two string attributes
            // captured below.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "788471d74960ff9431a9b230c2f66a69d93c69970e546787ae2505379fdc820312072", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            // Redirects writes into a buffer until EndWriteTagHelperAttribute returns them as a
            // string. WriteLiteral adds Model.Id without encoding.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 57 "/Views/WorkPages/ChangeApprove_Details.cshtml"
WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            // Set on the property and also recorded on the context under `audit-id`, because the
            // argument builder checks that name.
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 57 "/Views/WorkPages/ChangeApprove_Details.cshtml"
// The current user id goes through the same capture, property and attribute steps as the audit id.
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
            // Emits the always-visible "workflow settings" panel, whose `#workflowComponent`
            // target the footer script fills. It also opens the copy-recipient panel.
            WriteLiteral("\n\n    <div x-data=\"{ isExpand: true }\" class=\"panel panel-default no-print-page-break\">\n        <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n            <span class=\"m-r-sm\">\n                <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n            </span>\n            <span class=\"panel-title\">流程设置</span>\n        </div>\n        <div class=\"panel-body\" x-show=\"isExpand\">\n            <div id=\"workflowComponent\"></div>\n        </div>\n    </div>\n\n    <div x-data=\"{ isExpand: true }\"");
            BeginWriteAttribute("class", " class=\"", 3169, "\"", 3240, 3);
            WriteAttributeValue("", 3177, "panel", 3177, 5, true);
            WriteAttributeValue(" ", 3182, "panel-default", 3183, 14, true);
#nullable restore
#line 68 "/Views/WorkPages/ChangeApprove_Details.cshtml"
// The copy-recipient panel gets `hidden` unless HasCopyInfos is true. Its `#copyInfo` target is
// still filled by the script either way.
WriteAttributeValue(" ", 3196, Model.HasCopyInfos ? string.Empty : "hidden", 3197, 43, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n        <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n            <span class=\"m-r-sm\">\n                <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n            </span>\n            <span class=\"panel-title\">抄送</span>\n        </div>\n        <div class=\"panel-body\" x-show=\"isExpand\">\n            <div id=\"copyInfo\"></div>\n        </div>\n    </div>\n</div>\n\n");
            // The section body runs only when the layout renders "footer", after the main body. By
            // then it reuses the page's execution context and field, which are no longer in use.
            DefineSection("footer", async() => {
                WriteLiteral("\n");
                // Opens a second `<partial>` tag, with the same block sequence as the one in the
                // header.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "788471d74960ff9431a9b230c2f66a69d93c69970e546787ae2505379fdc820316130", async() => {
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 91 "/Views/WorkPages/ChangeApprove_Details.cshtml"
// Renders `_ReceiveTasks` in place of `_SubTabs`.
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
                WriteLiteral("\n\n<script type=\"text/javascript\">\n    var auditId = \'");
#nullable restore
#line 95 "/Views/WorkPages/ChangeApprove_Details.cshtml"
               // Model.Id is HTML-encoded inside a single-quoted JavaScript string. The same
               // auditId feeds the three components and getAudit.
               Write(Model.Id);

#line default
#line hidden
#nullable disable
                // The store starts empty, so Alpine bindings that read it can resolve before the
                // audit request completes; getAudit later replaces its contents.
                WriteLiteral("\';\n    var Spruce = shared.utils.Spruce;\n    Spruce.store(\'audit\', {});\n\n");
                WriteLiteral(@"    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false,
            enforceDisabled: '");
#nullable restore
#line 105 "/Views/WorkPages/ChangeApprove_Details.cshtml"
                         // A bool prints as `True` or `False`, so comparing it with `'True'`
                         // yields a JavaScript boolean. For a deleted item, `'True' == 'True'`
                         // gives true and attachments are forced disabled.
                         Write(Model.WorkflowInfo.IsDeleted);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"' == 'True'
        }
    });

");
                // Shows the workflow of the Change type for this audit, without editing.
                WriteLiteral(@"    var workflowComponent = shared.componentFactory.create({
        selector: '#workflowComponent',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.Change,
            auditId: auditId,
            editEnable: false
        }
    });

");
                // Fills the copy-recipient panel, also read-only.
                WriteLiteral(@"    var copyInfoComponent = shared.componentFactory.create({
        selector: '#copyInfo',
        component: 'CopyInfo',
        data: {
            auditId: auditId,
            editEnable: false
        }
    });

");
                // Returned as the state of the main container's `x-data="init()"`, whose `x-init`
                // then calls getAudit. That call fetches the audit and resets the `audit` store
                // with it.
                WriteLiteral(@"        function init() {
            return {
                getAudit: function () {
                    shared.services.auditService.getAudit(auditId).then(function (audit) {
                        Spruce.reset('audit', audit);
                    });
                },
                
            }
        }
</script>
");
            }
            );
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are assigned by the page activator before ExecuteAsync
        /// runs. The `default!` initializers only satisfy nullability.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Models.WorkflowApproveChangeViewModel> Html { get; private set; } = default!;
        #nullable disable

        /// <summary>
        /// A tag helper for `&lt;vc:change-projects-diff&gt;` that renders the ChangeProjectsDiff
        /// view component with whatever arguments the tag supplies.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:change-projects-diff")]
        public class __Generated__ChangeProjectsDiffViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper {
            /// <summary>
            /// The view component helper comes from the constructor and is contextualized again on
            /// each ProcessAsync call.
            /// </summary>
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__ChangeProjectsDiffViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                this.__helper = helper;
            }

            /// <summary>
            /// Filled by the framework with the current ViewContext, not from an HTML attribute.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
/// <summary>
/// Bound from the tag's `data` attribute. The page sets it directly to Model.WorkflowInfo.
/// </summary>
public DrabeVex.Models.AuditModel data { get; set; }

            /// <summary>
            /// Points the helper at the current ViewContext, invokes the component by name with the
            /// collected arguments, and writes its HTML. Setting TagName to null drops the `vc:`
            /// wrapper element, so only the component's markup reaches the page.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (this.__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await this.__helper.InvokeAsync("ChangeProjectsDiff", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }

            /// <summary>
            /// Adds `data` only when the tag carried that attribute. With no attribute, the
            /// dictionary is empty and the component is invoked without arguments.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> __invokeArgs = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("data"))
                {
                    __invokeArgs["data"] = data;
                }
                return __invokeArgs;
            }
        }
        /// <summary>
        /// A tag helper for `&lt;vc:workflow-logs&gt;` that invokes the WorkflowLogs view component
        /// with the audit and user ids, in the same way as the diff helper above.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                this.__helper = helper;
            }

            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
/// <summary>
/// Bound from `audit-id`. The page fills it with Model.Id through the attribute buffer.
/// </summary>
public string auditId { get; set; }
/// <summary>
/// Bound from `user-id`, and filled with Model.CurrentUserId.
/// </summary>
public string userId { get; set; }

            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (this.__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await this.__helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }

            /// <summary>
            /// Maps the kebab-case attribute names to the component's argument keys, so `audit-id`
            /// becomes `auditId` and `user-id` becomes `userId`. Each key is added only if its
            /// attribute is present.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> __invokeArgs = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("audit-id"))
                {
                    __invokeArgs["auditId"] = auditId;
                }
                if (__context.AllAttributes.ContainsName("user-id"))
                {
                    __invokeArgs["userId"] = userId;
                }
                return __invokeArgs;
            }
        }
    }
}
#pragma warning restore 1591
