/*
 * Catches any exception thrown further down the pipeline and writes a JSON error body in its
 * place, with a status code picked by exception type. Invoke wraps the rest of the pipeline in a
 * try block and passes each failure to HandleExceptionAsync, which maps known exception types to a
 * code and message. Other exception types get 500, are logged, and are not rethrown.
 */
using System.Net;

using DrabeVex.Application.Exceptions;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

using Newtonsoft.Json;


namespace DrabeVex.Web.Middlewares;



/// <summary>
/// 将未处理的异常转换为 JSON 响应的中间件。
/// </summary>
public class CustomExceptionHandlerMiddleware
{
    private readonly RequestDelegate _next;
    private readonly ILogger<CustomExceptionHandlerMiddleware> _logger;


    public CustomExceptionHandlerMiddleware(RequestDelegate next, ILogger<CustomExceptionHandlerMiddleware> logger)
    {
        _next = next;
        _logger = logger;
    }


    public async Task Invoke(HttpContext context)
    {
        try
        {
            await _next(context);
        }
        catch (Exception exception)
        {
            await HandleExceptionAsync(context, exception);
        }
    }


    Task HandleExceptionAsync(HttpContext context, Exception exception)
    {
        // These defaults stand when no case below matches: the code stays 500 and the result stays
        // empty, which sends the exception to the logging branch further down.
        var code = HttpStatusCode.InternalServerError;
        var result = string.Empty;

        switch (exception)
        {
            case ValidationException validationException:
                code = validationException.Code;
                // The error message is the first message of the first failure entry, falling back
                // to the exception's own message when that entry has none; every failure still
                // goes out under errorFields.
                var value = validationException.Failures.First();
                result = JsonConvert.SerializeObject(new
                {
                    statusCode = validationException.Code,
                    errorMessage = value.Value.FirstOrDefault() ?? exception.Message,
                    errorFields = validationException.Failures
                });
                break;
            case NotFoundException uriFormatException:
                // A NotFoundException is answered with 412 Precondition Failed, not 404.
                code = HttpStatusCode.PreconditionFailed;
                result = JsonConvert.SerializeObject(new
                {
                    statusCode = code,
                    errorMessage = uriFormatException.Message
                });
                break;
            case PreconditionException preException:
                code = preException.Code;
                result = JsonConvert.SerializeObject(new
                {
                    statusCode = preException.Code,
                    errorMessage = preException.Message
                });
                break;
        }

        context.Response.ContentType = "application/json";
        context.Response.StatusCode = (int)code;

        // The result is only empty for exception types the switch does not match, so only those
        // are logged.
        if (string.IsNullOrEmpty(result))
        {
            _logger.LogError("发生服务器端异常，{@exception}", exception);
            result = JsonConvert.SerializeObject(new
            {
                statusCode = code,
                errorMessage = exception.Message
            });
        }

        return context.Response.WriteAsync(result);
    }
}



//Extension method used to add the middleware to the HTTP request pipeline.
public static class CustomExceptionHandlerMiddlewareExtensions
{
    public static IApplicationBuilder UseCustomExceptionHandler(this IApplicationBuilder builder)
    {
        return builder.UseMiddleware<CustomExceptionHandlerMiddleware>();
    }
}
