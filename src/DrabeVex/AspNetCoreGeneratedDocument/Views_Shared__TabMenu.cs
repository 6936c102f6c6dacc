/*
 * Renders a four-tab navigation strip that is hidden when printing, where each tab is a link with
 * an icon, a label and a live count badge. ExecuteAsync writes the markup in order, and for each
 * tab's class attribute it asks ActiveTab whether that tab's key equals ViewBag.TabMenu, so the
 * view that sets ViewBag.TabMenu decides which tab is highlighted. Each badge is a vc: element
 * handled by one of the nested tag helper classes. That class invokes the view component of the
 * same name and replaces the element with the component's HTML. The tag helper scope manager and
 * runner are shared across the four badges, which are processed one after another.
 */
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Buffers;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.Loader;
    using System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Authorization;
    using global::Microsoft.AspNetCore.Antiforgery;
    using global::Microsoft.AspNetCore.Hosting;
    using global::Microsoft.AspNetCore.Html;
    using global::Microsoft.AspNetCore.Http;
    using global::Microsoft.AspNetCore.Http.Extensions;
    using global::Microsoft.AspNetCore.Http.Json;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.ApplicationModels;
    using global::Microsoft.AspNetCore.Mvc.ApiExplorer;
    using global::Microsoft.AspNetCore.Mvc.Controllers;
    using global::Microsoft.AspNetCore.Mvc.Formatters;
    using global::Microsoft.AspNetCore.Mvc.ModelBinding;
    using global::Microsoft.AspNetCore.Mvc.Razor;
    using global::Microsoft.AspNetCore.Mvc.Razor.Compilation;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.Infrastructure;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Routing;
    using global::Microsoft.AspNetCore.Razor.Hosting;
    using global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using global::Microsoft.AspNetCore.Razor.TagHelpers;
    using global::Microsoft.AspNetCore.Session;
    using global::Microsoft.Extensions.Primitives;
#line 2 "/Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable restore
    /// <summary>
    /// The identifier ties this class to its view path, and the two SHA-256 checksums record the
    /// view and imports sources it was built from so the runtime can tell when they differ; on a
    /// runtime metadata update a new type is created rather than this one being changed in place.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/_TabMenu.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "49dc60456d3072375de85dbc94e36b48897a77e027d7823711119500c5a8972c", "/Views/Shared/_TabMenu.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "bb8d59011e4f6fca942c3a927c5b0ca87204686ef1c9cfe9235b03475e2f1b37", "/Views/_ViewImports.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared__TabMenu : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<
