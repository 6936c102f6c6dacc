/*
 * Reports system statistics to a license center and, for non-Standard app types, renews or
 * blacklists the stored license based on the center's replies. ExecuteAsync loads the license and
 * always sends the statistics first. It passes whether that call returned 201 Created into
 * SyncLicAsync as a forced check. A 403 from either endpoint sends ClearLicenseCommand, and a
 * valid renewed license is saved through UpsertLicenseCommand.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Flurl.Http;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class SyncLicenseHandler : IRequestHandler<SyncLicenseCommand>
{
    private readonly ILogger<SyncLicenseHandler> _logger;
    private readonly ISender _sender;
    private readonly IDateTime _time;

    public SyncLicenseHandler(ILogger<SyncLicenseHandler> logger,
        ISender sender,
        IDateTime time)
    {
        _logger = logger;
        _sender = sender;
        _time = time;
    }

    public async Task ExecuteAsync()
    {
        var license = await _sender.Send(new GetLicenseInfoQuery());
        // A null license skips both the report and the sync.
        if (license != null)
        {
            // 同步许可信息和信息发送要分开；无论如何信息都要发送
            var code = await SendInfoAsync(license);
            await SyncLicAsync(license, code == (int)System.Net.HttpStatusCode.Created);
        }
    }

    private async Task SyncLicAsync(LicenseCheckResult license, bool shouldCheck = false)
    {
        // 仅当专业版才进行同步操作
        if (LeanApp.AppType == LeanAppType.Standard) return;
        // 检查许可证是否可以更新
        if (license.LicUrl.IsNotNullAndWhiteSpace())
        {
            // 当有强制检查指令，或者许可的到期时间已经过了，或者许可的到期时间距离当前时间已小于检查天数
            shouldCheck = shouldCheck || license._ExpirationTime < _time.Now ||
                          license._ExpirationTime < _time.Now.AddDays(license.LicCheckDays);
            // The check runs when forced or when the expiration is earlier than now plus
            // LicCheckDays, which also covers an expired license; for example, expiry in 5 days
            // with LicCheckDays 7 triggers it.
            if (shouldCheck)
            {
                // Posts app id, license id and fingerprint, with the key in a header, and waits up
                // to 120 seconds. Any status is returned instead of thrown, and statuses other
                // than 200 and 403 change nothing.
                var result = await license.LicUrl.WithTimeout(120).AllowAnyHttpStatus()
                    .WithHeader("X-LicenseKey", license.Key)
                    .PostJsonAsync(new { appId = LeanApp.AppId, licId = license.LicId, fingerPrint = LeanApp.FingerPrint });
                if (result.StatusCode == (int)System.Net.HttpStatusCode.OK)
                {
                    var rlic = await result.GetStringAsync();
                    if (rlic.IsNotNullAndWhiteSpace())
                    {
                        // The body is split into lines and validated as a whole. When valid, the
                        // last line is stored as the new license content under the key the
                        // validation returned.
                        var keys = rlic.Split('\n');
                        var lic = await _sender.Send(new GetLicenseInfoQuery { License = keys });
                        if (lic.IsValid)
                        {
                            // 取最后一个作为新许可，更新当前许可
                            await _sender.Send(new UpsertLicenseCommand
                            {
                                Key = lic.Key,
                                Content = keys.Last(),
                                CurrentUserId = "drabevex",
                            });
                        }
                    }
                }
                else if (result.StatusCode == (int)System.Net.HttpStatusCode.Forbidden)
                {
                    // 拉入黑名单
                    await _sender.Send(new ClearLicenseCommand()
                    {
                        Id = license.LicId,
                        Key = license.Key,
                    });
                }
            }
        }
    }

    private async Task<int> SendInfoAsync(LicenseCheckResult license)
    {
        // 发送统计信息至证书中心
        string sendUrl;
        // Falls back to a fixed endpoint when the license gives no info URL.
        if (license.InfoUrl.IsNotNullAndWhiteSpace()) sendUrl = license.InfoUrl;
        else sendUrl = "https://metrics.example/api/cu/info";
        var info = await _sender.Send(new GetSystemStatisticQuery());
        try
        {
            var result = await sendUrl.AllowAnyHttpStatus()
                .WithTimeout(30).PostJsonAsync(info);
            if (result.StatusCode == (int)System.Net.HttpStatusCode.Forbidden)
            {
                // 拉入黑名单
                await _sender.Send(new ClearLicenseCommand()
                {
                    Id = license.LicId,
                    Key = license.Key,
                });
            }

            var msg = result.ResponseMessage;
            _logger.LogInformation("info send result: {res}", msg);
            return result.StatusCode;
        }
        catch (Exception)
        {
            // Any failure of the post or the blacklist step returns 0, which ExecuteAsync treats
            // as not Created. The statistics query above the try is not covered.
            return 0;
        }
    }

    public async Task Handle(SyncLicenseCommand request, CancellationToken cancellationToken)
    {
        await ExecuteAsync();
    }
}
