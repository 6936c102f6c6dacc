/*
 * Boots the web host. It loads settings from an external appsettings.toml or from an embedded
 * copy, which it writes back to disk, and lets environment variables override both. Serilog and
 * Startup.Init run next. Then SystemSetup decides between two paths: the full application, started
 * only after the database upgrade succeeds, or a minimal Razor site that reports the setup errors.
 * If the upgrade fails, no host is started and the program ends.
 */
using DrabeVex;
using DrabeVex.Application;
using DrabeVex.Database;
using DrabeVex.Infrastructure;
using DrabeVex.Pages;
using DrabeVex.Plugins;
using Mapster;
using Microsoft.AspNetCore.Mvc;
using Npgsql.NameTranslation;
using Serilog;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Tommy.Extensions.Configuration;

// Makes new activity and trace ids use the W3C format.
System.Diagnostics.Activity.DefaultIdFormat = System.Diagnostics.ActivityIdFormat.W3C;
var builder = WebApplication.CreateBuilder(args);
var environment = builder.Environment;

// Only a value that bool.TryParse accepts as true sets the flag. For example, "true" gives true,
// while "1" or a missing setting gives false.
LeanApp.IsInContainer = bool.TryParse(builder.Configuration["DOTNET_RUNNING_IN_CONTAINER"], out var isInContainer) && isInContainer;
var directory = AppContext.BaseDirectory;
var configPath = Path.Combine(directory, "appsettings.toml");
// 检查外部配置文件是否存在
if (File.Exists(configPath))
{
  // 如果外部配置文件存在，则添加它作为配置源之一
  builder.Configuration.AddTomlFile(configPath, optional: false, reloadOnChange: true);
}
else
{
  // 如果外部配置文件不存在，则尝试从嵌入的资源中加载配置
  var assembly = typeof(Program).Assembly;
  // Takes the first embedded resource whose name contains appsettings.toml; if there is none, only
  // environment variables are added.
  var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n => n.Contains("appsettings.toml"));
  if (resourceName.IsNotNullAndWhiteSpace())
  {
    using var stream = assembly.GetManifestResourceStream(resourceName);
    using var reader = new StreamReader(stream);

    // 将嵌入的配置文件内容写入到临时文件或直接添加到配置构建器中
    // 这里我们选择直接添加到配置构建器中
    var tomlContent = reader.ReadToEnd();
    // The resource stream is disposed when this block ends, so the text is handed to the
    // configuration as a separate MemoryStream.
    builder.Configuration.AddTomlStream(new MemoryStream(Encoding.UTF8.GetBytes(tomlContent)));

    // 将嵌入的配置内容写入磁盘以供下次运行使用
    File.WriteAllText(configPath, tomlContent);
  }
}

// 确保环境变量的配置优先级高于appsettings.toml文件和嵌入资源的配置
builder.Configuration.AddEnvironmentVariables();

// Serilog is wired into the host before LogHelper configures the logger from the merged
// configuration.
builder.Host.UseSerilog();
LogHelper.ConfigSeriloger("DrabeVex Service", builder.Configuration);

// load init before db config
Startup.Init(builder.Configuration);

// Check records its result in IsInvalid and CheckResult, which choose the branch below and feed
// the error output.
SystemSetup.Check(builder.Configuration);
if (!SystemSetup.IsInvalid)
{
  // The full service set is only registered when Upgrade reports success.
  var isSuccess = DbSetup.UseConfiguration(builder.Configuration)
   .Upgrade();

  //连接数据成功启动所有服务
  if (isSuccess)
  {
    // begin Startup services
    Startup.ConfigureServices(builder.Services, builder.Configuration);

    // Build must follow ConfigureServices, because the service collection cannot change once the
    // app is built.
    var app = builder.Build();

    Startup.Configure(app, app.Lifetime);

    // Runs after the pipeline is configured and before the app starts listening.
    SystemSetup.CheckSystemSetupStatus(builder.Configuration);

    app.Run();
  }

}
else
{
  // RAZOR
  // The setup-error page needs no Redis, which may be the very setting that failed.
  builder.Services.AddCache(builder.Configuration, enableRedis: false);

  // Runtime compilation lets the setup-error pages render without the services the full Startup
  // registers.
  builder.Services.AddRazorPages().AddRazorRuntimeCompilation();

  var app = builder.Build();

  SystemSetup.Configure(app);
  // Each CheckResult entry becomes a "key: value" line built from the entry's key and its
  // Value.Value; the lines are joined with a newline separator and printed in red.
  var checkResult = SystemSetup.CheckResult.Select(item => $"{item.Key}: {item.Value.Value}").Join("\n");
  Console.ForegroundColor = ConsoleColor.Red;
  Console.WriteLine("System is not setup correctly. Please check the logs for more information.\n{0}", checkResult);
  app.Run();
}
