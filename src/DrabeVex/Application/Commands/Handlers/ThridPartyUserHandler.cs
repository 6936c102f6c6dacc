/*
 * Turns third-party users and orgs into local records. NewUserIdCommandHandler chooses an account
 * id: it reuses the one already bound to the third-party record, or else derives a base id from
 * the email or the pinyin of the name and makes it unique with a numeric suffix.
 * SyncThridPartyOrgHandler upserts an org by Id into the WeWork database or the main one.
 * SyncThridPartyUserHandler either forwards a user to the WeWork database or creates or refreshes
 * its UserInfo account and then its ThridPartyUser binding; it also removes bindings.
 */
using Dapper;
using Dapper.Smoothie;
using Mapster;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using TinyPinyin;
using System.Linq;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// 生成三方用户Id
/// </summary>
public class NewUserIdCommandHandler : IRequestHandler<NewUserIdCommand, string>
{
    private readonly IDbContext  _db;

    public NewUserIdCommandHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<string> Handle(NewUserIdCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        if (request.Id.IsNotNullAndWhiteSpace())
        {
            // An existing binding with a non-blank UserId wins, so the same third-party user keeps
            // its account id across calls.
            var thridUser = await conn.GetAsync<ThridPartyUser>(request.Id);
            if (thridUser != null && thridUser.UserId.IsNotNullAndWhiteSpace())
                return thridUser.UserId;
        }

        if (request.Email.IsNotNullAndWhiteSpace())
        {
            // Otherwise a non-blank email takes precedence over the name, and the text before its
            // first '@' becomes the base id.
            var userId = request.Email.Split('@').FirstOrDefault() ?? request.Email;
            return await SyncIdInfoAsync(userId);
        }

        // Last resort: the user name's pinyin, syllables joined by spaces, lowercased and passed
        // through FilterTrim.
        var id = PinyinHelper.GetPinyin(request.UserName, " ").ToLower()
            .FilterTrim();

        return await SyncIdInfoAsync(id);
    }

    /// <summary>
    /// Makes a base id unique against UserInfo.UserId, using a counter row in ThridPartyIdInfo with
    /// Type "user_id" and Value equal to the base id. With a row, the counter is advanced before
    /// the first try, so the bare base id is never returned: Seq 2 for "li" tries "li3", then "li4"
    /// if that is taken. Without a row, the bare id is used when free, else "li1", "li2" and so on,
    /// and a row is stored with the last seq used (0 when the bare id was free).
    /// </summary>
    private async Task<string> SyncIdInfoAsync(string userId)
    {
        using var conn = _db.GetConnection();
        var idInfo = await conn.DbSet<ThridPartyIdInfo>()
            .Where(c => c.Value == userId && c.Type == "user_id")
            .OrderByDescing(w => w.Value)
            .Limit(1)
            .FirstOrDefaultAsync();

        var result = userId;
        var seq = 0;
        if (idInfo != null)
        {
            do
            {
                idInfo.Seq += 1;
                result = $"{userId}{idInfo.Seq}";
            } while (await conn.Where<UserInfo>(u => u.UserId == result).ExistsAsync());

            // Saves the advanced Seq so the next caller starts after the id just handed out.
            await conn.UpdateAsync(idInfo);
        }
        else
        {
            while (await conn.Where<UserInfo>(u => u.UserId == result).ExistsAsync())
            {
                seq += 1;
                result = $"{userId}{seq}";
            }
            await conn.InsertAsync(new ThridPartyIdInfo
            {
                Type = "user_id",
                Seq = seq,
                Value = userId,
                Remark = "用户账号",
            });
        }

        return result;
    }
}

/// <summary>
/// 同步三方组织信息
/// </summary>
public class SyncThridPartyOrgHandler : IRequestHandler<SyncThridPartyOrgCommand>
{
    private readonly IDbContext _db;
    private readonly ILogger<SyncThridPartyOrgHandler> _logger;
    private readonly IDateTime _time;
    private readonly IMediator _notification;

    public SyncThridPartyOrgHandler(
        ILogger<SyncThridPartyOrgHandler> logger, 
        IDateTime time,
        IMediator notification,
        IDbContext db)
    {
        _db = db;
        _logger = logger;
        _time = time;
        _notification = notification;
    }

    /// <summary>
    /// With ToSource WeWork the org is upserted by Id into the separate "WeWork" database, which
    /// must have a connection string or NotSupportedException is thrown; the main database is not
    /// touched.
    /// </summary>
    public async Task Handle(SyncThridPartyOrgCommand request, CancellationToken cancellationToken)
    {
        var remote = request.Org;
        if (request.ToSource == ThridPartySource.WeWork)
        {
            if (!_db.TryGetConnection("WeWork", out var weworkConn))
                throw new NotSupportedException("连接串未配置: ConnectionStrings:WeWork");

            var target = await weworkConn.DbSet<ThridPartyOrg>()
                .Where(o => o.Id == remote.Id).FirstOrDefaultAsync();
            
            if (target == null)
            {
                await weworkConn.InsertAsync(remote);
            }
            else
            {
                await  weworkConn.UpdateAsync(remote);
            }
            return;
        }

        // Any other target gets the same insert-or-update by Id against the main database.
        using var conn = _db.GetConnection();
        var rootOrg = await conn.DbSet<ThridPartyOrg>()
            .Where(o => o.Id == remote.Id).FirstOrDefaultAsync();

        if (rootOrg == null)
        {
            await conn.InsertAsync(remote, true);
        }
        else
        {
            
            await conn.UpdateAsync(remote, true);
        }
    }
}

