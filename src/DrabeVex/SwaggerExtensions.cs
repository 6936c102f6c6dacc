/*
 * Registers the NSwag OpenAPI document only when `Swagger:ShowLevel` is non-blank. Any level other
 * than "all" (compared without case) adds a processor that drops operations restricted to the
 * admin role. The document declares a cookie-based security scheme. Its title, version and
 * description come from configuration, with fixed fallbacks.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NSwag;
using NSwag.Generation.AspNetCore;
using NSwag.Generation.Processors;
using NSwag.Generation.Processors.Contexts;
using NSwag.Generation.Processors.Security;

namespace DrabeVex;

public static class SwaggerExtensions
{
    public static IServiceCollection AddSwaggerJson(this IServiceCollection services, IConfiguration configuration)
    {
        string showLevel = configuration.GetSwaggerLevel();
        if (showLevel.IsNotNullAndWhiteSpace())
        {
            services.AddSwaggerDocument(config =>
            {
                // With "ALL" or "all", admin operations stay visible. Any other non-blank value
                // hides them.
                if (showLevel.ToLower() != "all")
                {
                    config.OperationProcessors.Add(new AdminOperationIgnoreProcessor());
                }

                // The scheme describes the login cookie as an API key sent in the Cookie header.
                // It is named "cookieAuth" so the scope processor below can refer to it.
                config
                    .AddSecurity("cookieAuth", Enumerable.Empty<string>(), new OpenApiSecurityScheme
                    {
                        Type = OpenApiSecuritySchemeType.ApiKey,
                        In = OpenApiSecurityApiKeyLocation.Cookie,
                        Name = "Cookie",
                        Description = "使用Cookies身份认证"
                    });

                config.OperationProcessors.Add(new AspNetCoreOperationSecurityScopeProcessor("cookieAuth"));

                // Runs after generation. A missing configuration key falls back to the literal
                // shown.
                config.PostProcess = document =>
                {
                    document.Info.Version = configuration.GetValue<string>("Swagger:Version") ?? "1.0";
                    document.Info.Title = configuration.GetValue<string>("Swagger:Title") ?? "DrabeVex Api";
                    document.Info.Description = configuration.GetValue<string>("Swagger:Description") ??
                                                "DrabeVex Api";
                    document.Info.Contact = new OpenApiContact
                    {
                        Name = "Sample Vendor Co., Ltd.",
                        Email = "contact@vendor.example",
                        Url = "http://vendor.example"
                    };
                };
            });
        }

        return services;
    }
}

/// <summary>
/// Returning false removes the operation from the document.
/// </summary>
public class AdminOperationIgnoreProcessor : IOperationProcessor
{
    public bool Process(OperationProcessorContext context)
    {
        Type? c = context.ControllerType;
        // Only the first Authorize attribute with non-blank Roles is checked. Roles is tested by
        // substring, so "superadmin" also counts as admin.
        AuthorizeAttribute? r = c.GetCustomAttributes<AuthorizeAttribute>(true)
            .FirstOrDefault(r => r.Roles.IsNotNullAndWhiteSpace());
        if (r?.Roles?.Contains("admin") == true)
        {
            return false;
        }

        AuthorizeAttribute? authorizeAttribute = context.MethodInfo
            .GetCustomAttributes<AuthorizeAttribute>(true)
            .FirstOrDefault(r => r.Roles.IsNotNullAndWhiteSpace());
        // The controller check runs first. An admin-only method on an unrestricted controller is
        // still removed here.
        return authorizeAttribute?.Roles?.Contains("admin") != true;
    }
}
