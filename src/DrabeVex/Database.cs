/*
 * Registers the application's services in dependency injection and sets up process-wide data
 * access, caching and validation at startup. AddDatabase and AddAppServices add services to the
 * container, while SetupDatabase works on configuration and registers Dapper type handlers
 * globally, so it is meant to run once before queries execute. AddCache picks Redis or in-memory
 * caching from configuration, and AddPollyCache builds a named registry of cache and retry
 * policies. Validation is configured to run FluentValidation on every binding source and to report
 * failures through FluentValidationAutoValidationResultFactory, so each failed request gets the
 * same 400 response body.
 */
using NorvoRix.Cache;
using FluentValidation;
using DrabeVex.Actors;
using DrabeVex.Application;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Database.Handlers;
using DrabeVex.Domain;
using DrabeVex.Infrastructure;
using DrabeVex.Middlewares;
using DrabeVex.Models;
using DrabeVex.Repositories;
using DrabeVex.Repositories.Implementations;
using DrabeVex.Security;
using DrabeVex.Serialization;
using DrabeVex.Services;
using DrabeVex.Services.Implementations;
using MailKit.Security;
using Mapster;
using MediatR;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Caching.StackExchangeRedis;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using MimeKit;
using Polly;
using Polly.Caching;
using Polly.Caching.Memory;
using Polly.Registry;
using SharpGrip.FluentValidation.AutoValidation.Mvc.Configuration;
using SharpGrip.FluentValidation.AutoValidation.Mvc.Enums;
using SharpGrip.FluentValidation.AutoValidation.Mvc.Extensions;
using SharpGrip.FluentValidation.AutoValidation.Mvc.Interceptors;
using SharpGrip.FluentValidation.AutoValidation.Mvc.Results;
using StackExchange.Redis;
using System.Dynamic;

namespace DrabeVex;

public static class SericeExtensions
{
    /// <summary>
    /// Registers mapping configs first, then infrastructure, then the two project repositories as
    /// transient, so a new repository instance is created on each resolve.
    /// </summary>
    public static IServiceCollection AddDatabase(this IServiceCollection services)
    {
        services.InitProjectMappingConfigs();
        services.AddInfrastructure();
        services.AddTransient<IProjectReadOnlyRepository, ProjectReadOnlyRepository>();
        services.AddTransient<IHelperRepository, HelperRepository>();
        return services;
    }

    /// <summary>
    /// Dapper type handlers are static and process-wide, so this affects every query in the
    /// process. Each listed type is then read and written through JsonbHandler with snake-case
    /// serializer settings.
    /// </summary>
    public static void SetupDatabase(this IConfiguration a)
    {
        a.SetupInfrastructure();
        Dapper.SqlMapper.AddTypeHandler(new JsonbHandler<ExpandoObject>(AppJsonSerializerSettings.SnakeCase));
        Dapper.SqlMapper.AddTypeHandler(new JsonbHandler<List<WorkflowLogLinkModel>>(AppJsonSerializerSettings.SnakeCase));
        Dapper.SqlMapper.AddTypeHandler(new JsonbHandler<List<PersonItem>>(AppJsonSerializerSettings.SnakeCase));
        Dapper.SqlMapper.AddTypeHandler(new JsonbHandler<WorkflowData>(AppJsonSerializerSettings.SnakeCase));
        Dapper.SqlMapper.AddTypeHandler(new JsonbHandler<WorkflowSteps>(AppJsonSerializerSettings.SnakeCase));
        Dapper.SqlMapper.AddTypeHandler(new JsonbHandler<WorkflowAttachmentData>(AppJsonSerializerSettings.SnakeCase));
        Dapper.SqlMapper.AddTypeHandler(new JsonbHandler<ChatData>(AppJsonSerializerSettings.SnakeCase));
        Dapper.SqlMapper.AddTypeHandler(new JsonbHandler<List<ProjectReport>>(AppJsonSerializerSettings.SnakeCase));
    }

    /// <summary>
    /// The list is built eagerly with ToList. Unlike a dictionary, it keeps duplicate keys, so two
    /// items with key 1 give two pairs.
    /// </summary>
    public static List<KeyValuePair<TKey, TElement>> ToKeyValuePairList<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
    {
        return source.Select(x => new KeyValuePair<TKey, TElement>(keySelector(x), elementSelector(x))).ToList();
    }

    /// <summary>
    /// Redis is used only when the connection string passes IsNotNullAndWhiteSpace and enableRedis
    /// is true. Otherwise only the in-memory cache is registered and data protection is not
    /// configured here.
    /// </summary>
    public static IServiceCollection AddCache(this IServiceCollection services, IConfiguration config, bool enableRedis = true)
    {
        var redisConnStr = config.GetConnectionString("Redis");
        if (redisConnStr.IsNotNullAndWhiteSpace() && enableRedis)
        {
            // The multiplexer connects synchronously during registration, and the data-protection
            // lambda below captures it.
            var redisClient = ConnectionMultiplexer.Connect(redisConnStr);
            services.AddNorvoRixRedisCache(opt =>
            {
                opt.Configuration = redisConnStr;
                opt.InstanceName = "DrabeVex";
            });
            // Keys are stored under "ASPNET-DataProtection" in Redis database 5. Instances with
            // the same discriminator can then read each other's protected data.
            services.AddDataProtection(options =>
            {
                options.ApplicationDiscriminator = "drabevex";
            }).PersistKeysToStackExchangeRedis(() => redisClient.GetDatabase(5), "ASPNET-DataProtection");
        }
        else
        {
            services.AddNorvoRixMemoryCache(opt => { });
        }
        return services;
    }