/// <summary>
/// 同步第三方用户信息
/// </summary>
public partial class SyncThridPartyUserHandler : IRequestHandler<SyncThridPartyUserCommand, ThridPartyUser>,
    IRequestHandler<RemoveThridPartyUserCommand>
{
    private readonly IDbContext _db;
    private readonly ILogger<SyncThridPartyUserHandler> _logger;
    private readonly IDateTime _time;
    private readonly IMediator _mediator;

    public SyncThridPartyUserHandler(
        ILogger<SyncThridPartyUserHandler> logger,
        IDateTime time,
        IMediator notification,
        IDbContext db)
    {
        _db = db;
        _logger = logger;
        _time = time;
        _mediator = notification;
    }

    /// <summary>
    /// The WeWork target writes remote as received, matched by UserId with FromSource WeWork, and
    /// returns it unchanged; no UserInfo account is touched.
    /// </summary>
    public async Task<ThridPartyUser> Handle(SyncThridPartyUserCommand request, CancellationToken cancellationToken)
    {
        var remote = request.User;
        // 转发到企业微信库
        if (request.ToSource == ThridPartySource.WeWork)
        {
            if (!_db.TryGetConnection("WeWork", out var weworkConn))
                throw new NotSupportedException($"连接串未配置:ConnectionStrings:{nameof(ThridPartySource.WeWork)}");

            var target = await weworkConn.Where<ThridPartyUser>(u => u.UserId == remote.UserId)
                .And(u => u.FromSource == ThridPartySource.WeWork)
                .FirstOrDefaultAsync();

            if (target != null)
            {
                await weworkConn.UpdateAsync(remote);
            }
            else
            {
                await weworkConn.InsertAsync(remote);
            }

            return  remote;
        }

        // A user sent without an account id (the WeWork and FeiShu syncs) gets its account first:
        // the one it is bound to or matches, else a new one as far as the licence allows; with
        // none, nothing is written and null comes back.
        if (!await AssignUserIdAsync(remote, request.Mobile)) return null;

        using var conn = _db.GetConnection();
        // request.User is remote, so this looks up the account id just assigned.
        var user = await conn.Where<UserInfo>(u => u.UserId == request.User.UserId)
            .FirstOrDefaultAsync();

        var today = _time.Now.Date;
        if (user == null)
        {
            // A new account starts as Normal, joins today at midnight and has never logged in;
            // its department (OrgName) falls back to an empty string when MainDepart is null.
            user = new UserInfo
            {
                UserId = remote.UserId,
                Name = remote.Name,
                Gender = remote.Gender,
                OrgName = remote.MainDepart ?? string.Empty,
                UserStatus = UserStatus.Normal,
                JoinedOn = today,
                LastLoginOn = null,
                Avatar = remote.AvatarUrl,
                IdNumber = remote.IdNo,
                Title = remote.Title,
                AltName = null,
                ThridPartyId = remote.Id,
                ThirdPartySource = request.FromSource,
            };

             await conn.InsertAsync(user, true);
        }
        else
        {
            // OrgName, UserStatus and the third-party binding of an existing account are left as
            // they are; only the profile fields are refreshed, those the remote user brings (the
            // plug-ins' bindings bring none of them, and must not blank the account's).
            user.Name = remote.Name;
            user.Avatar = remote.AvatarUrl ?? user.Avatar;
            user.Title = remote.Title ?? user.Title;
            user.Gender = remote.Gender ?? user.Gender;
            user.IdNumber = remote.IdNo ?? user.IdNumber;
            await conn.UpdateAsync(user);
        }

        // Bindings are looked up per account id and source, so the same account can be bound from
        // several sources.
        var third = await  conn.Where<ThridPartyUser>(u => u.UserId == remote.UserId)
            .And(u => u.FromSource == request.FromSource)
            .FirstOrDefaultAsync();

        ThridPartyUser data;
        if (third != null)
        {
            // The existing row's Id is copied first so the update targets that row; Adapt then
            // copies remote's fields onto the loaded binding, and FromSource is set back from the
            // stored row.
            remote.Id = third.Id;
            data = remote.Adapt(third);
            data.FromSource = third.FromSource;
            await conn.UpdateAsync(data);
            return data;
        }

        // With no binding yet, users from System or Mercury are inserted into the WeWork database
        // only. Users from other sources bound for System go through InsertThirdPartyUserAsync on
        // the main connection. In any other case nothing is written and remote is returned as is.
        data = remote;
        // 不是同步过来的默认同步至企业微信
        if (request.FromSource == ThridPartySource.System || request.FromSource == ThridPartySource.Mercury)
        {
            using var weworkConn = _db.GetConnection("WeWork");
            await weworkConn.InsertAsync(data);
        }
        else if (request.ToSource == ThridPartySource.System && request.FromSource != ThridPartySource.System)
        {
            data = await InsertThirdPartyUserAsync(conn, remote);
        }
        
        return  data;
    }

    /// <summary>
    /// Deletes the first binding found for the user and source; with none it does nothing, and the
    /// UserInfo account stays either way.
    /// </summary>
    public async Task Handle(RemoveThridPartyUserCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        var target = await conn.Where<ThridPartyUser>(u => u.UserId == request.UserId)
            .And(u => u.FromSource == request.FromSource)
            .FirstOrDefaultAsync();

        if (target != null)
        {
            _logger.LogInformation("解除第三方用户绑定: {@target}", target);
            await conn.DeleteAsync(target);
        }
    }
}
