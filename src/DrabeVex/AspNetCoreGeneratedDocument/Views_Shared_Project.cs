/*
 * Renders the project detail page for a ProjectDetailViewModel. ExecuteAsync opens a database
 * connection to look up the current receipt handler, then writes a toolbar whose buttons are
 * enabled or disabled by the project's Actions flags and ViewBag values. It renders the project
 * hierarchy through the nested tag helper, which calls the ProjectFullTree view component, and the
 * project info through the _NormalProjectInfo partial. Finally it registers a footer section whose
 * script carries server values (handler, workflow id, project id, title, item type, child flag)
 * into the Alpine state that the toolbar binds to.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Threading.Tasks;
    using global::Dapper;
    using global::DrabeVex;
    using global::DrabeVex.Domain;

    internal sealed class Views_Shared_Project : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<global::DrabeVex.ViewModels.ProjectDetailViewModel>
    {
        /// <summary>
        /// Holds name="_NormalProjectInfo" once for all renders; the partial tag helper below takes
        /// its Value as the partial's Name and also receives it as an output attribute.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_NormalProjectInfo", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);

        /// <summary>
        /// One field is reused for both hierarchy renders; a new instance is created from
        /// CreateTagHelper each time, so no values carry over between the two blocks.
        /// </summary>
        private __Generated__ProjectFullTreeViewComponentTagHelper __ProjectFullTreeViewComponentTagHelper;
        /// <summary>
        /// Holds the context of the tag helper element being rendered; each Begin replaces it and
        /// each End restores the enclosing one.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Receives the buffered text of a tag helper attribute between
        /// BeginWriteTagHelperAttribute and EndWriteTagHelperAttribute.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();

        /// <summary>
        /// Created on first use and then kept, with the page's writing scope methods, so that tag
        /// helper bodies and attribute values write to their own buffers instead of the page
        /// output.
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

        #pragma warning disable 1998
        /// <summary>
        /// Writes the page in source order; the two hierarchy blocks depend on opposite results of
        /// Status.IsNotIssued(), so at most one of them renders.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\n");
            WriteLiteral("\n");
            WriteLiteral("\n");

            // The connection is disposed when this block ends. The footer section delegate runs
            // later, when the layout renders the section, so that delegate should use only values
            // already read here, such as currentReceiptHandler, and not conn.
            using (var conn = _db.GetConnection("Default"))
            {
                // Dapper's ExecuteScalarAsync returns the first column of the first row. If no
                // value comes back, the string is null, Write(null) outputs nothing and
                // receiptUser in the script becomes ''. The query runs before the null check
                // below, so it is issued even when no project is found.
                string currentReceiptHandler = await conn.ExecuteScalarAsync<string>("SELECT get_project_receipt_current_handler(@puid)", new
                {
                    puid = Model.Puid,
                });

                WriteLiteral("\n");

                // With no project only the warning is written. The footer section is never
                // defined, so no page script or init() function is emitted.
                if (Model.Project == null)
                {
                    WriteLiteral("    <div class=\"alert alert-warning\" role=\"alert\">项目不存在</div>\n");
                    return;
                }

                WriteLiteral("\n\n<div x-data=\"init()\" x-init=\"initData()\">\n    <div class=\"page_title_m\">\n        <div class=\"pull-right hidden-print\">\n            <button class=\"btn btn-outline-default m-r-md\" onclick=\"alpinePrint()\">\n                打印\n            </button>\n");
                // Either flag enables the change button. When neither is set, a disabled button
                // with the same label is written, so the toolbar layout stays the same.
                if (Model.Project.Actions.IsCanChange || Model.Project.Actions.IsCanAdd)
                {
                    WriteLiteral("                <button class=\"btn btn-outline-default m-r-md\"");
                    // The final argument 3 matches the three WriteAttributeValue calls before
                    // EndWriteAttribute. With a Puid of "abc" the output is
                    // onclick="toChange('abc');".
                    BeginWriteAttribute("onclick", " onclick=\"", 862, "\"", 904, 3);
                    WriteAttributeValue("", 872, "toChange(\'", 872, 10, true);
                    // The last argument false marks a value that is HTML-encoded when written; the
                    // true entries around it are literal JavaScript text.
                    WriteAttributeValue("", 882, ((DrabeVex.Domain.IProjectUniquenessHash)Model.Project).Puid, 882, 19, false);
                    WriteAttributeValue("", 901, "\');", 901, 3, true);
                    EndWriteAttribute();
                    WriteLiteral(" x-bind:disabled=\"isBusy\">\n                    变更\n                </button>\n");
                }
                else
                {
                    WriteLiteral("                <button class=\"btn btn-outline-default m-r-md\" disabled>\n                    变更\n                </button>\n");
                }
                WriteLiteral("\n");
                // toTurn is a method on the Alpine object returned by init(), so it is bound with
                // x-on:click. toChange and toAuthProject are global functions in the footer
                // script, so they use plain onclick.
                if (Model.Project.Actions.IsCanTurnReceipt)
                {
                    WriteLiteral("                <button class=\"btn btn-outline-default m-r-md\"");
                    BeginWriteAttribute("x-on:click", " x-on:click=\"", 1296, "\"", 1352, 3);
                    WriteAttributeValue("", 1309, "toTurn(\'", 1309, 8, true);
                    // The turn dialog receives the receipt workflow id; the footer script writes
                    // the same value into auditId.
                    WriteAttributeValue("", 1317, ((DrabeVex.Domain.IProject)Model.Project).ReceiptWorkflowId, 1317, 32, false);
                    WriteAttributeValue("", 1349, "\');", 1349, 3, true);
                    EndWriteAttribute();
                    WriteLiteral("\n                x-bind:disabled=\"isBusy\">\n                    转办\n                </button>\n");
                }
                else
                {
                    WriteLiteral("                <button class=\"btn btn-outline-default m-r-md\" disabled>\n                    转办\n                </button>\n");
                }
                WriteLiteral("\n            <!--TODO:缩小授权查看的规模-->\n            <!-- 非归档模式下，展示授权查看按钮 -->\n");
                // The viewer button is active only when ViewBag.ArchivedOn is null and the project
                // allows viewer changes; an archived page always shows it disabled.
                if (ViewBag.ArchivedOn == null && Model.Project.Actions.IsCanChangeProjectViewer)
                {
                    WriteLiteral("                <button class=\"btn btn-outline-default m-r-md\"");
                    BeginWriteAttribute("onclick", " onclick=\"", 1869, "\"", 1916, 3);
                    WriteAttributeValue("", 1879, "toAuthProject(\'", 1879, 15, true);
                    WriteAttributeValue("", 1894, ((DrabeVex.Domain.IProjectUniquenessHash)Model.Project).Puid, 1894, 19, false);
                    WriteAttributeValue("", 1913, "\');", 1913, 3, true);
                    EndWriteAttribute();
                    WriteLiteral(" x-bind:disabled=\"isBusy\">\n                    授权查看\n                </button>\n");
                }
                else
                {
                    WriteLiteral("                <button class=\"btn btn-outline-default m-r-md\" disabled>\n                    授权查看\n                </button>\n");
                }
                WriteLiteral("\n");
                if (Model.Project.Actions.IsCanSchedule)
                {
                    WriteLiteral("                <button class=\"btn btn-outline-default m-r-md\"");
                    BeginWriteAttribute("x-on:click", " x-on:click=\"", 2309, "\"", 2355, 3);
                    WriteAttributeValue("", 2322, "toScheduleProject(\'", 2322, 19, true);
                    // Unlike the other buttons, this one takes Puid from the view model itself
                    // rather than from Model.Project.
                    WriteAttributeValue("", 2341, Model.Puid, 2341, 11, false);
                    WriteAttributeValue("", 2352, "\');", 2352, 3, true);
                    EndWriteAttribute();
                    WriteLiteral(" x-bind:disabled=\"isBusy\">\n                    过程调度\n                </button>\n");
                }
                else
                {
                    WriteLiteral("                <button class=\"btn btn-outline-default m-r-md\" disabled>\n                    过程调度\n                </button>\n");
                }
                WriteLiteral("            <!-- 非归档模式下，展示删除按钮 -->\n");
                // The delete button is written only for non-archived pages. Even then it stays
                // hidden until getDeletePermission sets hasDeletePermission, which starts as
                // false.
                if (ViewBag.ArchivedOn == null)
                {
                    WriteLiteral(@"                <template x-if=""hasDeletePermission"">
                    <button class=""btn btn-outline-danger"" x-on:click=""toDelete();"">
                        删除
                    </button>
                </template>
");
                }
                // ViewBag is dynamic, so this compares at runtime; a missing Menu value is simply
                // unequal and no back link is written.
                if (ViewBag.Menu == "work-center")
                {
                    WriteLiteral(@"                <a class=""btn btn-outline-default m-l-md"" onclick=""alpineBackReturnUrlOr('/works/project-issue-sent');"">
                    <i class=""lean-icon left-s-line m-r-xs""></i>返回
                </a>
");
                }
                WriteLiteral("            <!--TODO:实现沟通-->\n");
                WriteLiteral("        </div>\n        <div class=\"title\">\n            <text>查看项目信息</text>\n        </div>\n    </div>\n\n    <div class=\"m m-b-xl\">\n");
                // Issued projects get a collapsible hierarchy panel above the project info.
                // Not-issued projects get the plain panel after it (see the second block). If
                // ShouldShowProjectFullTree returns false, neither is written.
                if (!((DrabeVex.Domain.IProject)Model.Project).Status.IsNotIssued() && Model.Project.ShouldShowProjectFullTree(Model.HideProjectFullTree))
                {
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
                    // The element has no body, so the delegate writes nothing; the view component
                    // supplies all of the content.
                    __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-full-tree", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "11f3166d6dbbb220550526cfc950c7aa8e3762998a286317bfb3e4869cc6fff514199", async () => {
                    }
                    );
                    __ProjectFullTreeViewComponentTagHelper = CreateTagHelper<__Generated__ProjectFullTreeViewComponentTagHelper>();
                    __tagHelperExecutionContext.Add(__ProjectFullTreeViewComponentTagHelper);
                    // Each property is set on the tag helper and also recorded as an attribute.
                    // ProcessInvokeAsyncArgs passes only the values whose attribute names appear
                    // here.
                    __ProjectFullTreeViewComponentTagHelper.data = Model.Project;
                    __tagHelperExecutionContext.AddTagHelperAttribute("data", __ProjectFullTreeViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                    // The Puid is written into a buffer instead of the page, and the buffered text
                    // becomes signPuid.
                    BeginWriteTagHelperAttribute();
                    WriteLiteral(((DrabeVex.Domain.IProjectUniquenessHash)Model.Project).Puid);
                    __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                    __ProjectFullTreeViewComponentTagHelper.signPuid = __tagHelperStringValueBuffer;
                    __tagHelperExecutionContext.AddTagHelperAttribute("sign-puid", __ProjectFullTreeViewComponentTagHelper.signPuid, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                    __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected = true;
                    __tagHelperExecutionContext.AddTagHelperAttribute("only-expand-selected", __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                    // Runs ProcessAsync, which calls the ProjectFullTree view component.
                    await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                    // If the tag helper left the content untouched, the element's own body
                    // delegate is rendered as its content.
                    if (!__tagHelperExecutionContext.Output.IsContentModified)
                    {
                        await __tagHelperExecutionContext.SetOutputContentAsync();
                    }
                    Write(__tagHelperExecutionContext.Output);
                    // Closes this element's scope so later writes go back to the page.
                    __tagHelperExecutionContext = __tagHelperScopeManager.End();
                    WriteLiteral("\n                </div>\n            </div>\n");
                }

                WriteLiteral("\n        ");
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "11f3166d6dbbb220550526cfc950c7aa8e3762998a286317bfb3e4869cc6fff516962", async () => {
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
                // The partial receives Model.Project, not the whole view model, so
                // _NormalProjectInfo is bound to the project type.
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model = Model.Project;
                __tagHelperExecutionContext.AddTagHelperAttribute("model", __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                WriteLiteral("\n\n");
                // This is the exact opposite of the first block's status test, so for a given
                // project at most one hierarchy is rendered.
                if (((DrabeVex.Domain.IProject)Model.Project).Status.IsNotIssued() && Model.Project.ShouldShowProjectFullTree(Model.HideProjectFullTree))
                {
                    WriteLiteral("            <div class=\"panel panel-default detail_list\">\n                ");
                    // This body holds only whitespace, and ProcessAsync sets the content.
                    __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:project-full-tree", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "11f3166d6dbbb220550526cfc950c7aa8e3762998a286317bfb3e4869cc6fff518945", async () => {
                        WriteLiteral("\n                ");
                    }
                    );
                    __ProjectFullTreeViewComponentTagHelper = CreateTagHelper<__Generated__ProjectFullTreeViewComponentTagHelper>();
                    __tagHelperExecutionContext.Add(__ProjectFullTreeViewComponentTagHelper);
                    __ProjectFullTreeViewComponentTagHelper.data = Model.Project;
                    __tagHelperExecutionContext.AddTagHelperAttribute("data", __ProjectFullTreeViewComponentTagHelper.data, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                    BeginWriteTagHelperAttribute();
                    WriteLiteral(((DrabeVex.Domain.IProjectUniquenessHash)Model.Project).Puid);
                    __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                    __ProjectFullTreeViewComponentTagHelper.signPuid = __tagHelperStringValueBuffer;
                    __tagHelperExecutionContext.AddTagHelperAttribute("sign-puid", __ProjectFullTreeViewComponentTagHelper.signPuid, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                    __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected = true;
                    __tagHelperExecutionContext.AddTagHelperAttribute("only-expand-selected", __ProjectFullTreeViewComponentTagHelper.onlyExpandSelected, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                    await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                    if (!__tagHelperExecutionContext.Output.IsContentModified)
                    {
                        await __tagHelperExecutionContext.SetOutputContentAsync();
                    }
                    Write(__tagHelperExecutionContext.Output);
                    __tagHelperExecutionContext = __tagHelperScopeManager.End();
                    WriteLiteral("\n            </div>\n");
                }

                WriteLiteral("    </div>\n</div>\n\n\n\n");

                // Registered only after the null check, so every value written into the script
                // comes from a non-null Model.Project.
                DefineSection("footer", async () => {
                    WriteLiteral("\n<script type=\"text/javascript\">\n    var receiptUser = \'");
                    // Written into a single-quoted JavaScript string. The toTurn dialog later
                    // passes it as userId.
                    Write(currentReceiptHandler);
                    WriteLiteral("\';\n    var auditId = \'");
                    // An empty value makes auditId falsy, so getAudit skips the audit request and
                    // the flow, copy-info and attachment flags stay false.
                    Write(((DrabeVex.Domain.IProject)Model.Project).ReceiptWorkflowId);
                    WriteLiteral("\';\n    var EAuditStatus = shared.enums.EAuditStatus;\n    var projectId = \'");
                    // deleteProject sends projectId together with projectItemType, and on success
                    // it returns to the return URL or /projects.
                    Write(((DrabeVex.Domain.IProject)Model.Project).Id);
                    // The title is written HTML-encoded, so characters outside basic Latin arrive
                    // as entities such as "&#x4E2D;". Turning "&#x" into "%u" and dropping every
                    // ";" gives "%u4E2D", which unescape turns back into that one character. Any
                    // semicolon in the title itself is dropped as well.
                    WriteLiteral("\';\n    var projectTitle = unescape(\'");
                    Write(((DrabeVex.Domain.IProjectUniquenessHash)Model.Project).Title);
                    WriteLiteral("\'.replace(/&#x/g, \'%u\').replace(/;/g, \'\'));\n    var projectItemType = \'");
                    // Paired with projectId when a delete is requested.
                    Write(Model.Project.ItemType);
                    // init() returns the Alpine state for the x-data root. initData runs on x-init
                    // and loads the audit, the delete permission and the schedule options. The
                    // audit fields start with defaults so bindings have values before the request
                    // returns.
                    WriteLiteral("\';\n\n    // 授权查看\n    function toAuthProject(projectPuid) {\n        shared.services.authService.show(projectPuid);\n    }\n\n    // 变更\n    function toChange(projectPuid) {\n        shared.services.auditService.toProjectChangeNew([projectPuid]);\n    }\n\n    // 删除\n    function deleteProject() {\n        shared.services.projectService.deleteProject(projectId, projectItemType).then(function () {\n            alpineBackReturnUrlOr(\'/projects\');\n        });\n    }\n\n    function init() {\n        return {\n            isBusy: false,\n            isExpand: true,\n            isShowFlow: false,\n            isExpandFlow: true,\n            isShowCopyInfos: false,\n            isExpandCopyInfos: true,\n            isShowAttachment: false,\n            isExpandAttachment: true,\n            hasDeletePermission: false,\n            days: 0,\n            scheduleRole: \'\',\n            audit: {\n                data: {\n                    receipt_data: {\n                        complete_type: -1,\n                        delay_end_time: \'\',\n      ");
                    WriteLiteral("                  receipt_explain: \'\'\n                    }\n                }\n            },\n            initData: function () {\n                this.getAudit();\n                this.getDeletePermission();\n                this.getScheduleConfig();\n            },\n            getAudit: function () {\n                var _self = this;\n                if (auditId) {\n                    shared.services.auditService.getAudit(auditId).then(function (audit) {\n                        _self.audit = audit;\n                        _self.isShowCopyInfos = audit.data.copy_infos && ((audit.data.copy_infos.items && audit.data.copy_infos.items.length > 0) || (audit.data.copy_infos.org_items && audit.data.copy_infos.org_items.length > 0));\n                        _self.isShowFlow = audit.flow != null && (audit.status == EAuditStatus.Reviewing || audit.status == EAuditStatus.Approved || audit.status == EAuditStatus.Rejected);    // 审批中 || 通过 || 驳回\n                        _self.isShowAttachment = (audit.status == EAuditStatus.Rev");
                    // getScheduleConfig fills days and scheduleRole, which the schedule dialog
                    // text uses; until it resolves, they are 0 and ''.
                    WriteLiteral("iewing || audit.status == EAuditStatus.Approved || audit.status == EAuditStatus.Rejected);\n                    });\n                }\n                this.getDeletePermission();\n            },\n            // 获取删除权限\n            getDeletePermission: function () {\n                var _self = this;\n                shared.services.permissionService\n                    .getCurrentCertainPermissionOptionValue(\'批量删除\')\n                    .then(function (hasDeletePermission) {\n                        _self.hasDeletePermission = hasDeletePermission;\n                    });\n            },\n            getScheduleConfig: function() {\n                return axios.get(\'/api/configs/schedule-options\').then(res => {\n                    this.days = res.data.days;\n                    this.scheduleRole = res.data.default_role_name;\n                });\n            },\n            toDelete: function () {\n                var hasChildren = \'True\' == \'");
                    // A C# bool writes as "True" or "False". With HasChildren true the test is
                    // 'True' == 'True', so the prompt also asks about deleting the child projects.
                    Write(((DrabeVex.Domain.IProjectModel)Model.Project).HasChildren);
                    // isBusy blocks a second turn dialog while one is open. Both callbacks clear
                    // it, and a completed turn reloads the page.
                    WriteLiteral("\';\n                var content = hasChildren ? `您确定要删除『 ${projectTitle} 』及其子项目吗？` : `您确定要删除『 ${projectTitle} 』项目吗？`;\n                shared.services.dialogService.show({\n                    title: \'提示\',\n                    content: content,\n                    confirmCallback: function () {\n                        deleteProject();\n                    },\n                });\n            },\n            toTurn: function (auditId) {\n                var _self = this;\n                if (_self.isBusy) {\n                    return;\n                }\n                _self.isBusy = true;\n                shared.services.turnService.show({\n                    auditId: auditId,\n                    userId: receiptUser,\n                    callback: function () {\n                        _self.isBusy = false;\n                        location.reload();\n                    },\n                    cancelCallback: function () {\n                        _self.isBusy = false;\n                    }\n                });\n            },\n");
                    // Confirming clears isBusy and navigates to /works/new-schedule/ followed by
                    // the Puid. For example, with days 3 the remark says the schedule runs from
                    // now to 3 days ahead.
                    WriteLiteral(@"            // 过程调度
            toScheduleProject: function (projectPuid) {
                var _self = this;
                if (_self.isBusy) {
                    return;
                }
                _self.isBusy = true;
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
        }
        #pragma warning restore 1998

        /// <summary>
        /// Supplies the "Default" connection used for the receipt handler query at the start of
        /// ExecuteAsync.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::DrabeVex.Database.IDbContext _db { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<global::DrabeVex.ViewModels.ProjectDetailViewModel> Html { get; private set; }

        /// <summary>
        /// Matches vc:project-full-tree elements and renders them with the ProjectFullTree view
        /// component, passing the element's attributes as arguments.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElement("vc:project-full-tree")]
        public class __Generated__ProjectFullTreeViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            /// <summary>
            /// Given by the constructor and contextualized with ViewContext before each invocation.
            /// </summary>
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__ProjectFullTreeViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            /// <summary>
            /// HtmlAttributeNotBound keeps markup from setting this, and the ViewContext attribute
            /// has the framework fill it with the current page's context.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBound]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContext]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }

            /// <summary>
            /// The project whose hierarchy is shown; the page sets it to Model.Project.
            /// </summary>
            public global::DrabeVex.Domain.IProjectModel data { get; set; }

            /// <summary>
            /// Filled from the sign-puid attribute; the page passes the current project's Puid.
            /// </summary>
            public string signPuid { get; set; }

            /// <summary>
            /// Filled from only-expand-selected; the page always sets it to true.
            /// </summary>
            public bool onlyExpandSelected { get; set; }

            /// <summary>
            /// Gives the helper the page's ViewContext, invokes the component, then writes its HTML
            /// as the output content.
            /// </summary>
            public override async Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var content = await __helper.InvokeAsync("ProjectFullTree", ProcessInvokeAsyncArgs(__context));
                // Clearing TagName drops the vc:project-full-tree wrapper, so only the component's
                // HTML reaches the page.
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            /// <summary>
            /// Keys use property names (signPuid) rather than attribute names (sign-puid), so they
            /// must match the view component's parameter names. An attribute absent from the
            /// element adds no entry. Here all three are set, so the dictionary has three.
            /// </summary>
            private Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var args = new Dictionary<string, object>();
                if (__context.AllAttributes.ContainsName("data"))
                {
                    args["data"] = data;
                }
                if (__context.AllAttributes.ContainsName("sign-puid"))
                {
                    args["signPuid"] = signPuid;
                }
                if (__context.AllAttributes.ContainsName("only-expand-selected"))
                {
                    args["onlyExpandSelected"] = onlyExpandSelected;
                }
                return args;
            }
        }
    }
}
#pragma warning restore 1591
