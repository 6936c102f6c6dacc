/*
 * Answers license questions for the app: whether the current license is valid, and whether a given
 * or projected number of users fits the license's user limit. The validity check reads through a
 * cache keyed by LeanApp.LicenseKey. Both user checks query GetLicenseInfoQuery directly through
 * the mediator. The add-user path first counts enabled users in the database and then reuses
 * CheckUserAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using NorvoRix.Cache;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class CheckLicenseHandler : IRequestHandler<CheckLicenseCommand, LicenseCheckResult>,
    IRequestHandler<CheckLicenseUserLimitCommand, CheckAddUserResultModel>,
    IRequestHandler<CheckAddUserCountCommand, CheckAddUserResultModel>
{
    private readonly ISender _sender;
    private readonly INorvoRixCache<LicenseCheckResult> _cache;
    private readonly IDbContext _db;
    private readonly ILogger<CheckLicenseHandler> _logger;

    public CheckLicenseHandler(ISender sender, IDbContext db, ILogger<CheckLicenseHandler> logger,
        INorvoRixCache<LicenseCheckResult> cache)
    {
        _sender = sender;
        _cache = cache;
        _db = db;
        _logger = logger;
    }

    public async Task<LicenseCheckResult> Handle(CheckLicenseCommand request, CancellationToken cancellationToken)
    {
        // 当前缓存key
        var keyName = LeanApp.LicenseKey;

        // A hit returns the cached result without querying. UpsertLicenseHandler removes entries
        // and changes LeanApp.LicenseKey, which makes the next call miss.
        if (_cache.Exists(keyName))
        {
            return _cache.Get(keyName);
        }

        var result = await _sender.Send(new GetLicenseInfoQuery { });
        // Only valid results are cached, for LicenseCheckIntervalMinutes, so an invalid license is
        // queried again on every call.
        if (result.IsValid)
        {
            _cache.Set(keyName, result, TimeSpan.FromMinutes(LeanApp.LicenseCheckIntervalMinutes));
        }

        return result;
    }

    public async Task<CheckAddUserResultModel> Handle(CheckLicenseUserLimitCommand request, CancellationToken cancellationToken)
    {
        var result = await CheckUserAsync(request.UserCount);
        return result;
    }

    /// <summary>
    /// Fails with a fixed message when the license is invalid. Otherwise it rejects only when the
    /// limit is set, positive and below the count: a limit of 10 rejects 11 but accepts 10, and a
    /// null or 0 limit accepts any count.
    /// </summary>
    public async Task<CheckAddUserResultModel> CheckUserAsync(int currentUserCount)
    {
        var lic = await _sender.Send(new GetLicenseInfoQuery(), CancellationToken.None);
        if (!lic.IsValid)
        {
            return new CheckAddUserResultModel(false, "系统授权证书异常，请重新配置系统授权证书",
                currentUserCount);
        }

        if (lic.UserCountLimit.HasValue && lic.UserCountLimit.Value < currentUserCount &&
            lic.UserCountLimit.Value > 0)
        {
            return new CheckAddUserResultModel(false,
                LeanApp.GetUserLimitMessage(lic.UserCountLimit.Value),
                currentUserCount, lic.UserCountLimit);
        }

        return new CheckAddUserResultModel(true, string.Empty, currentUserCount, lic.UserCountLimit);
    }

    public async Task<CheckAddUserResultModel> Handle(CheckAddUserCountCommand request,
        CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // Counts only enabled users. The check uses this count plus the users to add, but the
        // result reports the current count; for example, 8 enabled plus 3 added against a limit of
        // 10 fails and returns 8 and 10.
        var currentUserCount = await conn.ExecuteScalarAsync<int>("select count(*) from vw_user_info where is_disabled = false");
        var userCountCheck = await CheckUserAsync(currentUserCount + request.AddUserCount);
        if (!userCountCheck.IsOk)
        {
            return new CheckAddUserResultModel(false, userCountCheck.Message, currentUserCount,
                userCountCheck.UserCountLimit);
        }

        return new CheckAddUserResultModel(true, string.Empty, currentUserCount, userCountCheck.UserCountLimit);
    }
}
