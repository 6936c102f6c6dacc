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
#line 1 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 1 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"
using NorvoRix.Diffs;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"
using DrabeVex.Infrastructure;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"
using Newtonsoft.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"

#line default
#line hidden
#nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"2849405e2056d6466f01e15b29950977a4ee38ec7a89d8ffea78ce8cd04ced01", @"/Views/WorkPages/Change_Submit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/WorkPages/Change_Submit.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Views_WorkPages_Change_Submit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeVex.Models.ProjectChangeViewModel>
    #nullable disable
    {
        #line hidden
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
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
        private __Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ReceiveTasks", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 9 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"
  
    ViewBag.Menu = "work-center";
    ViewBag.TabMenu = "project-changes";

#line default
#line hidden
#nullable disable
            WriteLiteral(@"<div x-data=""initRootAlpine()"" x-init=""getAudit()"" x-show=""!$store.isShowingModal"">
    <div id=""sticky-top"">
        <div class=""page_title_m"">
            <div class=""pull-right"">
                <button type=""button"" class=""btn btn-outline-default m-r-md"" x-bind:disabled=""isBusy"" x-on:click=""saveAudit()"">
                    暂存
                </button>
                <button type=""button"" class=""btn btn-primary m-r-md"" x-bind:disabled=""isBusy"" x-on:click=""submitAudit()"">
                    提交
                </button>
                <button class=""btn btn-outline-default"" onclick=""alpineBackReturnUrlOr('/works/project-change-unsent');"">
                    <i class=""lean-icon left-s-line m-r-xs""></i>返回
                </button>
            </div>
            <div class=""title"">
                项目变更单
            </div>
        </div>
    </div>
    <div class=""wrapper m-b-xs"" style=""padding-top:0;"">
        <!-- 项目变更列表 -->
        <div x-data=""{ isExpand: true }"" class=""panel panel-default"">
           ");
            WriteLiteral(@" <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable""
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
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                <");
            WriteLiteral(@"/span>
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
                <span class=""panel-title"">附件</span>

                <");
            WriteLiteral(@"span class=""m-l text-muted"">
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
                    x-on:change=""$store.isDirty=true;""></textarea>
 ");
            WriteLiteral("           </div>\n        </div>\n\n        ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "2849405e2056d6466f01e15b29950977a4ee38ec7a89d8ffea78ce8cd04ced018897", async() => {
            }
            );
            __WorkflowLogsViewComponentTagHelper = CreateTagHelper<__Generated__WorkflowLogsViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__WorkflowLogsViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
            WriteLiteral(Model.Id);
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __WorkflowLogsViewComponentTagHelper.auditId = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("audit-id", __WorkflowLogsViewComponentTagHelper.auditId, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            BeginWriteTagHelperAttribute();
            WriteLiteral(Model.CurrentUserId);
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
</div>

");
            DefineSection("footer", async() => {
                WriteLiteral("\n");
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "2849405e2056d6466f01e15b29950977a4ee38ec7a89d8ffea78ce8cd04ced0113291", async() => {
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                WriteLiteral("\n\n<script type=\"text/javascript\">\n    var auditId = '");
#nullable restore
#line 191 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"
               Write(Model.Id);

#line default
#line hidden
#nullable disable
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
            isSecretProjectEnabled: '");
#nullable restore
#line 202 "D:\Projects\Tools\DrabeVex\DrabeVex.Web\DrabeVex\Views\WorkPages\Change_Submit.cshtml"
                               Write(ViewBag.IsSecretProjectEnabled);

#line default
#line hidden
#nullable disable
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
                shared.services.auditService.saveAudit(audit).then(function (result) {
                    resetIsDirtySync();
                    shared.services.uploaderService.upload('#batchUpload'); // 开始上传
                });
            },
            // 批量导入
            previewDiffCallback: function () {
                previewDiff();
            }
        }
 ");
                WriteLiteral(@"   });

    // 附件
    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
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
     ");
                WriteLiteral(@"       });
            return Object.assign({}, audit, {
                title: audit.title ? audit.title.trim() : '',
                data: data,
                attachments: attachments,
                flow: flow
            });
        }

");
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
                WriteLiteral(@"        function verifyTitleNotEmptySync(audit) {
            var valid = !!audit.title;
            if (!valid) {
                shared.services.toasterService.show({ type: 'warning', title: '请填写变更主题' });
            }
            return valid;
        }

");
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
                WriteLiteral(@"                       _self.isBusy = false;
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
                        alpineBackReturnUrlOr('/works/project-change-unsent');
                    }, function () {
                        _self.isBusy = false;
                    });
                }
            }
        }

");
                WriteLiteral(@"        function getIsDirtySync() {
            return Spruce.store('isDirty')
                || changeProjectsBlockComponent.getIsDirtySync()
                || attachmentComponent.getIsDirtySync()
                || workflowComponent.getIsDirtySync()
                || copyInfoComponent.getIsDirtySync();
        }

");
                WriteLiteral(@"        function resetIsDirtySync() {
            Spruce.reset('isDirty', false);
            changeProjectsBlockComponent.resetIsDirtySync();
            attachmentComponent.resetIsDirtySync();
            workflowComponent.resetIsDirtySync();
            copyInfoComponent.resetIsDirtySync();
        }

");
                WriteLiteral(@"        window.addEventListener(""beforeunload"", function(event) {
            if (getIsDirtySync()) {
                event.returnValue = ""直接离开会丢失未暂存的数据，您确认要离开吗？"";
            }
        }); 

");
                WriteLiteral(@"        function previewDiff() {
            var audit = zipAuditSync(Spruce.store('audit'));
            shared.services.auditService.saveAudit(audit).then(function (result) {
                resetIsDirtySync();
                const secretProjects = _.filter(audit.data.projects, { is_secret: true });
                const secretProjectsPuids = _.map(secretProjects, 'puid');
                shared.services.diffProjectsService.show({
                    auditId: auditId,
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
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Models.ProjectChangeViewModel> Html { get; private set; }
        #nullable disable

        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElement("vc:workflow-logs")]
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

            public string auditId { get; set; }

            public string userId { get; set; }

            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent content = await __helper.InvokeAsync("WorkflowLogs", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> ____args = new global::System.Collections.Generic.Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("audit-id"))
                {
                    ____args["auditId"] = auditId;
                }
                if (__context.AllAttributes.ContainsName("user-id"))
                {
                    ____args["userId"] = userId;
                }
                return ____args;
            }
        }
    }
}
#pragma warning restore 1591
