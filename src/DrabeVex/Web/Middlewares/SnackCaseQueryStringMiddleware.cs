using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;


namespace DrabeVex.Web.Middlewares;



/// <summary>
/// 遵循former传参 snack case 规范公示。
/// </summary>
public class SnackCaseQueryStringMiddleware
{
    private readonly RequestDelegate _next;


    public SnackCaseQueryStringMiddleware(RequestDelegate next)
    {
        _next = next;
    }


    public async Task Invoke(HttpContext context)
    {
        var queryString = context.Request.QueryString;
        if (queryString.HasValue)
        {
            // Underscores are removed from keys only, so page_size=10 becomes pagesize=10. This
            // relies on case-insensitive model binding to match PageSize.
            var texts = string.Join("&", queryString.Value.TrimStart('?').Split('&').Select(s =>
            {
                // Splitting on the first '=' only keeps the rest of the value intact. For example,
                // a=b=c keeps the value b=c.
                var kv = s.Split('=', 2);
                var key = kv[0].Replace("_", string.Empty);
                // A key with no '=' is kept with an empty value.
                var value = kv.Length == 1 ? string.Empty : kv[1];
                return key + "=" + value;
            }));
            // Query parsing happens after this point, so it sees the rewritten keys.
            context.Request.QueryString = new QueryString("?" + texts);
        }

        await _next(context);
    }
}



//Extension method used to add the middleware to the HTTP request pipeline.
public static class SnackCaseQueryStringExtensions
{
    public static IApplicationBuilder UseSnackCaseQueryString(this IApplicationBuilder builder)
    {
        return builder.UseMiddleware<SnackCaseQueryStringMiddleware>();
    }
}