dynamic
>
    {
        #pragma warning disable 0169
        /// <summary>
        /// Holds the context of the tag helper element now being processed; Begin replaces it and
        /// End restores the previous one.
        /// </summary>
        private TagHelperExecutionContext __tagHelperExecutionContext;
        #pragma warning restore 0169
        private string __tagHelperStringValueBuffer;
        /// <summary>
        /// Backing field for the lazily built scope manager below; null until a badge is first
        /// rendered.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// The four badge helper fields are reassigned on every render by CreateTagHelper, so no
        /// instance survives from one badge or request to the next.
        /// </summary>
        private __Generated__UnapprovedCountViewComponentTagHelper __UnapprovedCountViewComponentTagHelper;
        private __Generated__UnreceiptCountViewComponentTagHelper __UnreceiptCountViewComponentTagHelper;
        private __Generated__UnissuedCountViewComponentTagHelper __UnissuedCountViewComponentTagHelper;
        private __Generated__UnchangedCountViewComponentTagHelper __UnchangedCountViewComponentTagHelper;
        /// <summary>
        /// The scope manager is built on first use and then reused for all four badges on this page
        /// instance.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    // The start and end writing-scope delegates let the manager redirect page
                    // output while child content is captured and then restore it.
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        #pragma warning disable 1998
        /// <summary>
        /// Output order is fixed: each tab's opening tag, class attribute, link and label come
        /// first, then its badge, then its closing tags, so reordering calls would break the HTML
        /// nesting.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\n<ul class=\"nav nav-tabs hidden-print\">\n    <li role=\"presentation\"");
            // The final argument of 1 says exactly one value part follows, which matches the
            // single WriteAttributeValue call before EndWriteAttribute.
            BeginWriteAttribute("class", " class='", 207, "'", 237, 1);
#nullable restore
#line 2 "/Views/Shared/_TabMenu.cshtml"
// The class value comes from ActiveTab, so only the tab whose key equals ViewBag.TabMenu gets
// "active". The false flag marks the value as non-literal, so it goes through the page's encoding
// path.
WriteAttributeValue("", 215, ActiveTab("workflow"), 215, 22, false);

#line default
#line hidden
#nullable disable
            // Closes the class attribute opened above; BeginWriteAttribute and EndWriteAttribute
            // must always be paired.
            EndWriteAttribute();
            WriteLiteral(">\n        <a href=\"/works/workflow-unapproved\">\n            <i class=\"fa fa-check-square-o m-r-xs\"></i>流程审批 ");
            // Opens a scope for the unapproved-count element with an empty child-content lambda.
            // The hash-based string only gives this element a unique id.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:unapproved-count", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "49dc60456d3072375de85dbc94e36b48897a77e027d7823711119500c5a8972c4789", async() => {
            }
            );
            // CreateTagHelper builds the helper and supplies the IViewComponentHelper its
            // constructor needs.
            __UnapprovedCountViewComponentTagHelper = CreateTagHelper<__Generated__UnapprovedCountViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__UnapprovedCountViewComponentTagHelper);
            // The runner processes every tag helper added to the context, which here is only the
            // one just created.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // ProcessAsync sets the output content, which marks it modified, so this branch is
            // skipped and the empty child content is never rendered in its place.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Writes the helper's output, which is only the view component's HTML because the
            // helper clears the tag name.
            Write(__tagHelperExecutionContext.Output);
            // End must follow each Begin so the previous execution context is restored before the
            // next badge opens its own scope.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n        </a>\n    </li>\n    <li role=\"presentation\"");
            BeginWriteAttribute("class", " class='", 440, "'", 477, 1);
#nullable restore
#line 8 "/Views/Shared/_TabMenu.cshtml"
WriteAttributeValue("", 448, ActiveTab("project-receipt"), 448, 29, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n        <a href=\"/works/receipt-unsent\">\n            <i class=\"fa fa-envelope-square m-r-xs\"></i>项目回执 ");
            // Same sequence as the first badge, but for the receipt tab's unreceipt-count
            // component.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:unreceipt-count", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "49dc60456d3072375de85dbc94e36b48897a77e027d7823711119500c5a8972c6305", async() => {
            }
            );
            __UnreceiptCountViewComponentTagHelper = CreateTagHelper<__Generated__UnreceiptCountViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__UnreceiptCountViewComponentTagHelper);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n        </a>\n    </li>\n    <li role=\"presentation\"");
            BeginWriteAttribute("class", " class='", 674, "'", 710, 1);
#nullable restore
#line 14 "/Views/Shared/_TabMenu.cshtml"
WriteAttributeValue("", 682, ActiveTab("project-issues"), 682, 28, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n        <a href=\"/works/project-issue-unsent\">\n            <i class=\"fa fa-podcast m-r-xs\"></i>立项发布 ");
            // Same sequence, for the issue tab's unissued-count component.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:unissued-count", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "49dc60456d3072375de85dbc94e36b48897a77e027d7823711119500c5a8972c7814", async() => {
            }
            );
            __UnissuedCountViewComponentTagHelper = CreateTagHelper<__Generated__UnissuedCountViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__UnissuedCountViewComponentTagHelper);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n        </a>\n    </li>\n    <li role=\"presentation\"");
            BeginWriteAttribute("class", " class='", 903, "'", 940, 1);
#nullable restore
#line 20 "/Views/Shared/_TabMenu.cshtml"
WriteAttributeValue("", 911, ActiveTab("project-changes"), 911, 29, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n        <a href=\"/works/project-change-unsent\">\n            <i class=\"fa fa-exchange m-r-xs\"></i>项目变更 ");
            // Same sequence, for the change tab's unchanged-count component.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:unchanged-count", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "49dc60456d3072375de85dbc94e36b48897a77e027d7823711119500c5a8972c9322", async() => {
            }
            );
            __UnchangedCountViewComponentTagHelper = CreateTagHelper<__Generated__UnchangedCountViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__UnchangedCountViewComponentTagHelper);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // Closes the last list item and the tab list.
            WriteLiteral("\n        </a>\n    </li>\n</ul>\n");
        }
        #pragma warning restore 1998
