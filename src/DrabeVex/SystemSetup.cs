/*
 * Runs the startup checks and builds the request pipeline. Check validates the configured web
 * host, PostgreSQL, RabbitMQ, Redis and email settings, and records each failure in CheckResult,
 * which IsInvalid reads. CheckSystemSetupStatus reads the setup and admin flags from the database,
 * and first sets the instance fingerprint, license key and system id through InitSystemId.
 * Configure sets the middleware order, serving static and embedded content before the setup check
 * runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Dapper.Smoothie;
using DbUp;
using EasyNetQ;
using EasyNetQ.Persistent;
using Microsoft.Extensions.DependencyInjection;
using DrabeVex.Application;
using DrabeVex.Application.Behaviors;
using DrabeVex.Domain;
using DrabeVex.Web.Middlewares;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Npgsql;
using StackExchange.Redis;

namespace DrabeVex;

public static class SystemSetup
{
    /// <summary>
    /// False while CheckResult is still null, so it reads as valid until Check has run; after that,
    /// any single recorded failure makes it true.
    /// </summary>
    public static bool IsInvalid => CheckResult?.Any() is true;

    public static bool IsSytemSetupCompleted { get; set; }

    public static bool IsAdminConfiged { get; set; }

    public static bool IsSSOEnabled { get; private set; }

    /// <summary>
    /// Keyed by the failing service. Each value pairs the offending setting, or an empty string
    /// when the setting is missing, with the message shown for it.
    /// </summary>
    public static ConcurrentDictionary<SystemSetupType, KeyValuePair<string, string>> CheckResult { get; private set; }

    public static void CheckSystemSetupStatus(IConfiguration config = null, bool enabled = false)
    {
        if (config is not null)
        {
            var dbUrl = config.GetConnectionString("Default");
            using var db = new NpgsqlConnection(dbUrl);

            // Runs before the setup flags are read, so the fingerprint and license key are set on
            // every path that has a configuration.
            InitSystemId(config);

            var configInfo = db.Where<ConfigInfo>(
                r => r.Key == ConfigType.SystemStepupInfo.GetKey() && r.Type == ConfigType.SystemStepupInfo).FirstOrDefault();
            // A missing setup row, or steps not yet done, both leave setup marked incomplete.
            IsSytemSetupCompleted = configInfo?.GetSystemSteps().IsDone is true;

            // Any user row at all counts as a configured admin.
            IsAdminConfiged = db.Where<UserInfo>(u => true).Count() > 0;
        }
        else
        {
            // With no configuration, nothing is read from the database and the caller's flag is
            // taken as is.
            IsSytemSetupCompleted = enabled;
        }
    }

    private static void InitSystemId(IConfiguration config)
    {
        var dbUrl = config.GetConnectionString("Default");
        using var db = new NpgsqlConnection(dbUrl);

        var systemConfig = db.Where<ConfigInfo>(c => c.Type == ConfigType.SystemId).FirstOrDefault();
        var configLicense = db.Where<ConfigInfo>(c => c.Type == ConfigType.SystemLicense).FirstOrDefault();

        // hash small table
        var versions = db.Query<string>(
            "select applied::text from schemaversions s order by applied limit 20");

        // 也可以通过 db.comment 拿到 finger 信息：
        var fields = db.QueryFirstOrDefault<string>(
            "SELECT d.description FROM pg_class c JOIN pg_description d ON c.oid = d.objoid WHERE c.relname = 'schemaversions' AND c.relkind = 'r'");

        // A 64-character table comment matches the length of a hex SHA-256 digest, so it is reused
        // as the stored fingerprint. Otherwise the fingerprint is hashed from the concatenated
        // text of the first 20 migration timestamps.
        var existSha256 = fields.IsNotNullAndWhiteSpace() && fields.Length == 64;
        LeanApp.FingerPrint = existSha256 ? fields : string.Join("", versions).ComputeSHA256Hash();
        var license = configLicense?.Key;
        LeanApp.LicenseKey = license;
        // The first start creates the system id row. Its Remark is the hash of the new GUID
        // followed by the fingerprint, and its Content holds the license key read above.
        if (systemConfig is null)
        {
            var id = Guid.NewGuid().ToString();
            var hashSalt = (id + LeanApp.FingerPrint).ComputeSHA256Hash();
            systemConfig = new ConfigInfo {
                Key = id, Content = license, Type = ConfigType.SystemId, CreatedOn = DateTime.Now, Remark = hashSalt
            };
            
            db.Insert(systemConfig);
            db.Execute("COMMENT ON TABLE schemaversions IS '" + LeanApp.FingerPrint?.Replace("'", "''") + "'");
        }

        if (!existSha256)
        {
            db.Execute("COMMENT ON TABLE schemaversions IS '" + LeanApp.FingerPrint?.Replace("'", "''") + "'");
        }
    }

    public static void Check(IConfiguration config)
    {
        // 检查是否配置了必须的参数
        CheckResult = new ConcurrentDictionary<SystemSetupType, KeyValuePair<string, string>>();
        LeanApp.WebHost = config.GetValue<string>("WebHost");
        IsSSOEnabled = config.IsSSOEnabled();

        if (LeanApp.WebHost.IsNullOrWhiteSpace())
        {
            CheckResult[SystemSetupType.WebHost] = new KeyValuePair<string, string>(string.Empty, "请设置 WebHost 系统域名配置");
        }

        // 数据库
        var dbUrl = config.GetConnectionString("Default");
        if (dbUrl.IsNullOrWhiteSpace())
        {
            CheckResult[SystemSetupType.PostgreSQL] = new KeyValuePair<string, string>(string.Empty, "请设置 PostgreSQL 数据库链接");
        }
        else
        {
            try
            {
                // Creates the database when it does not exist yet. Any failure records the URL
                // together with the exception message.
                EnsureDatabase.For.PostgresqlDatabase(dbUrl);
            }
            catch (Exception ex)
            {
                CheckResult[SystemSetupType.PostgreSQL] = new KeyValuePair<string, string>(dbUrl, ex.Message);
            }
        }

        // 消息总线
        var busUrl = config.GetConnectionString("RabbitMQ");
        // RabbitMQ is optional and is only checked when a connection string is set. Redis is
        // handled the same way.
        if (busUrl.IsNotNullAndWhiteSpace())
        {
            try
            {
                // Connecting a bus is the check; on failure, the URL and message are
                // stored.
                var provider = new ServiceCollection().AddLogging().AddEasyNetQ(busUrl).Services.BuildServiceProvider();
                try
                {
                    provider.GetRequiredService<IBus>().Advanced.EnsureConnectedAsync(PersistentConnectionType.Producer, default).GetAwaiter().GetResult();
                }
                finally
                {
                    // EasyNetQ's bus holds services that only dispose asynchronously.
                    provider.DisposeAsync().AsTask().GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                CheckResult[SystemSetupType.RabbitMQ] = new KeyValuePair<string, string>(busUrl, ex.Message);
            }
        }

        // 分布式缓存
        var redisUrl = config.GetConnectionString("Redis");
        if (redisUrl.IsNotNullAndWhiteSpace())
        {
            try
            {
                // A successful connect is the whole check, and the connection is closed right
                // away.
                var redis = ConnectionMultiplexer.Connect(redisUrl);
                redis.Dispose();
            }
            catch (Exception ex)
            {
                CheckResult[SystemSetupType.Redis] = new KeyValuePair<string, string>(redisUrl, ex.Message);
            }
        }

        // 邮件发送服务器
        CheckEmailSettings(config);
    }

    private static void CheckEmailSettings(IConfiguration config)
    {
        var send = new EmailOptions();
        config.GetSection("Email").Bind(send);
        // Email is optional, so a missing server skips the check and records nothing.
        if (send.Server.IsNullOrWhiteSpace())
        {
            return;
        }

        var result = send.Check();
        if (result.Any())
        {
            // All problems are joined into one message, so two errors "a" and "b" are stored as
            // "a;b".
            CheckResult[SystemSetupType.Email] = new KeyValuePair<string, string>(send.Server, string.Join(";", result));
        }
    }

    public static void Configure(WebApplication app)
    {
        // Configure the HTTP request pipeline.
        // 使用forwarded headers解决proxy问题 用nginx的话需要设置X-Forwarded-For和X-Forwarded-Proto
        app.UseForwardedHeaders();
        app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new ManifestEmbeddedFileProvider(typeof(Program).Assembly, "wwwroot")
        });

        // 内置文档支持
        var assembly = typeof(Program).Assembly;
        // The docs file server is added only when docs were embedded in the assembly.
        if (assembly.GetManifestResourceNames().Any(n => n.Contains("wwwroot.docs")))
        {
            app.UseFileServer(new FileServerOptions
            {
                FileProvider = new ManifestEmbeddedFileProvider(assembly, "wwwroot/docs"),
                RequestPath = "/docs",
                EnableDefaultFiles = true
            });
        }
        if (assembly.GetManifestResourceNames().Any(n => n.Contains("wwwroot.micro_apps")))
        {
            app.UseFileServer(new FileServerOptions
            {
                FileProvider = new ManifestEmbeddedFileProvider(typeof(Program).Assembly, "wwwroot/micro-apps"),
                RequestPath = "/micro-apps",
                EnableDefaultFiles = true
            });
        }

        if (app.Environment.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }

        // Placed after the static file handlers, so assets are still served while setup is
        // incomplete.
        app.UseMiddleware<SystemSetupCheckMiddleware>();
        app.UseStatusCodePagesWithReExecute("/setup-error");

        app.UseSnackCaseQueryString();
        app.UseCustomExceptionHandler();
        app.UseCustomRequestLogging();

        // Routing must come before authorization, and both must come before the pages are mapped,
        // so endpoint metadata is known when authorization runs.
        app.UseRouting();
        // The setup-error page's model carries BasePageModel's [Authorize] under its own
        // [AllowAnonymous]: the authorization middleware is what lets it through.
        app.UseAuthorization();

        app.MapRazorPages();
    }
}