    private static void AddPollyCache(IServiceCollection services)
    {
        services.AddSingleton<IAsyncCacheProvider, MemoryCacheProvider>();
        // Cache and retry policies are looked up by the string key used here. Both cache policies
        // share the single memory provider registered above.
        services.AddSingleton<IReadOnlyPolicyRegistry<string>, PolicyRegistry>(serviceProvider =>
        {
            var policyRegistry = new PolicyRegistry();

            // Uses a sliding expiry, so each hit on an entry extends its life by another 12 hours.
            policyRegistry.Add(
                "EMAIL_CACHE_KEY",
                Policy.CacheAsync<string>(serviceProvider.GetRequiredService<IAsyncCacheProvider>().AsyncFor<string>(),
                    new SlidingTtl(TimeSpan.FromHours(12))));

            // The TTL depends on the result: a valid check is cached for 60 seconds and an invalid
            // one for 5. The false flag makes both expiries absolute rather than sliding.
            policyRegistry.Add("LICENSE_CHECK_KEY", Policy.CacheAsync(serviceProvider.GetRequiredService<IAsyncCacheProvider>().AsyncFor<LicenseCheckResult>(),
                new ResultTtl<LicenseCheckResult>((context, result) => new Ttl(result.IsValid ? TimeSpan.FromSeconds(60) : TimeSpan.FromSeconds(5), false))));

            // Retries only SslHandshakeException and IOException, up to 3 times, with waits of
            // 2^attempt seconds: 2, 4 and then 8 seconds.
            policyRegistry.Add("EMAIL_RETRY_KEY",
                Policy.Handle<SslHandshakeException>()
                .Or<IOException>()
                .WaitAndRetry(3,
                    retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
                    (ex, time) =>
                    {

                    }));

            return policyRegistry;
        });
    }

    public static void AddAppServices(this IServiceCollection services, IConfiguration configuration)
    {
        // ScopeShareData is scoped, so a single instance is shared by all services resolved within
        // one request.
        AddPollyCache(services);
        services.AddScoped<ScopeShareData>();
        services.AddScoped<IIdentityService, IdentityService>();
        services.AddScoped<IUserRepository, UserRepository>();
        services.AddSingleton<IActorService, ActorService>();
        services.AddTransient<IProjectModel, WorkflowProjectModel>();
        services.AddSingleton<ISegmenterService, SegmenterService>();
        services.AddTransient<IProjectRepository, ProjectRepository>();
        services.AddScoped<IProjectService, ProjectService>();

        services.AddScoped<IProjectImportService, ProjectImportService>();
        services.AddScoped<IUserImportService, UserImportService>();
        services.AddScoped<IOrgImportService, OrgImportService>();

        services.AddJobs(configuration);

        // Raising these form limits to their type maximums removes the framework's default caps on
        // form keys, values and multipart bodies.
        services.Configure<FormOptions>(x =>
        {
            x.KeyLengthLimit = int.MaxValue;
            x.ValueLengthLimit = int.MaxValue;
            x.MultipartBodyLengthLimit = long.MaxValue;
        });

        services.ConfigureUseArgon2Password<UserAccount>();

        services.AddMultiAuthSchemas(configuration);
        services.AddTransient<IGlobalValidationInterceptor, GlobalValidatorInterceptor>();
        services.AddSingleton<IJintFunctionProvider, JintFunctionProvider>();
        // Besides the Startup assembly, this scans only the DrabeVex assemblies already loaded
        // when the line runs.
        services.AddValidatorsFromAssemblyContaining<Startup>()
               .AddValidatorsFromAssemblies(AppDomain.CurrentDomain.GetAssemblies().Where(x => x.FullName.Contains("DrabeVex")))
               .AddFluentValidationAutoValidation(a =>
               {
                   // Built-in model validation is turned off, so FluentValidation alone checks
                   // body, form, query and path inputs.
                   a.DisableBuiltInModelValidation = true;
                   a.ValidationStrategy = ValidationStrategy.All;
                   a.EnableBodyBindingSourceAutomaticValidation = true;
                   a.EnableFormBindingSourceAutomaticValidation = true;
                   a.EnableQueryBindingSourceAutomaticValidation = true;
                   a.EnablePathBindingSourceAutomaticValidation = true;
                   a.OverrideDefaultResultFactoryWith<FluentValidationAutoValidationResultFactory>();
               });

    }
}
/// <summary>
/// Creates the 400 response for a failed auto-validation. The message is the first error of the
/// first field, for example "Name is required" from Errors {"Name": ["Name is required"]}. If that
/// lookup gives null, Detail is used instead. The full error dictionary is passed along as the
/// third ApiResult value.
/// </summary>
public class FluentValidationAutoValidationResultFactory : IFluentValidationAutoValidationResultFactory
{
    public IActionResult CreateActionResult(ActionExecutingContext context, ValidationProblemDetails? validationProblemDetails)
    {
        var errorCode = 400;
        var validationMsg = validationProblemDetails?.Errors.First().Value.FirstOrDefault();
        validationMsg ??= validationProblemDetails?.Detail;
        var returnData = new ApiResult<int, string, IDictionary<string, string[]>?>(errorCode, validationMsg, validationProblemDetails?.Errors);
        return new BadRequestObjectResult(returnData);
    }
}