#nullable restore
#line 28 "/Views/Shared/_TabMenu.cshtml"
       
    /// <summary>
    /// Returns "active" only when ViewBag.TabMenu equals tabType, and an empty string otherwise. If
    /// TabMenu was never set it is null, so no tab is active. When it holds a string, the dynamic
    /// comparison binds to string equality, which is ordinal and case-sensitive, so "Workflow" does
    /// not match "workflow".
    /// </summary>
    public string ActiveTab(string tabType)
    {
        return ViewBag.TabMenu == tabType ? "active" : String.Empty;
    }

#line default
#line hidden
#nullable disable
        /// <summary>
        /// These injected properties are filled in after the page is constructed and before it
        /// renders; default! only silences nullability warnings until then.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; } = default!;
        /// <summary>
        /// One runner serves all four badge elements on this page instance.
        /// </summary>
        global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();

        /// <summary>
        /// Matches the vc:unapproved-count element and renders the UnapprovedCount view component
        /// in its place.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:unapproved-count")]
        public class __Generated__UnapprovedCountViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            /// <summary>
            /// Keeps the view component helper passed in by CreateTagHelper for use in
            /// ProcessAsync.
            /// </summary>
            public __Generated__UnapprovedCountViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            /// <summary>
            /// The framework fills ViewContext with the current view's context, and
            /// HtmlAttributeNotBound stops markup attributes from setting it.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            #pragma warning disable 1998
            /// <summary>
            /// The helper is first given the current view context, if it accepts one, so the
            /// component runs against this request's view. It then invokes the component by name
            /// with the argument dictionary.
            /// </summary>
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("UnapprovedCount", ProcessInvokeAsyncArgs(__context));
                // A null tag name drops the vc: element itself, so only the component's content is
                // written.
                __output.TagName = null;
                // Setting the content marks it modified, which makes the page skip its own
                // child-content step.
                __output.Content.SetHtmlContent(__content);
            }
            #pragma warning restore 1998
            /// <summary>
            /// Always returns an empty dictionary, so the component is invoked with no arguments;
            /// __context is not read.
            /// </summary>
            Dictionary<string, object> ProcessInvokeAsyncArgs(TagHelperContext __context)
            {
                var __args = new Dictionary<string, object>();
                return __args;
            }
        }

        /// <summary>
        /// Same pattern as the unapproved-count helper, invoking the UnreceiptCount component for
        /// vc:unreceipt-count.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:unreceipt-count")]
        public class __Generated__UnreceiptCountViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__UnreceiptCountViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            #pragma warning disable 1998
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("UnreceiptCount", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }
            #pragma warning restore 1998
            Dictionary<string, object> ProcessInvokeAsyncArgs(TagHelperContext __context)
            {
                var __args = new Dictionary<string, object>();
                return __args;
            }
        }

        /// <summary>
        /// Same pattern, invoking the UnissuedCount component for vc:unissued-count.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:unissued-count")]
        public class __Generated__UnissuedCountViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__UnissuedCountViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            #pragma warning disable 1998
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("UnissuedCount", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }
            #pragma warning restore 1998
            Dictionary<string, object> ProcessInvokeAsyncArgs(TagHelperContext __context)
            {
                var __args = new Dictionary<string, object>();
                return __args;
            }
        }

        /// <summary>
        /// Same pattern, invoking the UnchangedCount component for vc:unchanged-count.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:unchanged-count")]
        public class __Generated__UnchangedCountViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            public __Generated__UnchangedCountViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                __helper = helper;
            }
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            #pragma warning disable 1998
            public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                global::Microsoft.AspNetCore.Html.IHtmlContent __content = await __helper.InvokeAsync("UnchangedCount", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(__content);
            }
            #pragma warning restore 1998
            Dictionary<string, object> ProcessInvokeAsyncArgs(TagHelperContext __context)
            {
                // No attributes are passed through, so UnchangedCount receives an empty argument
                // set, like the other three components.
                var __args = new Dictionary<string, object>();
                return __args;
            }
        }
    }
}
