/*
 * Renders the page at /works/project-change-new, a project change form whose markup sets up panels
 * for the changed projects, the title, attachments, the change reason, the workflow, copy
 * recipients and a submit remark. It also adds a footer section holding the _ReceiveTasks partial
 * and an inline script. The script mounts four components into the placeholder divs and keeps the
 * form's own fields in the Spruce store 'audit'. Every save, submit, batch upload or diff preview
 * first merges component data into that audit through zipAuditSync. A first save or submit creates
 * the audit from the URL's puid values, writes the new id into the address bar, then saves or
 * submits the merged data. Unsaved state is the store's isDirty flag combined with each
 * component's own flag.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line default
    #line hidden

    #nullable restore
    // Registers the route template /works/project-change-new, the same path recordIdSync writes
    // back with an id query. CreateNewOnMetadataUpdate makes hot reload swap in a new type instead
    // of patching this one.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/works/project-change-new")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "d923c600485a6378a2eeb5db2cf041235b0d4e7c407ea9a7b803e152a21aaf7c", "/Pages/Works/ProjectChanges/ProjectChangeNew.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "b2c392f12c3027fd0619832c5952585a4ac9413e8167d73b7a787151dff3e1e7", "/Pages/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Works/ProjectChanges/ProjectChangeNew.cshtml")]
    #nullable restore
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Works_ProjectChanges_ProjectChangeNew : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        /// <summary>
        /// Static and shared by every render; its value is copied into the partial tag helper's
        /// Name, so the footer renders the partial called _ReceiveTasks.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0649
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        #pragma warning restore 0649
        /// <summary>
        /// Runs every tag helper added to the current execution context; one runner per page
        /// instance.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        #pragma warning disable 0169
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        /// <summary>
        /// Backing field for the lazy property below; stays null until the first tag helper scope
        /// begins.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Created on first use and bound to the page's own writing-scope methods, so tag
                // helper bodies write into nested buffers and not straight to the response.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Reassigned each time the footer section runs, since CreateTagHelper yields a fresh
        /// helper for that render.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the body markup in order, then registers the footer section. Nothing from the
        /// footer is written here; it runs only when the section is rendered.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // Only stored in ViewBag for other views sharing this request's view data; nothing in
            // this page reads them back.
            ViewBag.Menu = "work-center";
            ViewBag.TabMenu = "project-changes";
            // The root div takes its state from initRootAlpine() and loads the audit once via
            // getAudit(). It is hidden while $store.isShowingModal is true, which the
            // project-block and diff-modal callbacks set. The first two buttons call saveAudit and
            // submitAudit and stay disabled while isBusy is set.
            WriteLiteral("<div x-data=\"initRootAlpine()\" x-init=\"getAudit()\" x-show=\"!$store.isShowingModal\">\n    <div id=\"sticky-top\">\n        <div class=\"page_title_m\">\n            <div class=\"pull-right\">\n                <button type=\"button\" class=\"btn btn-outline-default m-r-md\" x-bind:disabled=\"isBusy\"\n                    x-on:click=\"saveAudit()\">\n                    暂存\n                </button>\n                <button type=\"button\" class=\"btn btn-primary m-r-md\" x-bind:disabled=\"isBusy\"\n                    x-on:click=\"submitAudit()\">\n                    提交\n                </button>\n                <button class=\"btn btn-outline-default\"\n                    onclick=\"alpineBackReturnUrlOr('/works/project-change-unsent');\">\n                    <i class=\"lean-icon left-s-line m-r-xs\"></i>返回\n                </button>\n            </div>\n            <div class=\"title\">\n                项目变更单\n            </div>\n        </div>\n    </div>\n    <div class=\"wrapper m-b-xs\" style=\"padding-top:0;\">\n     " +
                "   <!-- 项目变更列表 -->\n        <div x-data=\"");
            // Every panel keeps its own isExpand flag, so collapsing one leaves the others open.
            // The changeProjectsBlock div is only a mount point filled by the ChangeProjectsBlock
            // component in the footer script.
            WriteLiteral(@"{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable""
                style=""position:relative;"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">项目变更</span>
            </div>
            <div class=""panel-body no-padder"" x-show=""isExpand"">
                <div id=""changeProjectsBlock"" on-preview-diff=""previewDiff()"">
                </div>
            </div>
        </div>

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" cl");
            // The title input binds to $store.audit.title and marks the form dirty on change.
            // Saving accepts an empty title; only verifyTitleNotEmptySync, reached on submit,
            // rejects it after zipAuditSync trims it.
            WriteLiteral(@"ass=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">
                    变更主题<span class=""pz_required m-l-xs"">*</span>
                    <span class=""m-l text-muted"">
                        (说明：请概括本次项目变更内容)
                    </span>
                </span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <input id=""project_title"" type=""text"" class=""form-control"" placeholder=""例如：LeanPM项目变更""
                    x-model=""$store.audit.title"" x-on:change=""$store.isDirty=true;"">
            </div>
        </div>

        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
           ");
            // The attachment div is a mount point for the Attachment component; its items are
            // merged with per-project attachments in zipAuditSync.
            WriteLiteral(@"     <span class=""panel-title"">附件</span>

                <span class=""m-l text-muted"">
                    ( <i class=""fa fa-hand-o-down""></i>
                    此处上传附件本次变更所有项目均可查阅，若有特殊指向附件请点击对应项目名称进入编辑页面上传)
                </span>
            </div>
            <div class=""panel-body no-wrapper"" x-show=""isExpand"">
                <div id=""attachment""></div>
            </div>
        </div>


        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">变更说明</span>
            </div>
            <div class=""panel-body"" x-show=""isExpand"">
                <textarea class=""form-control"" x-model=""$store.audit.data.modified_reason""
         ");
            // The reason lives under audit.data.modified_reason; it survives zipAuditSync because
            // that function starts from audit.data and only overrides projects,
            // cached_project_puids and copy_infos.
            WriteLiteral(@"           x-on:change=""$store.isDirty=true;""></textarea>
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
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
             ");
            // The copyInfo div is filled by the CopyInfo component. The remark below is a
            // top-level audit field, kept by the outer Object.assign in zipAuditSync.
            WriteLiteral(@"       <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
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
                <textarea class=""form-control"" x-model=""$store.audit.remark""
                    x-on:change=""$store.isDirty=true;""></textarea>
            </div>
   ");
            // Closes the wrapper and the root div; the rest of the output belongs to the footer
            // section.
            WriteLiteral("     </div>\n    </div>\n</div>\n\n");
            // The callback runs when the section is rendered, so the partial and the script are
            // written wherever the footer section is placed, not here in the body.
            DefineSection("footer", async () => {
                WriteLiteral("\n");
                // Begin pushes a new execution context for a self-closing partial tag with an
                // empty body; it must be paired with End below or later tag helpers would nest
                // inside this one.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "d923c600485a6378a2eeb5db2cf041235b0d4e7c407ea9a7b803e152a21aaf7c11568", async () => {
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                // Copies "_ReceiveTasks" into the helper's Name and records the attribute, so the
                // runner knows which partial to render.
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                // When no helper replaced the content, the empty child body is still run so Output
                // is complete before it is written.
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                // Pops this context and restores the previous one, if any.
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // auditId is the first id query value and stays undefined on a fresh form. puids
                // keeps every puid value, and only the create calls in saveAuditRequest and
                // submitAuditRequest use them. The stores start with empty data and an empty
                // attachment list, so bindings such as audit.data.modified_reason have an object
                // to read.
                WriteLiteral(@"

<script type=""text/javascript"">
    var params = shared.services.commonService.getUrlParamsSync();
    var auditId = params && params.id && params.id[0];
    var puids = params && params.puid;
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
            puids: puids,
            isSecretProjectEnabled: '");
                // The flag is written as text inside a quoted script literal; a true value renders
                // as True and makes the comparison true, anything else, such as False, makes it
                // false.
                Write(ViewBag.IsSecretProjectEnabled);
                // batchUploadCallback saves first so the audit has a server id. It then hands that
                // id to the project block before starting the upload on #batchUpload.
                // updatedCallback forwards project groups so the workflow can assign step handlers
                // from them.
                WriteLiteral(@"' == 'True', // 是否可以下发保密项目
            // 编辑项目时，隐藏项目变更单其他内容
            showingModalCallback: function (isShowingModal) {
                Spruce.reset('isShowingModal', isShowingModal);
            },
            // 项目列表数据变化（导入、修改、追加，不含删除）的回调
            updatedCallback: function (projectsGroup) {
                assignWorkflowStepHandlerPersons(projectsGroup);
            },
            // 批量导入时，先暂存项目变更单，再批量导入
            batchUploadCallback: function () {
                var audit = zipAuditSync(Spruce.store('audit'));
                saveAuditRequest(audit).then(function (result) {
                    Spruce.reset('audit', result);
                    resetIsDirtySync();
                    changeProjectsBlockComponent.updateAuditIdSync(result.id);
                    shared.services.uploaderService.upload('#batchUpload'); // 开始上传
                });
            },
            // 批量导入
            previewDiffCallback: function () {
                previewDiff();
            }
        }
    });

    // 附件
  ");
                // All three components get the auditId read from the URL, undefined for a new
                // form. Only the project block is told the id after a later save, through
                // updateAuditIdSync. The workflow is created with the Change type and isNew set.
                WriteLiteral(@"  var attachmentComponent = shared.componentFactory.create({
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
            type: shared.enums.EWorkflowType.Change,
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
                // Returns a new audit object without assigning to the store. Project, puid-cache
                // and copy data from the components override the same keys in audit.data, while
                // other data keys are kept. Existing flow fields are kept, and the five workflow
                // values override theirs. The title is trimmed and a missing title becomes ''. For
                // example, '  Q3 move ' becomes 'Q3 move', while '   ' becomes '' and later fails
                // the title check.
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
                score_options: workflowComponent.getDataSync().scoreOptions
            });
            console.log('==', flow)
            return Object.assign({}, audit, {
                title: audit.title ? audit.title.trim() : '',
                data: data,
                attachments: attachments,
                flow: flow
            });
        }

");
                // Checks run in order and stop at the first failure: title, then the project
                // block, then the workflow. A missing title skips both component checks.
                // verifySaveAuditSync below asks only the workflow's save rules, so a draft may
                // lack a title or valid projects.
                WriteLiteral(@"        function verifyAuditSync(audit) {
            return verifyTitleNotEmptySync(audit)
                && changeProjectsBlockComponent.verifySync()
                && workflowComponent.verifySync();
        }
    // 暂存audit数据合法性验证
    function verifySaveAuditSync(audit) {
        return workflowComponent.verifySaveSync();
    }
");
                // Any falsy title, including the '' that zipAuditSync makes from blanks, shows a
                // warning toast and returns false.
                WriteLiteral(@"        function verifyTitleNotEmptySync(audit) {
            var valid = !!audit.title;
            if (!valid) {
                shared.services.toasterService.show({ type: 'warning', title: '请填写变更主题' });
            }
            return valid;
        }
");
                // With an id, saves and resolves with the audit passed in. Without one, it creates
                // an audit from puids, fetches it and records the new id in the URL. It then sets
                // the id on both the local audit and the store, so the next call takes the first
                // branch. Finally it re-merges component data over the empty new audit and saves
                // it. The final then resolves with the audit variable as reassigned in that
                // branch.
                WriteLiteral(@"        function saveAuditRequest(audit) {
            if (audit.id) { // 已暂存过
                var request = shared.services.auditService.saveAudit(audit).then(function () {
                    return audit;
                });
            } else {    // 首次暂存
                var request = shared.services.auditService.createUpdateProjectsAudit(puids).then(function (id) {
                    return shared.services.auditService.getAudit(id);
                }).then(function (newAudit) {
                    recordIdSync(newAudit.id);
                    audit.id = newAudit.id;
                    Spruce.store('audit').id = newAudit.id;
                    audit = zipAuditSync(audit);    //  使用组件上的实际数据覆盖新建的空单子的数据
                    return shared.services.auditService.saveAudit(audit);   // 再次暂存单子
                });
            }
            return request.then(function () {
                return audit;
            });
        }
");
                // Same two branches as saveAuditRequest, but the first-time branch submits right
                // after creating and re-merging, with no separate save in between.
                WriteLiteral(@"        function submitAuditRequest(audit) {
            if (audit.id) { // 已暂存过
                var request = shared.services.auditService.submitAudit(audit).then(function () {
                    return audit;
                });
            } else {    // 首次提交
                var request = shared.services.auditService.createUpdateProjectsAudit(puids).then(function (id) {
                    return shared.services.auditService.getAudit(id);
                }).then(function (newAudit) {
                    recordIdSync(newAudit.id);
                    audit.id = newAudit.id;
                    Spruce.store('audit').id = newAudit.id;
                    audit = zipAuditSync(audit);    //  使用组件上的实际数据覆盖新建的空单子的数据
                    return shared.services.auditService.submitAudit(audit);
                });
            }
            return request.then(function () {
                return audit;
            });
        }

");
                // getAudit only replaces the store when a truthy audit comes back. saveAudit
                // ignores clicks while busy, and validates before setting isBusy, so a failed
                // check never leaves the buttons disabled. On success it stores the returned audit
                // and clears every dirty flag. It then passes the id to the project block, shows a
                // toast and clears isBusy, which a failed request also clears.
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
                        changeProjectsBlockComponent.updateAuditIdSync(result.id)");
                // submitAudit guards and validates the same way. On success it clears the dirty
                // flags before navigating away, so the beforeunload handler does not prompt. It
                // leaves isBusy set, since the page is left, and clears it only on failure.
                WriteLiteral(@";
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
                        alpineBackReturnUrlOr('/works/project-change-unsent');
                    }, function (e) {
                        _self.isBusy = false;
                    });
                }
            }
        }

");
                // Dirty if the store flag or any of the four components reports changes;
                // evaluation stops at the first true value.
                WriteLiteral(@"        function getIsDirtySync() {
            return Spruce.store('isDirty')
                || changeProjectsBlockComponent.getIsDirtySync()
                || attachmentComponent.getIsDirtySync()
                || workflowComponent.getIsDirtySync()
                || copyInfoComponent.getIsDirtySync();
        }

");
                // Clears the store flag and all four component flags together; after a save every
                // part matches the stored audit, so getIsDirtySync returns false.
                WriteLiteral(@"        function resetIsDirtySync() {
            Spruce.reset('isDirty', false);
            changeProjectsBlockComponent.resetIsDirtySync();
            attachmentComponent.resetIsDirtySync();
            workflowComponent.resetIsDirtySync();
            copyInfoComponent.resetIsDirtySync();
        }

");
                // Replaces the current history entry instead of adding one. A reload then reads
                // the saved id from the URL and getAudit loads the stored audit, so a second
                // create never runs on reload.
                WriteLiteral(@"        function recordIdSync(id) {
            history.replaceState(null, null, '/works/project-change-new?id=' + id);
        }

");
                // Setting returnValue asks the browser to confirm leaving, but only while
                // getIsDirtySync is true.
                WriteLiteral(@"        window.addEventListener(""beforeunload"", function(event) {
            if (getIsDirtySync()) {
                event.returnValue = ""直接离开会丢失未暂存的数据，您确认要离开吗？"";
            }
        }); 

");
                // Saves first so the server holds the current projects before the diff is shown,
                // then updates the store and project block as saveAudit does. Secret puids come
                // from the saved result's projects: for projects [{puid:'a', is_secret:true},
                // {puid:'b'}] the list is ['a']. The modal callback toggles isShowingModal, which
                // hides the root form while the diff is open.
                WriteLiteral(@"        function previewDiff() {
            var audit = zipAuditSync(Spruce.store('audit'));
            saveAuditRequest(audit).then(function (result) {
                Spruce.reset('audit', result);
                resetIsDirtySync();
                changeProjectsBlockComponent.updateAuditIdSync(result.id);
                const secretProjects = _.filter(result.data.projects, { is_secret: true });
                const secretProjectsPuids = _.map(secretProjects, 'puid');
                shared.services.diffProjectsService.show({
                    auditId: result.id,
                    secretProjectsPuids, // 保密项目puids（保密项目增加小锁icon标识）
                    callback: function (isShowingModal) {
                        Spruce.reset('isShowingModal', isShowingModal);
                    }
                });
            });
        }
</script>
");
            }
            );
        }
        #pragma warning restore 1998
        #nullable restore
        /// <summary>
        /// Set through Razor's inject activation when the page is created, not by this class.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<Pages_Works_ProjectChanges_ProjectChangeNew> Html { get; private set; } = default!;
        #nullable disable
        #nullable restore
        /// <summary>
        /// Casts the page context's view data to the typed dictionary; it is null while PageContext
        /// is null.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<Pages_Works_ProjectChanges_ProjectChangeNew> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<Pages_Works_ProjectChanges_ProjectChangeNew>)PageContext?.ViewData;
        #nullable disable
        #nullable restore
        /// <summary>
        /// The page type is its own model type here, and the model is read through ViewData, so it
        /// needs PageContext to be set.
        /// </summary>
        public Pages_Works_ProjectChanges_ProjectChangeNew Model => ViewData.Model;

        #line default
        #line hidden
        #nullable disable
    }
}
#pragma warning restore 1591
