/*
 * Stores and clears licenses as config rows. Saving a license replaces the single SystemLicense
 * row and writes its key into the content of every SystemId row. It also makes the key the
 * process-wide LeanApp.LicenseKey, which CheckLicenseHandler uses as its cache key. Clearing
 * records the license as the LicenseBlackList row.
 */
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using NorvoRix.Cache;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class UpsertLicenseHandler : IRequestHandler<UpsertLicenseCommand>, IRequestHandler<ClearLicenseCommand>
{
    private readonly ISender _sender;
    private readonly INorvoRixCache<LicenseCheckResult> _cache;
    private readonly IDbContext _db;

    public UpsertLicenseHandler(ISender sender, INorvoRixCache<LicenseCheckResult> cache, IDbContext db)
    {
        _sender = sender;
        _cache = cache;
        _db = db;
    }

    public async Task Handle(UpsertLicenseCommand request, CancellationToken cancellationToken)
    {
        var keyName = request.Key;
        // 保存许可证书信息
        var lic = request.Content;
        // Drops any cached check result under the new key before saving, so the next check queries
        // again.
        _cache.Remove(keyName);
        await _sender.Send(new UpsertConfigInfoCommand
        {
            IgnoreKey = true,
            Key = request.Key, Content = lic,
            CurrentUserId = request.CurrentUserId,
            Type = ConfigType.SystemLicense
        }, cancellationToken);
        using var conn = _db.GetConnection();
        await conn.ExecuteAsync("update config_info set content = @Key where type=@Type", new { Key = request.Key, Type = ConfigType.SystemId });
        LeanApp.LicenseKey = request.Key;
    }

    public async Task Handle(ClearLicenseCommand request, CancellationToken cancellationToken)
    {
        _cache.Remove(request.Key);
        // With IgnoreKey the type keeps a single row, so a later blacklist entry overwrites this
        // license id and key.
        await _sender.Send(new UpsertConfigInfoCommand
        {
            IgnoreKey = true,
            Key = request.Id,
            Content = request.Key,
            CurrentUserId = request.CurrentUserId,
            Type = ConfigType.LicenseBlackList,
        }, cancellationToken);
    }
}
