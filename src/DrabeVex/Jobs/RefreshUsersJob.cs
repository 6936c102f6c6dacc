/*
 * Scheduled job that triggers a user sync. It issues an HTTP GET to the URL under configuration
 * key IDM:UserSyncUrl with two identifying headers, waits for the full body and logs it. A missing
 * or blank URL makes the run a silent no-op, and any exception is logged, not rethrown.
 */
using System.Net.Http;
using Flurl.Http;
using FluentScheduler;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Jobs;

/// <summary>
/// 刷新用户任务
/// </summary>
public class RefreshUsersJob : IJob
{
    private readonly ILogger<RefreshUsersJob> _logger;
    private readonly IConfiguration _config;

    public RefreshUsersJob(ILogger<RefreshUsersJob> logger, IConfiguration config)
    {
        _logger = logger;
        _config = config;
    }

    public void Execute()
    {
        var userSyncUrl = _config.GetValue<string>("IDM:UserSyncUrl");
        if (userSyncUrl.IsNullOrWhiteSpace()) return;

        _logger.LogInformation("请求用户同步API ...");
        try
        {
            // .Result blocks until the body is read. AllowAnyHttpStatus means error-status
            // responses are returned and logged as the result instead of raising an exception.
            var result = userSyncUrl
                .WithHeader("X-UserId", "drabevex")
                .WithHeader("X-Less", LeanApp.FingerPrint)
                .AllowAnyHttpStatus()
                .GetStringAsync(HttpCompletionOption.ResponseContentRead)
                .Result;
            _logger.LogInformation("用户同步接口返回: {result}", result);
        }
        catch (Exception ex)
        {
            _logger.LogError("请求用户刷新接口时发生错误: {@ex}", ex);
        }
    }
}
