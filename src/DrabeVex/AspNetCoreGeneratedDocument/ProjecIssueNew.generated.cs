/*
 * Renders the page at route /works/project-issue-new, where a user fills in one project-issue
 * audit. The server writes fixed HTML panels and registers a footer section holding a partial and
 * a browser script. That script reads the audit id from the query string, keeps the audit in a
 * shared store, and builds four client components (projects, attachments, workflow, copy info)
 * inside the empty containers the panels leave. Save and submit both merge the store and the
 * components into one audit object through zipAuditSync, validate it, and send it, requesting a
 * new id first when the audit has none. Unsaved-change state is spread over a store flag and every
 * component, and a beforeunload handler reads all of them.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Antiforgery;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Cors;
    using Microsoft.AspNetCore.DataProtection;
    using Microsoft.AspNetCore.Diagnostics;
    using Microsoft.AspNetCore.Diagnostics.HealthChecks;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Identity;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Diagnostics;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.AspNetCore.OutputCaching;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.TagHelpers;
    using Microsoft.AspNetCore.Rewrite;
    using Microsoft.AspNetCore.Routing;
    using Microsoft.AspNetCore.Routing.Constraints;
    using Microsoft.AspNetCore.Session;
    using Microsoft.AspNetCore.StaticFiles;
    using Microsoft.AspNetCore.WebSockets;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Localization;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Options;
    using Microsoft.Extensions.Primitives;
#nullable restore
#line 1 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"
using System;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"
using System.Threading.Tasks;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.RazorPages;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"
using Microsoft.AspNetCore.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.Localization;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// The RouteTemplate value here is the same path the script writes back into the address bar in
    /// recordIdSync, so the two must change together; the checksum attributes record SHA-256 hashes
    /// of the page and _ViewImports sources.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Works/ProjectIssues/ProjecIssueNew.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"3e32b78afd0e721e8c632f0409a2ea2dc379981b02154e49a1bac2cc077906be", @"/Pages/Works/ProjectIssues/ProjecIssueNew.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"b2c392f12c3027fd0619832c5952585a4ac9413e8167d73b7a787151dff3e1e7", @"/Pages/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/works/project-issue-new")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Works_ProjectIssues_ProjecIssueNew : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", (object)"_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0169
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        /// <summary>
        /// Points at the tag helper element being rendered; it is set by Begin and replaced by End
        /// in the footer, so it is only meaningful between those two calls.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Created lazily on first use, so a render that never reaches a tag helper never allocates
        /// one.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    // Binds the manager to this page's writing-scope methods, so a tag helper's
                    // child content is captured in a buffer instead of going straight to the
                    // response.
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Runs each tag helper added to an execution context; one runner serves every tag helper
        /// this page instance renders.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole page in order: menu keys into ViewBag, the body markup, then the footer
        /// section, whose content is written only when the layout renders that section.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 2 "D:\workspace\MyProjects\DrabeVex_restructure\src\DrabeVex.Web\Pages\Works\ProjectIssues\ProjecIssueNew.cshtml"
  
    // ViewBag is shared with the layout, so these two keys and their strings must match whatever
    // reads them there.
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "project-issues";

#line default
#line hidden
#nullable disable
            // The root uses initRootAlpine(), defined in the footer script, as its Alpine state,
            // and x-init loads the audit once the element initialises. The whole form hides while
            // the store's isShowingProjectComponent is true, which only the projects component
            // changes, through its showingProjectCallback. Both action buttons stay disabled while
            // isBusy is true.
            WriteLiteral(@"<div x-data=""initRootAlpine()"" x-init=""getAudit()"" x-show=""!$store.isShowingProjectComponent"">
    <div id=""sticky-top"">
        <div class=""page_title_m"">
            <div class=""pull-right"">
                <button type=""button"" class=""btn btn-outline-default m-r-md"" x-bind:disabled=""isBusy""
                    x-on:click=""saveAudit()"">
                    暂存
                </button>
                <button type=""button"" class=""btn btn-primary m-r-md"" x-bind:disabled=""isBusy""
                    x-on:click=""submitAudit()"">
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
        <div x-data=""{ isExpand: true }"" class=""panel pan");
            // The markup is split across calls at arbitrary points, even mid-word as in "pan" +
            // "el-default", so only the joined text counts. Each panel keeps its own isExpand
            // flag, toggled by clicking its heading.
            WriteLiteral(@"el-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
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
                    下发主题<span class=""pz_required m-l-xs"">*</span>
                    <span class=""m-l text-muted"">
                       ");
            // The title is bound to $store.audit.title. The change event fires on commit (for
            // example on blur), not on each keystroke, and sets the store's dirty flag that the
            // leave warning checks.
            WriteLiteral(@" (说明：请概括本次项目发布内容)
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
                    ( <i class=""fa fa-hand-o-down""></i>
                    此处上传附件本次下发所有项目均可查阅，若有特殊指向附件请点击对应项目名称进入编辑页面上传)
                </span>
            </div>
            <div class=");
            // The id attribute is the selector the script passes to componentFactory.create, so
            // renaming either side leaves the attachment component without a container.
            WriteLiteral(@"""panel-body no-wrapper"" x-show=""isExpand"">
                <div id=""attachment""></div>
            </div>
        </div>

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
         ");
            // The workflow and copy-info containers follow the same rule: their ids must equal the
            // selectors used in the script.
            WriteLiteral(@"       <span class=""m-r-sm"">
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

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">提交意见</span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <textarea class=""form-co");
            // The remark text is bound to $store.audit.remark and marks the store dirty in the
            // same way as the title.
            WriteLiteral(@"ntrol"" x-model=""$store.audit.remark""
                    x-on:change=""$store.isDirty=true;""></textarea>
            </div>
        </div>
    </div>
</div>

");
            // The section callback runs when the layout renders the footer, so the partial and the
            // script appear wherever the layout places that section.
            DefineSection("footer", async() => {
                WriteLiteral("\n");
                // Opens a scope for the self-closing partial element; the long string is a unique
                // id for this tag helper instance, and the empty lambda stands for its body.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "3e32b78afd0e721e8c632f0409a2ea2dc379981b02154e49a1bac2cc077906be10673", async() => {
                }
                );
                // The helper is created, then added to the context, before its Name is set, so the
                // runner sees the configured instance.
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
                // The partial helper renders the named partial into the context's output. When it
                // leaves the content untouched, SetOutputContentAsync fills in the element's own
                // child content instead, which is empty here.
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                // Writes the partial's output into the section. End then closes the scope and
                // restores the context that was active before Begin.
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // auditId is the first value of the id query parameter and is undefined when the
                // URL has none, which makes this a new audit. The audit store starts with an empty
                // attachments.items list, so code that runs before getAudit resolves still finds a
                // list.
                WriteLiteral(@"

<script type=""text/javascript"">
    var params = shared.services.commonService.getUrlParamsSync();
    var auditId = params && params.id && params.id[0];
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
                // The bool is written as its .NET string form, "True" or "False", inside a script
                // string. Only 'True' compares equal, so a missing or null ViewBag value gives
                // false.
                Write(ViewBag.IsSecretProjectEnabled);
                // Batch import needs a saved audit id first. The steps run in order: save, put the
                // result in the store, write the id into the URL, clear the dirty flags, pass the
                // id to the projects component, and only then start the upload. If the save
                // rejects, nothing after it runs, so the upload never starts.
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
                saveAuditRequest(audit).then(function (result) {
                    Spruce.reset('audit', result);
                    recordIdSync(result.id);
                    resetIsDirtySync();
                    issueProjectsBlockComponent.updateAuditIdSync(result.id);
                    shared.services.uploaderService.upload('#batchUpload'); // 开始上传
                });
            }
        }
    });

    // 附件
    var attachmentComponent = shared.c");
                // The attachment, workflow and copy-info components all receive the auditId read
                // at page load. The workflow also gets the Issue workflow type and isNew: true.
                // Whenever the project list changes, assignWorkflowStepHandlerPersons passes the
                // grouped projects on to the workflow component.
                WriteLiteral(@"omponentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: true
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
                // Builds a fresh object and leaves the store untouched. The new data copies
                // audit.data and adds projects and copy_infos. The component's attachments get the
                // projects' attachments merged in by uiService. The flow keeps any existing
                // audit.flow fields and overrides code, steps, tips, default_score and
                // score_options with the workflow component's values.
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
                audit_type: shared.enums.EAuditType.Project");
                // The title is trimmed, so "  Q3  " becomes "Q3", and a missing title becomes '',
                // which the title check rejects. audit_type is set on every merge, so each request
                // carries it.
                WriteLiteral(@"Issue,
                title: audit.title ? audit.title.trim() : '',
                data: data,
                attachments: attachments,
                flow: flow
            });
        }

");
                // Used only for submit. && stops at the first failed check in the order title,
                // projects, workflow, so later checks do not run. Save uses only the workflow's
                // verifySaveSync, so a draft can be stored with an empty title.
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
                // This runs after zipAuditSync has trimmed the title, so a title of only spaces
                // reaches here as '' and shows the warning toast.
                WriteLiteral(@"        function verifyTitleNotEmptySync(audit) {
            var valid = !!audit.title;
            if (!valid) {
                shared.services.toasterService.show({ type: 'warning', title: '请填写下发主题' });
            }
            return valid;
        }

");
                // With an id, the audit is saved directly. Without one, a new id is fetched,
                // written into the URL and onto the audit, and firstSaveAudit is called. Either
                // way the promise resolves to the local merged audit, not the server's reply, and
                // a rejection passes through to the caller's error handler.
                WriteLiteral(@"        function saveAuditRequest(audit) {
            if (audit.id) {
                var request = shared.services.auditService.saveAudit(audit);
            } else {
                var request = shared.services.commonService.getNewId().then(function (id) {
                    recordIdSync(id);
                    audit.id = id;
                    return shared.services.auditService.firstSaveAudit(audit);
                });
            }
            return request.then(function () {
                return audit;
            });
        }
");
                // Mirrors saveAuditRequest, but calls firstSubmitAudit for a new audit and
                // submitAudit for one that already has an id.
                WriteLiteral(@"        function submitAuditRequest(audit) {
            if (audit.id) {
                var request = shared.services.auditService.submitAudit(audit);
            } else {
                var request = shared.services.commonService.getNewId().then(function (id) {
                    recordIdSync(id);
                    audit.id = id;
                    return shared.services.auditService.firstSubmitAudit(audit);
                });
            }
            return request.then(function () {
                return audit;
            });
        }

");
                // getAudit replaces the store only when the service returns a truthy audit;
                // otherwise the initial empty shape stays. In save and submit, isBusy blocks
                // repeat clicks and is set only after validation passes, so a failed check never
                // leaves the buttons disabled.
                WriteLiteral(@"        function initRootAlpine() {
            return {
                isBusy: false,
                getAudit: function () {
                    shared.services.auditService.getAudit(auditId).then(function (audit) {
                        if (audit) {
                            Spruce.reset('audit', audit);
                        }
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
                    saveAuditRequest(audit).then(function (result) {
                        Spruce.reset('audit', result);
                        resetIsDirtySync();
                        issueProjectsBlockComponent.updateAuditIdSync(result.id);");
                // After a successful save, isBusy is cleared. After a failed one, only isBusy is
                // cleared and the dirty flags stay set, so the leave warning still applies. A
                // successful submit never clears isBusy; it clears the dirty flags before
                // navigating away, so beforeunload does not prompt.
                WriteLiteral(@"
                        shared.services.toasterService.show({ type: 'success', title: '暂存成功' });
                        _self.isBusy = false;
                    }, function () {
                        _self.isBusy = false;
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
                    submitAuditRequest(audit).then(function (result) {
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
                // Clears the same five sources that getIsDirtySync reads, so a component added to
                // one function must be added to the other.
                WriteLiteral(@"        function resetIsDirtySync() {
            Spruce.reset('isDirty', false);
            issueProjectsBlockComponent.resetIsDirtySync();
            attachmentComponent.resetIsDirtySync();
            workflowComponent.resetIsDirtySync();
            copyInfoComponent.resetIsDirtySync();
        }

");
                // replaceState changes the address without a reload or a new history entry. A
                // later refresh then carries the id, and getAudit loads the saved audit instead of
                // starting blank.
                WriteLiteral(@"        function recordIdSync(id) {
            history.replaceState(null, null, '/works/project-issue-new?id=' + id);
        }

");
                // Setting returnValue to a string makes the browser show its own
                // leave-confirmation dialog; when nothing is dirty, nothing is set and the page
                // closes silently.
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
        /// These helpers are filled in by property injection when the page is activated; the
        /// private setters keep other code from replacing them.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<Pages_Works_ProjectIssues_ProjecIssueNew> Html { get; private set; }
        /// <summary>
        /// Casts the page context's ViewData to the typed dictionary, and yields null while
        /// PageContext is null.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<Pages_Works_ProjectIssues_ProjecIssueNew> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<Pages_Works_ProjectIssues_ProjecIssueNew>)PageContext?.ViewData;
        /// <summary>
        /// The model type is this page class itself, read from ViewData.
        /// </summary>
        public Pages_Works_ProjectIssues_ProjecIssueNew Model => ViewData.Model;
    }
}
#pragma warning restore 1591
