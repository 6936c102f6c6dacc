/*
 * Fills MediatR request arguments with route values and the current user's ID before validation or
 * the action sees them. There are two entry points. As an action filter it skips request types
 * that have registered validators. The validation hook calls the same routine just before those
 * validators run, so the validated object already carries route and user data. Both entry points
 * share ProcessIRequestActionParameterAsync, and each call handles at most the first request
 * argument it finds.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Configuration;
using Namotion.Reflection;
using FluentValidation;
using SharpGrip.FluentValidation.AutoValidation.Mvc.Extensions;
using System.Reflection;
using FluentValidation.Results;
using SharpGrip.FluentValidation.AutoValidation.Mvc.Interceptors;
namespace DrabeVex.Middlewares;

public class GlobalValidatorInterceptor : IGlobalValidationInterceptor,IAsyncActionFilter
{
    public ValidationResult? AfterValidation(ActionExecutingContext actionExecutingContext, IValidationContext validationContext)
    {
        return null;
    }

    /// <summary>
    /// Blocks on the async routine with Wait because this hook is synchronous. isActionFilter stays
    /// false here, so the validator lookup is skipped and the request is always filled.
    /// </summary>
    public IValidationContext? BeforeValidation(ActionExecutingContext actionExecutingContext, IValidationContext validationContext)
    {
        //执行model valid之前
        ProcessIRequestActionParameterAsync(actionExecutingContext).Wait();
        return null;
    }
    /// <summary>
    /// 作为ActionFilter执行：参数类型已注册验证器时交由验证拦截器处理，
    /// 否则在此处为请求参数赋入路由参数和当前用户ID
    /// </summary>
    /// <param name="context"></param>
    /// <param name="next"></param>
    /// <returns></returns>
    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        // Passing true makes the routine stop for request types that have validators. Those are
        // left to BeforeValidation, so the same argument is not filled twice.
        await ProcessIRequestActionParameterAsync(context, true);
        await next();
    }
    /// <summary>
    /// 将路由参数写入IRequest参数的同名属性（忽略大小写和下划线），执行IRequestInit初始化，
    /// 并将当前用户ID填入空的UserId或CurrentUserId，或填入CurrentProcessPersonId
    /// </summary>
    /// <param name="context"></param>
    /// <param name="isActionFilter"></param>
    /// <returns></returns>
    private async Task ProcessIRequestActionParameterAsync(ActionExecutingContext context, bool isActionFilter = false)
    {
        var parameterDescriptors = context.ActionDescriptor.Parameters;
        // Assumes ICurrentUserService is registered; because of the null-forgiving operator, a
        // missing service throws when UserId is read.
        var currentUserId = context.HttpContext.RequestServices.GetService<ICurrentUserService>()!.UserId;
        // MVC adds controller and action entries to the route values; excluding them keeps those
        // names from being copied onto request properties.
        HashSet<string?> routerKeyBlackList = ["controller", "action"];

        foreach (var parameterDescriptor in parameterDescriptors)
        {
            if (context.ActionArguments.TryGetValue(parameterDescriptor.Name, out var parameterVal) && parameterVal is not null)
            {
                if (parameterVal is MediatR.IBaseRequest)
                {
                    if (isActionFilter)
                    {
                        var validatorType = typeof(AbstractValidator<>).MakeGenericType(parameterVal.GetType());
                        var services = context.HttpContext.RequestServices.GetServices(validatorType);
                        // This break ends the whole parameter loop, not just this argument, when
                        // any validator for the exact request type is registered.
                        if (services.Any()) break;

                    }

                    var routerKeys = context.HttpContext.Request.RouteValues.Keys;

                    if (routerKeys.Any())
                    {

                        //去除大小写关系
                        var keys = context.HttpContext.Request.RouteValues.Keys.Where((key) => !routerKeyBlackList.Contains(key)).Select(k => (k.Replace("_", string.Empty).ToLower(), k)).ToDictionary(k => k.Item1, k => k.Item2);
                        // Route keys and property names are both stripped of underscores and
                        // lowercased, so route key user_id reaches property UserId through
                        // "userid". Two names that normalize to the same key make ToDictionary
                        // throw.
                        var properties = parameterVal.GetType().GetProperties().ToDictionary(p => p.Name.Replace("_", string.Empty).ToLower(), p => p.Name);//去除_，统一小写

                        foreach (var key in keys)
                        {
                            if (properties.ContainsKey(key.Key))
                               parameterVal.SetProperty(properties[key.Key], context.HttpContext.GetRouteValue(key.Value));
                        }

                    }

                    // InitAsync runs after route values are copied in and before any user ID is
                    // filled.
                    if ( parameterVal is IRequestInit iRequest)
                    {
                        await iRequest.InitAsync(context.HttpContext.RequestServices);
                    }

                    if (parameterVal.HasProperty("UserId"))
                    {
                        var value = ((dynamic)parameterVal).UserId;
                        // Only a null, empty or whitespace UserId is replaced; a value already
                        // bound from the body or the route is kept.
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            parameterVal.SetProperty("UserId", currentUserId);
                        }
                        break;//break仅跳出foreach，不会跳过其它的代码，continue，return有影响
                    }

                    if (parameterVal.HasProperty("CurrentUserId"))
                    {
                        var value = ((dynamic)parameterVal).CurrentUserId;
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            parameterVal.SetProperty("CurrentUserId", currentUserId);
                        }
                        break;
                    }
                    // Unlike UserId and CurrentUserId, CurrentProcessPersonId is overwritten even
                    // when it already holds a value.
                    if (parameterVal.HasProperty("CurrentProcessPersonId"))
                    {
                        parameterVal.SetProperty("CurrentProcessPersonId", currentUserId);
                    }
                    // Every branch for a request argument ends in a break, so the loop always
                    // stops after the first IBaseRequest parameter.
                    break;
                    }
            }
        }
    }
}
