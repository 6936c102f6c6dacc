/*
 * Renders the issue-submission page for a ProjectIssueViewModel: ExecuteAsync writes a form shell
 * of collapsible panels, embeds a WorkflowLogs view component fed with the model's Id and
 * CurrentUserId, then defines a footer section holding a partial and a script. The markup holds
 * mostly empty placeholder divs; the script fills them with client components and keeps shared
 * state in Spruce stores ('audit', 'isDirty', 'isShowingProjectComponent'). Saving or submitting
 * gathers the data of every component into one audit object, validates it, and sends it through
 * the shared audit service. A dirty flag across the page and its components drives a leave-page
 * warning.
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
#nullable restore
#line 1 "/Views/_ViewImports.cshtml"
using System;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/Views/_ViewImports.cshtml"
using System.Collections.Generic;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "/Views/_ViewImports.cshtml"
using System.Threading.Tasks;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.Rendering;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.ViewFeatures;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// Each checksum attribute pairs a view file path with a SHA256 hash for the Razor hosting
    /// layer; the identifier metadata names this class's view path, and the class's model type is
    /// DrabeVex.Models.ProjectIssueViewModel.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"4a3fd4744d98423e074b70dfe0e924b2f0663a1208cbb9d6ff2940318abce97d", @"/Views/WorkPages/Issue_Submit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/WorkPages/Issue_Submit.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_WorkPages_Issue_Submit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeVex.Models.ProjectIssueViewModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes output strictly top to bottom: ViewBag values, the form markup, the workflow-logs
        /// component, then registers the footer section. Model.Id is read twice, once for the
        /// component attribute and once for the script variable.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 3 "/Views/WorkPages/Issue_Submit.cshtml"
   // Set before any markup is written, so later stages of this request that read ViewBag see these
   // menu keys.
   ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "project-issues";

#line default
#line hidden
#nullable disable
            // The root element's x-init calls getAudit as soon as Alpine initialises it, and
            // x-show hides the whole form while the store flag isShowingProjectComponent is true.
            // Both action buttons are disabled while isBusy is set, which pairs with the isBusy
            // guard inside saveAudit and submitAudit.
            WriteLiteral(@"<div x-data=""initRootAlpine()"" x-init=""getAudit()"" x-show=""!$store.isShowingProjectComponent"">
    <div id=""sticky-top"">
        <div class=""page_title_m"">
            <div class=""pull-right"">
                <button type=""button"" class=""btn btn-outline-default m-r-md"" x-bind:disabled=""isBusy"" x-on:click=""saveAudit()"">
                    暂存
                </button>
                <button type=""button"" class=""btn btn-primary m-r-md"" x-bind:disabled=""isBusy"" x-on:click=""submitAudit()"">
                    提交
                </button>
                <button class=""btn btn-outline-default"" onclick=""alpineBackReturnUrlOr('/works/project-issue-unsent');"">
                    <i class=""lean-icon left-s-line m-r-xs""></i>返回
                </button>
            </div>
            <div class=""title"">
                项目下发单
            </div>
        </div>
    </div>

    <div class=""wrapper m-b-lg"" style=""padding-top:0;"">
        <!-- 项目下发列表 -->
        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
 ");
            // The #issueProjectsBlock div is empty here; the IssueProjectsBlock component created
            // in the footer script mounts into it by selector.
            WriteLiteral(@"           <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">项目</span>
            </div>
            <div class=""panel-body no-wrapper"" x-show=""isExpand"">
                <div id=""issueProjectsBlock"">
                </div>
            </div>
        </div>

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">
              ");
            // The title input writes straight into $store.audit.title and marks the page dirty
            // only on change. Typing alone does not trigger that until the field loses focus.
            WriteLiteral(@"      下发主题<span class=""pz_required m-l-xs"">*</span>
                    <span class=""m-l text-muted"">
                        (说明：请概括本次项目发布内容)
                    </span>
                </span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <input id=""project_title"" type=""text"" class=""form-control"" placeholder=""例如：LeanPM发布""
                    x-model=""$store.audit.title"" x-on:change=""$store.isDirty=true;"">
            </div>
        </div>

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">附件</span>

                <span class=""m-l text-muted"">
                    ( <i class=""fa fa-hand-");
            // The #attachment div is filled by the Attachment component from the footer script.
            // Each panel keeps its own isExpand flag in a local x-data scope, so collapsing one
            // panel leaves the others unchanged.
            WriteLiteral("o-down\"></i>\n                    此处上传附件本次下发所有项目均可查阅，若有特殊指向附件请点击对应项目名称进入编辑页面上传)\n                </span>\n            </div>\n            <div class=\"panel-body no-wrapper\" x-show=\"isExpand\">\n                <div id=\"attachment\"></div>\n            </div>\n        </div>\n\n        ");
            // Opens a tag helper scope for vc:workflow-logs. The child content lambda writes
            // nothing, so the element has no body of its own.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "4a3fd4744d98423e074b70dfe0e924b2f0663a1208cbb9d6ff2940318abce97d8032", async() => {
                return;
            }
            );
            // CreateTagHelper builds the instance through the page's activator, which supplies the
            // IViewComponentHelper its constructor needs.
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            // Output written between Begin and EndWriteTagHelperAttribute is buffered rather than
            // sent to the response. That buffered text becomes the attribute value.
            BeginWriteTagHelperAttribute();
#nullable restore
#line 57 "/Views/WorkPages/Issue_Submit.cshtml"
// WriteLiteral writes the value unencoded into the buffer, so auditId receives the raw text form
// of Model.Id.
WriteLiteral(Model.Id);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            // Sets the property and also registers the "audit-id" attribute on the context;
            // ProcessInvokeAsyncArgs only passes auditId when that attribute name is present.
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
#nullable restore
#line 57 "/Views/WorkPages/Issue_Submit.cshtml"
// Same buffering pattern as audit-id, here producing the userId string from Model.CurrentUserId.
WriteLiteral(Model.CurrentUserId);

#line default
#line hidden
#nullable disable
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.userId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("user-id", __WorkflowLogsViewComponentTagHelper.userId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Runs the tag helper's ProcessAsync, which invokes the WorkflowLogs view component.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // ProcessAsync always calls SetHtmlContent, so the content counts as modified and this
            // fallback to the empty child content normally does not run.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // ProcessAsync set TagName to null, so only the component's HTML is written here, with
            // no vc:workflow-logs wrapper.
            Write(__tagHelperExecutionContext.Output);
            // End pops the scope and returns the enclosing execution context. The same field is
            // reused by the later partial tag helper.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The #workflow and #copyInfo placeholders below are filled by the Workflow and
            // CopyInfo components from the footer script.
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

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                <");
            // The remark textarea binds to $store.audit.remark and, like the title, sets isDirty
            // on change.
            WriteLiteral(@"/span>
                <span class=""panel-title"">抄送</span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <!-- 抄送 -->
                <div id=""copyInfo""></div>
            </div>
        </div>

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">提交意见</span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <textarea class=""form-control"" x-model=""$store.audit.remark""
                    x-on:change=""$store.isDirty=true;""></textarea>
            </div>
        </div>
    </div>
</di");
            WriteLiteral("v>\n\n");
            // The footer section body runs only when the layout renders the section. Its script
            // therefore runs after the form markup above is in the page, so the component
            // selectors can find their divs.
            DefineSection("footer", async() => {
                WriteLiteral("\n");
                // Self-closing partial tag with no child content; the partial name comes from the
                // static __tagHelperAttribute_0.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "4a3fd4744d98423e074b70dfe0e924b2f0663a1208cbb9d6ff2940318abce97d12422", async() => {
                    return;
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                // The cast is valid because __tagHelperAttribute_0 is built with the string
                // "_ReceiveTasks" as its value.
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // The client-side auditId is the same Model.Id used for the workflow-logs
                // component. All service calls and components on the page key off it.
                WriteLiteral("\n\n<script type=\"text/javascript\">\n    var auditId = \'");
#nullable restore
#line 126 "/Views/WorkPages/Issue_Submit.cshtml"
               // Write HTML-encodes the value, which lands inside a single-quoted JavaScript
               // string.
               Write(Model.Id);

#line default
#line hidden
#nullable disable
                // The stores must exist before Alpine evaluates the root x-show and before the
                // components are created; 'audit' starts with an empty attachments.items list
                // until getAudit replaces it.
                WriteLiteral(@"';
    var Spruce = shared.utils.Spruce;
    Spruce.store('audit', { attachments: { items: [] } });
    Spruce.store('isDirty', false);
    Spruce.store('isShowingProjectComponent', false);

    // 项目下发block
    var issueProjectsBlockComponent = shared.componentFactory.create({
        selector: '#issueProjectsBlock',
        component: 'IssueProjectsBlock',
        data: {
            auditId: auditId,
            isSecretProjectEnabled: '");
#nullable restore
#line 137 "/Views/WorkPages/Issue_Submit.cshtml"
                              // A true C# bool writes "True", so the comparison gives JavaScript
                              // true; false or a missing ViewBag value writes something else and
                              // gives false.
                              Write(ViewBag.IsSecretProjectEnabled);

#line default
#line hidden
#nullable disable
                // batchUploadCallback saves the current audit before starting the upload, and it
                // clears the dirty flags first. If saveAudit rejects, there is no rejection
                // handler, so the upload never starts. updatedCallback forwards each change to the
                // project list into the workflow component's step handlers.
                WriteLiteral(@"' == 'True', // 是否可以下发保密项目
            // 编辑项目时，隐藏项目下发单其他内容
            showingProjectCallback: function (isShowingProjectComponent) {
                Spruce.reset('isShowingProjectComponent', isShowingProjectComponent);
            },
            // 项目列表数据变化（导入、创建、修改、删除）的回调
            updatedCallback: function (projectsGroup) {
                assignWorkflowStepHandlerPersons(projectsGroup);
            },
            // 批量导入时，先暂存项目下发单，再批量导入
            batchUploadCallback: function () {
                var audit = zipAuditSync(Spruce.store('audit'));
                shared.services.auditService.saveAudit(audit).then(function (result) {
                    resetIsDirtySync();
                    shared.services.uploaderService.upload('#batchUpload'); // 开始上传
                });
            }
        }
    });

    // 附件
    var attachmentComponent = shared.componentFactory.create({
        selec");
                // The Workflow component is created with isNew true and the Issue workflow type.
                // Every component shares the one auditId.
                WriteLiteral(@"tor: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId
        }
    });

    // 工作流组件
    var workflowComponent = shared.componentFactory.create({
        selector: '#workflow',
        component: 'Workflow',
        data: {
            type: shared.enums.EWorkflowType.Issue,
            auditId: auditId,
            isNew: true
        }
    });

    // 抄送组件
    var copyInfoComponent = shared.componentFactory.create({
        selector: '#copyInfo',
        component: 'CopyInfo',
        data: {
            auditId: auditId
        }
    });

    // 工作流组件更新审批人
    function assignWorkflowStepHandlerPersons(projectsGroup) {
        workflowComponent.assignWorkflowStepHandlerPersons(projectsGroup);
    }

");
                // Builds the payload from the store's audit plus each component's current data,
                // with projects and copy_infos merged into data. Attachments are rebuilt from the
                // projects and the attachment list, and the flow fields are read from the workflow
                // component. The title is trimmed and a missing title becomes an empty string. For
                // example, "  spring batch " becomes "spring batch", while "   " becomes "" and
                // later fails the title check. audit.flow || {} lets a record without a flow still
                // merge.
                WriteLiteral(@"        function zipAuditSync(audit) {
            var projects = issueProjectsBlockComponent.getDataSync().projects;
            var copyInfo = copyInfoComponent.getDataSync();
            var data = Object.assign({}, audit.data, {
                projects: projects,
                copy_infos: copyInfo
            });
            var attachments = attachmentComponent.getDataSync();
            attachments.items = shared.services.uiService.zipAuditProjectsAttachmentsSync(projects, attachments.items);
            var flow = Object.assign({}, audit.flow || {}, {
                code: workflowComponent.getDataSync().code,
                steps: workflowComponent.getDataSync().steps,
                tips: workflowComponent.getDataSync().tips,
                default_score: workflowComponent.getDataSync().defaultScore,
                score_options: workflowComponent.getDataSync().scoreOptions
            });
            return Object.assign({}, audit, {
                title: audit.title ? audit.title.trim() : '',
                data: data,
                attachments: attachments,
                flow: flow
            });");
                WriteLiteral("\n        }\n\n");
                // Checks run in a fixed order (title, then projects, then workflow), and && stops
                // at the first failure, so at most one failing check reports per attempt. Saving
                // uses only the workflow component's save check, so a draft can be saved with an
                // empty title.
                WriteLiteral(@"        function verifyAuditSync(audit) {
            return verifyTitleNotEmptySync(audit)
                && issueProjectsBlockComponent.verifySync()
                && workflowComponent.verifySync();
        }
    // 暂存audit数据合法性验证
    function verifySaveAuditSync(audit) {
        return workflowComponent.verifySaveSync();
    }
");
                // !! turns an empty string, null or undefined into false, which shows the warning
                // toast.
                WriteLiteral(@"        function verifyTitleNotEmptySync(audit) {
            var valid = !!audit.title;
            if (!valid) {
                shared.services.toasterService.show({ type: 'warning', title: '请填写下发主题' });
            }
            return valid;
        }

");
                // Returns the root Alpine data object. getAudit replaces the whole 'audit' store
                // with the fetched record. isBusy blocks a second save or submit while one request
                // is pending, and it is only set after validation passes, so a failed check leaves
                // the buttons usable.
                WriteLiteral(@"        function initRootAlpine() {
            return {
                isBusy: false,
                getAudit: function () {
                    shared.services.auditService.getAudit(auditId).then(function (audit) {
                        Spruce.reset('audit', audit);
                    });
                },
                saveAudit: function () {
                    var _self = this;
                    if (_self.isBusy) {
                        return;
                    }
                    var audit = zipAuditSync(Spruce.store('audit'));
                    if (!verifySaveAuditSync(audit)) {
                        return;
                    }
                    _self.isBusy = true;
                    shared.services.auditService.saveAudit(audit).then(function (result) {
                        resetIsDirtySync();
                        shared.services.toasterService.show({ type: 'success', title: '暂存成功' });
                        _self.isBusy = false;
                    }, function () {
       ");
                // On a successful submit, isBusy is left true because the page navigates away, and
                // the dirty flags are cleared first so the beforeunload prompt does not fire. On
                // failure, isBusy is reset so the user can retry.
                WriteLiteral(@"                 _self.isBusy = false;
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
                        alpineBackReturnUrlOr('/works/project-issue-unsent');
                    }, function () {
                        _self.isBusy = false;
                    });
                }
            }
        }

");
                // The page counts as dirty if the store flag or any of the four components reports
                // changes; || stops at the first true value.
                WriteLiteral(@"        function getIsDirtySync() {
            return Spruce.store('isDirty')
                || issueProjectsBlockComponent.getIsDirtySync()
                || attachmentComponent.getIsDirtySync()
                || workflowComponent.getIsDirtySync()
                || copyInfoComponent.getIsDirtySync();
        }

");
                // Clears the store flag and every component's flag together, so getIsDirtySync
                // returns false right after a successful save or submit.
                WriteLiteral(@"        function resetIsDirtySync() {
            Spruce.reset('isDirty', false);
            issueProjectsBlockComponent.resetIsDirtySync();
            attachmentComponent.resetIsDirtySync();
            workflowComponent.resetIsDirtySync();
            copyInfoComponent.resetIsDirtySync();
        }

");
                // Setting event.returnValue asks the browser to confirm leaving the page, but only
                // while something is still dirty.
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
        /// These RazorInject properties are assigned by the page activator after construction;
        /// default! only satisfies nullability until then.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Models.ProjectIssueViewModel> Html { get; private set; } = default!;
        #nullable disable
        /// <summary>
        /// One runner per page instance drives each tag helper's ProcessAsync in turn.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        #nullable restore
        #line hidden
        /// <summary>
        /// Static and shared by every render: the partial tag helper's "name" attribute with the
        /// value "_ReceiveTasks".
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Blocked on https://github.com/dotnet/roslyn/issues/5855")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in the generated file")]
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        /// <summary>
        /// The scope manager is built on first use and ties tag helper scopes to this page's
        /// writing-scope methods.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Blocked on https://github.com/dotnet/roslyn/issues/5855")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in the generated file")]
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Lazy creation means the manager exists only once a tag helper scope is first
                // opened.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Backing store for the lazily created scope manager.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Blocked on https://github.com/dotnet/roslyn/issues/5855")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in the generated file")]
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = default!;
        /// <summary>
        /// Holds the innermost tag helper context. Begin replaces it and End restores the outer
        /// one, so it must not be read outside a Begin/End pair.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Blocked on https://github.com/dotnet/roslyn/issues/5855")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in the generated file")]
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext = default!;
        #line hidden
        #pragma warning disable 0169
        /// <summary>
        /// Receives the text captured by EndWriteTagHelperAttribute before it is copied to a tag
        /// helper property.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Blocked on https://github.com/dotnet/roslyn/issues/5855")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in the generated file")]
        private string __tagHelperStringValueBuffer = default!;
        #pragma warning restore 0169
        /// <summary>
        /// Each render replaces these fields with fresh instances from CreateTagHelper.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Blocked on https://github.com/dotnet/roslyn/issues/5855")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in the generated file")]
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Blocked on https://github.com/dotnet/roslyn/issues/5855")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in the generated file")]
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #line hidden
        /// <summary>
        /// Handles vc:workflow-logs elements by invoking the "WorkflowLogs" view component with the
        /// element's attributes as arguments.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Blocked on https://github.com/dotnet/roslyn/issues/5855")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Used in the generated file")]
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElement("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            /// <summary>
            /// The view component helper needs a ViewContext before InvokeAsync, which ProcessAsync
            /// supplies through Contextualize.
            /// </summary>
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            /// <summary>
            /// Filled with the current ViewContext by the framework; HtmlAttributeNotBound keeps
            /// markup attributes from setting it.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBound]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContext]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// Set from the audit-id and user-id attributes; names match the view component's
            /// argument keys.
            /// </summary>
            public string auditId { get; set; }
            public string userId { get; set; }
            /// <summary>
            /// Contextualize runs first because the helper needs the current view context, and the
            /// null-conditional skips it when the helper lacks IViewContextAware. The component's
            /// HTML replaces the element's content, and TagName null drops the outer tag.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var __helperResult = (await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context)));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__helperResult);
            }

            /// <summary>
            /// Adds only arguments whose attribute appears in the markup, so an omitted attribute
            /// leaves its key out rather than passing null. With both attributes present, as here,
            /// the dictionary is { auditId, userId }.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("audit-id"))
                {
                    args["auditId"] = auditId;
                }if (__context.AllAttributes.ContainsName("user-id"))
                {
                    args["userId"] = userId;
                }
                return args;
            }
        }
    }
}
#pragma warning restore 1591
