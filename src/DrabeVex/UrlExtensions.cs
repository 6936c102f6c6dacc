/*
 * Appends a returnUrl query parameter to a URL. The current request's path and query string can be
 * used as that value.
 */
using Flurl;
using Microsoft.AspNetCore.Http;

namespace DrabeVex;

public static class UrlExtensions
{
    public static string WithReturnUrl(this string url, string? returnUrl)
    {
        if (returnUrl.IsNullOrWhiteSpace()) return url;
        return new Url(url).SetQueryParam("returnUrl", returnUrl).ToString();
    }

    public static string WithReturnCurrentUrl(this string url)
    {
        HttpContext? context = AppServicesHelper.CurrentHttpContext;
        // Example: path /orders with query ?page=2 gives "/orders?page=2".
        var uri = context?.Request.Path + context?.Request.QueryString;
        return url.WithReturnUrl(uri);
    }
}
