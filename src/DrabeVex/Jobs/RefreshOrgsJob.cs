/*
 * Scheduled job that triggers an organization sync. It issues an HTTP GET to the URL under
 * configuration key IDM:OrgSyncUrl with two identifying headers, waits for the full body and logs
 * it. A missing or blank URL makes the run a silent no-op, and any exception is logged, not
 * rethrown.
 */
using System.Net.Http;
using Flurl.Http;
using FluentScheduler;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Jobs;

/// <summary>
/// 刷新组织任务
/// </summary>
public class RefreshOrgsJob : IJob
{
    private readonly ILogger<RefreshUsersJob> _logger;
    private readonly IConfiguration _config;

    public RefreshOrgsJob(ILogger<RefreshUsersJob> logger, IConfiguration config)
    {
        _logger = logger;
        _config = config;
    }

    public void Execute()
    {
        var orgSyncUrl = _config.GetValue<string>("IDM:OrgSyncUrl");
        if (orgSyncUrl.IsNullOrWhiteSpace()) return;

        _logger.LogInformation("请求组织同步API ...");
        try
        {
            // .Result blocks the job thread until the body is read. Because AllowAnyHttpStatus is
            // set, error-status responses come back as ordinary strings and are logged as results
            // rather than thrown.
            var result = orgSyncUrl
                .WithHeader("X-UserId", "drabevex")
                .WithHeader("X-Less", LeanApp.FingerPrint)
                .AllowAnyHttpStatus()
                .GetStringAsync(HttpCompletionOption.ResponseContentRead)
                .Result;
            _logger.LogInformation("组织同步接口返回: {result}", result);
        }
        catch (Exception ex)
        {
            _logger.LogError("请求组织刷新接口时发生错误: {@ex}", ex);
        }
    }
}
