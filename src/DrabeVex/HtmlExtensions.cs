/*
 * Razor helpers that emit the disabled attribute markup, or an empty string, depending on a
 * condition. They have plain and model-typed overloads, and the helper argument itself is never
 * read.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace DrabeVex;

public static class HtmlExtensions
{
    public static HtmlString DisabledIf(this IHtmlHelper _, bool condition) =>
        new(condition ? "disabled=\"disabled\"" : string.Empty);

    public static HtmlString DisabledIf<TModel>(this IHtmlHelper<TModel> _, bool condition) =>
        new(condition ? "disabled=\"disabled\"" : string.Empty);

    /// <summary>
    /// This is the inverse form: the control is disabled when the condition is false.
    /// </summary>
    public static HtmlString DisabledIfNot(this IHtmlHelper _, bool condition) =>
        new(!condition ? "disabled=\"disabled\"" : string.Empty);

    public static HtmlString DisabledIfNot<TModel>(this IHtmlHelper<TModel> _, bool condition) =>
        new(!condition ? "disabled=\"disabled\"" : string.Empty);
}
