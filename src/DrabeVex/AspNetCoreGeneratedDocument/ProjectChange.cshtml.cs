/*
 * Renders the read-only project-change audit page, which combines server-side Razor output with
 * Alpine.js markup and a footer script. ExecuteAsync writes the page top to bottom: the title, an
 * optional change-description panel, two view components (a project diff and the workflow logs),
 * then panels for attachments, workflow settings and copy recipients, whose visibility comes from
 * model flags. The nested tag-helper classes turn the vc: elements into view component calls. They
 * pass along only the attributes the page registered on the execution context. The footer script
 * creates the shared 'audit' Spruce store, mounts client components into the placeholder divs, and
 * defines init(). The root x-data calls init(), and its getAudit fills that store so the
 * client-side conditions can read it.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Builder;
    using global::Microsoft.AspNetCore.Hosting;
    using global::Microsoft.AspNetCore.Http;
    using global::Microsoft.AspNetCore.Http.Features;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Mvc.TagHelpers;
    using global::Microsoft.Extensions.Configuration;
    using global::Microsoft.Extensions.DependencyInjection;
    using global::Microsoft.Extensions.Logging;
    using global::Microsoft.Extensions.Primitives;
    using global::System.Net;
    using global::System.Net.Http;
    using global::System.Security.Claims;
    using global::Microsoft.AspNetCore.Authentication;
    using global::Microsoft.AspNetCore.Authentication.Cookies;
    using global::Microsoft.AspNetCore.Mvc.RazorPages;
    using global::DrabeVex.Plugins;
    using global::DrabeVex.Pages;
    using global::DrabeVex;
    using global::DrabeVex.Models;
    #line default
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/audits/project-change/{id}")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"a0412fec88195d3c23ab69d96eb3e012b3d497a18296f5ed6ea3e87528e5f17f", @"/Pages/Audits/ProjectChange.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"b2c392f12c3027fd0619832c5952585a4ac9413e8167d73b7a787151dff3e1e7", @"/Pages/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Audits/ProjectChange.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Pages_Audits_ProjectChange : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    #nullable disable
    {
        /// <summary>
        /// Holds the context of the tag helper element now being rendered. It is reassigned by each
        /// Begin/End pair on the scope manager, so it is only valid between those two calls.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Holds the last attribute value captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute before it is copied onto a tag helper property.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Creates the scope manager on first use and binds it to this page's writing-scope
        /// methods, so the same manager serves each tag helper element on the page.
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
        /// Each tag helper instance is created fresh through CreateTagHelper right before its
        /// element is rendered.
        /// </summary>
        private __Generated__ChangeProjectsDiffViewComponentTagHelper __ChangeProjectsDiffViewComponentTagHelper;
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
   // These ViewBag entries live in the request's shared ViewData. They are set before any output
   // so that everything rendered later in this request that reads ViewBag sees them.
   ViewBag.Menu = "project-center";

#line default
#line hidden
#nullable disable
#nullable restore
  ViewBag.LimitDiff = true;

#line default
#line hidden
#nullable disable
            WriteLiteral("<div x-data=\"init()\" x-init=\"getAudit()\">\n    <div class=\"page_title_m\">\n        <div class=\"pull-right hidden-print\">\n            <button class=\"btn btn-outline-default m-r-md\" onclick=\"alpinePrint()\">\n                打印\n            </button>\n        </div>\n        <div class=\"title with-mark\">\n            <span class=\"bill-title\">项目变更审批</span>");
#nullable restore
                                        // Write HTML-encodes the title before appending it to the
                                        // heading.
                                        Write(Model.WorkflowInfo.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n        </div>\n    </div>\n\n    <div class=\"wrapper m-b-xl\" style=\"padding-bottom:0;\">\n");
#nullable restore
         // The change-description panel is emitted only when IsNotNullAndWhiteSpace holds for
         // ModifiedReason; otherwise the page goes straight to the diff component.
         if (Model.WorkflowInfo.Data.ModifiedReason.IsNotNullAndWhiteSpace())
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div x-data=\"{ isExpand: true, convertLinksToHtml: function (text) { return shared.services.commonService.convertLinksToHtml(text);} }\" class=\"panel panel-default\">\n                <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                    <span class=\"m-r-sm\">\n                        <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                        <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                    </span>\n                    <span class=\"panel-title\">变更说明 </span>\n                </div>\n                <div class=\"panel-body\" x-show=\"isExpand\">\n                    <pre x-html=\"");
#nullable restore
                           // HtmlEncode escapes markup in the reason, and JSON serialization turns
                           // it into a quoted JS string literal. The result is an expression such
                           // as convertLinksToHtml("a &amp; b"). Write encodes it again for the
                           // double-quoted attribute, and the browser decodes that layer before
                           // Alpine evaluates the expression.
                           Write($"convertLinksToHtml({(global::System.Text.Json.JsonSerializer.Serialize(WebUtility.HtmlEncode(Model.WorkflowInfo.Data.ModifiedReason)))})");

#line default
#line hidden
#nullable disable
            WriteLiteral("\"></pre>\n                </div>\n            </div>\n");
#nullable restore
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("\n        ");
            // Opens a new tag helper scope for the diff element. The empty lambda is its child
            // content, and the id string keys this element's cached content.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:change-projects-diff", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "a0412fec88195d3c23ab69d96eb3e012b3d497a18296f5ed6ea3e87528e5f17f7139", async() => {
            }
            );
            __ChangeProjectsDiffViewComponentTagHelper = CreateTagHelper<__Generated__ChangeProjectsDiffViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__ChangeProjectsDiffViewComponentTagHelper);
#nullable restore
// The whole WorkflowInfo object is passed to the diff component as its data argument.
__ChangeProjectsDiffViewComponentTagHelper.data = Model.WorkflowInfo;

#line default
#line hidden
#nullable disable
            // Registering the attribute is what makes ProcessInvokeAsyncArgs see "data" in
            // AllAttributes; without it the component would be invoked with no data argument.
            __tagHelperExecutionContext.AddTagHelperAttribute("data", __ChangeProjectsDiffViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // Child content is only produced when no tag helper set the content itself. The view
            // component helpers always set it, so this is the fallback path.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End closes the scope opened by Begin and restores the previous execution context;
            // Begin and End must stay paired.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n\n        <div x-data=\"{ isExpand: ");
#nullable restore
// The attachments panel starts expanded only when HasFlowAttachments is true, so the value is
// emitted as a bare JS boolean into the Alpine object.
Write(Model.HasFlowAttachments ? "true" : "false");

#line default
#line hidden
#nullable disable
            WriteLiteral(" }\" class=\"panel panel-default ");
#nullable restore
                                                                                           // The panel is hidden unless there are attachments
                                                                                           // or the user is a system admin. For example, an
                                                                                           // admin with no attachments sees the panel, but it
                                                                                           // starts collapsed because of the previous
                                                                                           // expression.
                                                                                           Write(Model.HasFlowAttachments || Model.IsSystemAdmin ? string.Empty : "hidden");

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\n            <div x-on:click=\"isExpand = !isExpand\" class=\"panel-heading cursor-pointer unselectable\">\n                <span class=\"m-r-sm\">\n                    <i x-show=\"isExpand\" class=\"lean-icon down-s-fill\"></i>\n                    <i x-show=\"!isExpand\" class=\"lean-icon ri-arrow-right-s-fill\"></i>\n                </span>\n                <span class=\"panel-title\">附件</span>\n            </div>\n            <div class=\"panel-body no-wrapper\" x-show=\"isExpand\">\n                <div id=\"attachment\"></div>\n            </div>\n        </div>\n\n        ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "a0412fec88195d3c23ab69d96eb3e012b3d497a18296f5ed6ea3e87528e5f17f10347", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            // BeginWriteTagHelperAttribute redirects writes into a buffer. WriteLiteral below
            // appends Model.Id without encoding, and EndWriteTagHelperAttribute returns the
            // buffered text as a string.
            BeginWriteTagHelperAttribute();
#nullable restore
WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
#nullable restore
// The buffered Id string becomes the auditId property, which ProcessInvokeAsyncArgs forwards as
// the "auditId" argument once "audit-id" is registered.
__WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
// The current user id is captured through the same buffer-and-copy sequence as the audit id above.
WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
#nullable restore
__WorkflowLogsViewComponentTagHelper.userId = __tagHelperStringValueBuffer;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("user-id", __WorkflowLogsViewComponentTagHelper.userId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral(@"

        <div x-data=""{ isExpand: true }"" class=""panel panel-default position-relative"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">流程设置</span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
");
#nullable restore
                 // The transfer menu markup is only sent to users allowed to transfer the current
                 // approval. On the client, the x-if further requires store status 10 and a
                 // not-deleted audit, so the menu appears only after getAudit has filled the
                 // store.
                 if (Model.IsCanCurrentApprovalTransfer)
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <template x-if=\"$store.audit.status === 10 && !$store.audit.is_deleted\">\n                        <div class=\"btn-group pull-right hidden-print panel-header-right-actions\">\n                            <button class=\"btn btn-sm dropdown-toggle no-border\" type=\"button\" data-toggle=\"dropdown\"\n                                aria-haspopup=\"true\" aria-expanded=\"false\" x-on-click=\"preventDefault()\">\n                                <span class=\"lean-icon more-fill\"></span>\n                            </button>\n                            <ul class=\"dropdown-menu disabled\">\n                                <li onclick=\"toTurnCurrentApproval()\">\n                                    <a>\n                                        <i class=\"fa fa-send-o m-r-xs\"></i>当前审批转办\n                                    </a>\n                                </li>\n                            </ul>\n                        </div>\n                    </template>\n");
#nullable restore
                }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                <!-- 流程设置 -->
                <div id=""workflow""></div>
            </div>
        </div>

        <div x-data=""{ isExpand: true }"" class=""panel panel-default ");
#nullable restore
                                                                 // The copy-recipients panel is rendered but hidden
                                                                 // by CSS when HasCopyInfos is false, so the
                                                                 // #copyInfo mount point still exists for the script.
                                                                 Write(Model.HasCopyInfos ? string.Empty : "hidden");

#line default
#line hidden
#nullable disable
            WriteLiteral(@""">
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
    </div>
</div>

");
            // The footer section's content is produced by this callback and written where the
            // layout renders the "footer" section, not inline at this point.
            DefineSection("footer", async() => {
                WriteLiteral("\n<script type=\"text/javascript\">\n    var auditId = \'");
#nullable restore
              // Write HTML-encodes Model.Id before it lands inside the single-quoted JS string.
              Write(Model.Id);

#line default
#line hidden
#nullable disable
                // The store is created with an empty attachments list before any component is
                // mounted, so reads of $store.audit find a defined object until getAudit replaces
                // it through Spruce.reset.
                WriteLiteral(@"';
    var Spruce = shared.utils.Spruce;
    Spruce.store('audit', { attachments:{items:[]}});

    // 附件组件
    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false,
            enforceDisabled: '");
#nullable restore
                         // A bool prints as "True" or "False", so comparing it to 'True' in JS
                         // yields a real boolean. For example, IsDeleted true gives 'True' ==
                         // 'True', which is true and locks the attachments component.
                         Write(Model.WorkflowInfo.IsDeleted);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"' == 'True'
        }
    });

    // 项目下发列表组件
    var issueProjectsBlockComponent = shared.componentFactory.create({
        selector: '#issueProjectsBlockComponent',
        component: 'IssueProjectsBlock',
        data: {
            auditId: auditId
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

    function toTurnCurrentApproval() {
        var audit = Spruce.store('audit');
        var _self = this;
        if (_self.isBusy) {
            return;
        }
        _self.isBusy = true;
        shared.services.turnService.show({
            auditId: auditId,
            userId: audit.responsible_person,
            title: '当前审批转办',
            callback: function () {
                _self.isBusy = false;
                location.reload();
            },
            cancelCallback: function () {
                _self.isBusy = false;
            }
        });
    }

    function init() {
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
        /// Razor sets these injected properties when the page is activated; they stay at their
        /// default value until then.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<ProjectChangeModel> Html { get; private set; } = default!;
        /// <summary>
        /// ViewData is null while PageContext is unset, so Model can only be read after the page
        /// has been given its context.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<ProjectChangeModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<ProjectChangeModel>)PageContext?.ViewData;
        public ProjectChangeModel Model => ViewData.Model;

        #line hidden
        /// <summary>
        /// Handles each vc:change-projects-diff element by invoking the ChangeProjectsDiff view
        /// component and emitting its HTML in place of the element.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:change-projects-diff")]
        public class __Generated__ChangeProjectsDiffViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            /// <summary>
            /// The view component helper arrives through the constructor when CreateTagHelper
            /// builds the instance.
            /// </summary>
            public __Generated__ChangeProjectsDiffViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                this.__helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public global::DrabeVex.Models.AuditModel data { get; set; }
            /// <summary>
            /// Contextualize binds the helper to the page's current ViewContext before the call.
            /// The component is then invoked by name with the collected arguments. Setting TagName
            /// to null drops the vc: wrapper so only the component's HTML is written.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (this.__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __result = await this.__helper.InvokeAsync("ChangeProjectsDiff", this.ProcessInvokeAsyncArgs(__context));
                global::Microsoft.AspNetCore.Html.IHtmlContent __result_3;
                global::Microsoft.AspNetCore.Html.IHtmlContent __result_4 = __result;
                __result_3 = __result_4;
                __output.TagName = null;
                __output.Content.SetHtmlContent(__result_3);
            }

            /// <summary>
            /// An argument is added only for attributes present on the element. A missing "data"
            /// attribute leaves the dictionary empty rather than passing null.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> __arguments = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("data"))
                {
                    __arguments["data"] = this.data;
                }
                return __arguments;
            }
        }
        #line hidden
        /// <summary>
        /// Handles each vc:workflow-logs element by invoking the WorkflowLogs view component and
        /// emitting its HTML without the wrapper element.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                this.__helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public string auditId { get; set; }
            public string userId { get; set; }
            /// <summary>
            /// Works the same way as the diff helper's ProcessAsync, but passes the audit and user
            /// ids.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (this.__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __result = await this.__helper.InvokeAsync("WorkflowLogs", this.ProcessInvokeAsyncArgs(__context));
                global::Microsoft.AspNetCore.Html.IHtmlContent __result_3;
                global::Microsoft.AspNetCore.Html.IHtmlContent __result_4 = __result;
                __result_3 = __result_4;
                __output.TagName = null;
                __output.Content.SetHtmlContent(__result_3);
            }

            /// <summary>
            /// The attribute names "audit-id" and "user-id" are mapped to the argument names
            /// "auditId" and "userId" that the component receives. Each argument is included only
            /// if its attribute was registered.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> __arguments = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("audit-id"))
                {
                    __arguments["auditId"] = this.auditId;
                }
                if (__context.AllAttributes.ContainsName("user-id"))
                {
                    __arguments["userId"] = this.userId;
                }
                return __arguments;
            }
        }
    }
}
#pragma warning restore 1591
