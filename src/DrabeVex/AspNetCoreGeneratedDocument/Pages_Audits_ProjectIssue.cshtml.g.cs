#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Routing;
    using Microsoft.AspNetCore.Routing;
    using DrabeVex;

#line default
#line hidden
#nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"a25e33688124d6340605ca0bf307cfbcaa4053e7116669836a596da885d74507", @"/Pages/Audits/ProjectIssue.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"b2c392f12c3027fd0619832c5952585a4ac9413e8167d73b7a787151dff3e1e7", @"/Pages/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Audits/ProjectIssue.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/audits/project-issue/{id}")]
    #nullable restore
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Audits_ProjectIssue : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    #nullable disable
    {
        #pragma warning disable 0169
        private Pages_Audits_ProjectIssue.__Generated__WorkflowLogsViewComponentTagHelper __WorkflowLogsViewComponentTagHelper;
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_ProjectAttachments", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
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
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning restore 0169
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 5 "/Pages/Audits/ProjectIssue.cshtml"
   ViewBag.Menu = "project-center";

#line default
#line hidden
#nullable disable
            WriteLiteral(@"<div id=""sticky-top"">
    <div class=""page_title_m"">
        <div class=""pull-right hidden-print"">
            <button class=""btn btn-outline-default m-r-md"" onclick=""alpinePrint()"">
                打印
            </button>
        </div>
        <div class=""title with-mark"">
            <span class=""bill-title"">项目下发审批</span>");
#nullable restore
#line 19 "/Pages/Audits/ProjectIssue.cshtml"
                                              Write(Model.WorkflowInfo.Title);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
        </div>
    </div>
</div>
<div x-data=""init()"" x-init=""getAudit()"">
    <div class=""wrapper m-b-xl"" style=""padding-bottom:0;"">
        <div x-data=""{ isExpand: true ,isShowProjectAttachments:false,list:[],puid:'',showProjectAttachments: function(puid){this.puid=puid;this.list = _.filter($store.audit.attachments.items,{'puid':puid});this.isShowProjectAttachments=true;}}""
            class=""panel panel-default"">
            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "a25e33688124d6340605ca0bf307cfbcaa4053e7116669836a596da885d745075890", async() => {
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
            WriteLiteral(@"

            <div x-on:click=""isExpand = !isExpand"" class=""panel-heading cursor-pointer unselectable"">
                <span class=""m-r-sm"">
                    <i x-show=""isExpand"" class=""lean-icon down-s-fill""></i>
                    <i x-show=""!isExpand"" class=""lean-icon ri-arrow-right-s-fill""></i>
                </span>
                <span class=""panel-title"">下发项目</span>
            </div>
            <div class=""panel-body no-padder"">
                <table class=""table table-bordered table-condensed table-hover table-fixed"" x-show=""isExpand"">
                    <thead>
                        <tr>
                            <th class=""text-middle""");
            BeginWriteAttribute("width", " width=\"", 1666, "\"", 1709, 1);
#nullable restore
#line 33 "/Pages/Audits/ProjectIssue.cshtml"
WriteAttributeValue("", 1674, Model.WorkflowInfo.GetSnColWidth(62), 1674, 35, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@">序号</th>
                            <th class=""text-middle"">项目名称</th>
                            <th class=""text-center text-middle"" width=""100"">项目级别</th>
                            <th class=""text-middle"" width=""120"">项目类型</th>
");
            WriteLiteral(@"                            <th class=""text-middle"" width=""140"">责任单位</th>
                            <th class=""text-middle"" width=""100"">责任人</th>
                            <th class=""text-middle"" width=""100"">指令人</th>
                            <th class=""text-center text-middle"" width=""120"">完成时间</th>
                            <th class=""text-center text-middle"" width=""100"">项目附件</th>
");
            WriteLiteral(@"                        </tr>
                    </thead>
                    <tbody class=""home_list"">
");
#nullable restore
#line 185 "/Pages/Audits/ProjectIssue.cshtml"
                          
                            System.Collections.Generic.Dictionary<string, string> snDic = new System.Collections.Generic.Dictionary<string, string>();
                            var projectList = Model.WorkflowInfo.Data.Projects;

                            var projectPuidsOfCurrentUserStakeholder = await _helperRepo.CheckProjectPuidsOfUserStakeholderAsync(Model.CurrentUserId, projectList.Select(s => s.Puid).ToArray());

                            foreach (var project in projectList)
                            {
                                var isStakeholder = project.IsSecret ? await _helperRepo.IsProjectStakeholder(project.Puid, Model.CurrentUserId) : projectPuidsOfCurrentUserStakeholder.Contains(project.Puid);

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <tr st-select-row=\"row\">\n                                <td class=\"text-middle\">");
#nullable restore
#line 199 "/Pages/Audits/ProjectIssue.cshtml"
                                                   Write(project.GetSnAt(projectList, snDic));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                                <td class=\"text-middle td-fixed\">\n                                    <div class=\"title-flex\">\n                                        <span class=\"title\">\n");
#nullable restore
#line 202 "/Pages/Audits/ProjectIssue.cshtml"
                                      
                                            if (project.IsDeleted)
                                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                <span class=\"text-deleted\">\n                                                    ");
            Write(project.Title);
            WriteLiteral("\n                                                </span>\n");
#nullable restore
#line 208 "/Pages/Audits/ProjectIssue.cshtml"
                                            }
                                            else if (isStakeholder)
                                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <a");
            BeginWriteAttribute("href", " href=\"", 4347, "\"", 4384, 1);
            WriteAttributeValue("", 4354, "/projects/" + project.Puid, 4354, 30, false);
            EndWriteAttribute();
            WriteLiteral(" class=\"btn-link no-padder\"\n                                                target=\"_blank\"get=\"_blank\"");
            BeginWriteAttribute("title", " title=\"", 4488, "\"", 4510, 1);
            WriteAttributeValue("", 4496, project.Title, 4496, 14, false);
            EndWriteAttribute();
            WriteLiteral(">");
            Write(project.Title);
            WriteLiteral("</a>\n");
#nullable restore
#line 213 "/Pages/Audits/ProjectIssue.cshtml"
                                            }
                                            else
                                            {
                                                Write(project.Title);
                                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        </span>\n                                        <span class=\"secret-mark\">\n");
#nullable restore
#line 222 "/Pages/Audits/ProjectIssue.cshtml"
                                              if (project.IsSecret)
                                            {
                                                WriteLiteral("                                                <i class=\"lean-icon lock-fill\" title=\"保密\"></i>\n");
                                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        </span>\n                                    </div>\n                                </td>\n\n                                <td class=\"text-center text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 5435, "\"", 5461, 1);
#nullable restore
#line 229 "/Pages/Audits/ProjectIssue.cshtml"
WriteAttributeValue("", 5443, project.LevelName, 5443, 18, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n                                    ");
#nullable restore
#line 230 "/Pages/Audits/ProjectIssue.cshtml"
                               Write(project.LevelName);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                                </td>\n                                <td class=\"text-middle\">");
#nullable restore
#line 232 "/Pages/Audits/ProjectIssue.cshtml"
                                                   Write(project.TypeName);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n");
            WriteLiteral("                                <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 5791, "\"", 5834, 1);
#nullable restore
#line 237 "/Pages/Audits/ProjectIssue.cshtml"
WriteAttributeValue("", 5799, project.AccountabilityUnitFullName, 5799, 35, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n                                    ");
#nullable restore
#line 238 "/Pages/Audits/ProjectIssue.cshtml"
                               Write(project.AccountabilityUnit);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                                </td>\n                                <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 6003, "\"", 6032, 1);
#nullable restore
#line 240 "/Pages/Audits/ProjectIssue.cshtml"
WriteAttributeValue("", 6011, project.PersonLiable, 6011, 21, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n                                    ");
#nullable restore
#line 241 "/Pages/Audits/ProjectIssue.cshtml"
                               Write(project.PersonLiable);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                                </td>\n                                <td class=\"text-middle td-fixed\"");
            BeginWriteAttribute("title", " title=\"", 6195, "\"", 6220, 1);
#nullable restore
#line 243 "/Pages/Audits/ProjectIssue.cshtml"
WriteAttributeValue("", 6203, project.Assigner, 6203, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line 243 "/Pages/Audits/ProjectIssue.cshtml"
                                                                                                  Write(project.Assigner);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n                                </td>\n                                <td class=\"text-center text-middle\">");
#nullable restore
#line 245 "/Pages/Audits/ProjectIssue.cshtml"
                                                               Write(project.EndOn.ToDateString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                                <td class=\"text-middle text-center\">\n");
#nullable restore
#line 247 "/Pages/Audits/ProjectIssue.cshtml"
                                      
                                        var projectAttachmentCount = Model.WorkflowInfo.Attachments.Items.Where(w => w.Puid == project.Puid).Count();
                                        if (projectAttachmentCount > 0)
                                        {
                                            if (isStakeholder)
                                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <a href=\"#\" class=\"btn btn-link no-padder\"");
            BeginWriteAttribute("x-on:click", "\n                                    x-on:click=\"", 6988, "\"", 7076, 3);
            WriteAttributeValue("", 7037, "showProjectAttachments('", 7037, 24, true);
            WriteAttributeValue("", 7061, project.Puid, 7061, 13, false);
            WriteAttributeValue("", 7074, "')", 7074, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\n                                                <i class=\"fa fa-paperclip\" aria-hidden=\"true\"></i> ");
            Write(projectAttachmentCount);
            WriteLiteral("\n                                            </a>\n");
#nullable restore
#line 258 "/Pages/Audits/ProjectIssue.cshtml"
                                            }
                                            else
                                            {
                                                WriteLiteral("                                            <i class=\"fa fa-paperclip\" aria-hidden=\"true\"></i> ");
                                                Write(projectAttachmentCount);
                                            }
                                        }
                                    

#line default
#line hidden
#nullable disable
            WriteLiteral("                                </td>\n");
            WriteLiteral("                            </tr>\n");
#nullable restore
#line 325 "/Pages/Audits/ProjectIssue.cshtml"
                            }
                        

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                    </tbody>
                </table>
            </div>
        </div>
        <div");
            BeginWriteAttribute("x-data", " x-data=\"", 7964, "\"", 8033, 4);
            WriteAttributeValue("", 7973, "{", 7973, 1, true);
            WriteAttributeValue(" ", 7974, "isExpand:", 7975, 10, true);
#nullable restore
#line 330 "/Pages/Audits/ProjectIssue.cshtml"
WriteAttributeValue(" ", 7984, Model.HasFlowAttachments ? "true" : "false", 7985, 46, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue(" ", 8031, "}", 8032, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("class", "\n            class=\"", 8034, "\"", 8150, 3);
            WriteAttributeValue("", 8054, "panel", 8054, 5, true);
            WriteAttributeValue(" ", 8059, "panel-default", 8060, 14, true);
#nullable restore
#line 331 "/Pages/Audits/ProjectIssue.cshtml"
WriteAttributeValue(" ", 8073, Model.HasFlowAttachments || Model.IsSystemAdmin ? string.Empty : "hidden", 8074, 76, false);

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
                <span class=""panel-title"">附件</span>
            </div>
            <div class=""panel-body no-wrapper"" x-show=""isExpand"">
                <div id=""attachment""></div>
            </div>
        </div>

        ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:workflow-logs", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "a25e33688124d6340605ca0bf307cfbcaa4053e7116669836a596da885d7450723982", async() => {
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
#line 347 "/Pages/Audits/ProjectIssue.cshtml"
                  
                    if (Model.IsCanCurrentApprovalTransfer)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                    <template x-if=""$store.audit?.status === 10 && !$store.audit?.is_deleted"">
                        <div class=""btn-group pull-right hidden-print panel-header-right-actions"">
                            <button class=""btn btn-sm dropdown-toggle no-border"" type=""button"" data-toggle=""dropdown""
                                aria-haspopup=""true"" aria-expanded=""false"" x-on-click=""preventDefault()"">
                                <span class=""lean-icon more-fill""></span>
                            </button>
                            <ul class=""dropdown-menu disabled"">
                                <li onclick=""toTurnCurrentApproval()"">
                                    <a>
                                        <i class=""fa fa-send-o m-r-xs""></i>当前审批转办
                                    </a>
                                </li>
                            </ul>
                        </div>
                    </template> 
");
#nullable restore
#line 366 "/Pages/Audits/ProjectIssue.cshtml"
                    }   

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                <!-- 流程设置 -->
                <div id=""workflow""></div>
            </div>
        </div>

        <div x-data=""{ isExpand: true }""");
            BeginWriteAttribute("class", " class=\"", 10550, "\"", 10621, 3);
            WriteAttributeValue("", 10558, "panel", 10558, 5, true);
            WriteAttributeValue(" ", 10563, "panel-default", 10564, 14, true);
#nullable restore
#line 372 "/Pages/Audits/ProjectIssue.cshtml"
WriteAttributeValue(" ", 10577, Model.HasCopyInfos ? string.Empty : "hidden", 10578, 43, false);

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
                <!-- 抄送 -->
                <div id=""copyInfo""></div>
            </div>
        </div>
    </div>
</div>

");
            DefineSection("footer", async() => {
                WriteLiteral(@"
<script type=""text/javascript"">
    var auditId = '");
#nullable restore
#line 396 "/Pages/Audits/ProjectIssue.cshtml"
              Write(Model.Id);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"';
    var Spruce = shared.utils.Spruce;
    Spruce.store('audit', { attachments: { items: [] } });

    // 附件组件
    var attachmentComponent = shared.componentFactory.create({
        selector: '#attachment',
        component: 'Attachment',
        data: {
            auditId: auditId,
            editEnable: false,
            enforceDisabled: '");
#nullable restore
#line 406 "/Pages/Audits/ProjectIssue.cshtml"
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
            type: shared.enums.EWorkflowType.Issue,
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
");
                WriteLiteral(@"            auditId: auditId,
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
    };

    function init() {
        return {
            getAudit: function () {
                shared.services.auditService.getAudit(auditId).then(function (audit) {
                    Spruce.reset('audit', audit);
                });
            }
        }
    }
</script>
");
            }
            );
        }
        #pragma warning restore 1998

        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:workflow-logs")]
        public class __Generated__WorkflowLogsViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

            public __Generated__WorkflowLogsViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }

            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContext]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            public string auditId { get; set; }
            public string userId { get; set; }

            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("WorkflowLogs"
                , ProcessInvokeAsyncArgs(__context)
                );
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }

            private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                global::System.Collections.Generic.Dictionary<string, object> __args = new global::System.Collections.Generic.Dictionary<string, object>();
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
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::DrabeVex.Repositories.IHelperRepository _helperRepo { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeVex.Pages.ProjectIssueModel> Html { get; private set; }
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<DrabeVex.Pages.ProjectIssueModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<DrabeVex.Pages.ProjectIssueModel>)PageContext?.ViewData;
        public DrabeVex.Pages.ProjectIssueModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
