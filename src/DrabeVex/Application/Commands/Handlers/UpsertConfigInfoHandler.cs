/*
 * Writes config_info rows: single upserts, batches of upserts, and bulk enabling or disabling.
 * Every upsert goes through UpsertConfigInfoAsync, which finds the row and inserts or updates it
 * inside one transaction. The disable path checks that a config type keeps at least one enabled
 * row before updating all the given ids in one statement.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using DrabeVex;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class UpsertConfigInfoHandler : IRequestHandler<UpsertConfigInfoCommand>,
    IRequestHandler<BatchUpsertConfigInfoCommand>,
    IRequestHandler<BatchDisableConfigInfosCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly ILogger<UpsertConfigInfoHandler> _logger;

    public UpsertConfigInfoHandler(IDbContext db, IDateTime time, ILogger<UpsertConfigInfoHandler> logger)
    {
        _db = db;
        _time = time;
        _logger = logger;
    }

    public async Task Handle(UpsertConfigInfoCommand request, CancellationToken cancellationToken)
    {
        await UpsertConfigInfoAsync(request);
    }

    private async Task UpsertConfigInfoAsync(UpsertConfigInfoCommand request)
    {
        using var conn = _db.GetConnection();
        conn.Open();
        var tran = conn.BeginTransaction();
        // With IgnoreKey the row is matched by Type alone, so that type is held as one row whose
        // Key is overwritten on update. Otherwise Key and Type must both match.
        var entity = request.IgnoreKey
            ? await conn.Where<ConfigInfo>(c => c.Type == request.Type).FirstOrDefaultAsync(tran)
            : await conn.Where<ConfigInfo>(c => c.Key == request.Key && c.Type == request.Type).FirstOrDefaultAsync(tran);
        if (entity == null)
        {
            // CreatedOn and CreatedBy are set only on insert; the update branch fills the Modified
            // fields and never changes Type.
            entity = new ConfigInfo
            {
                Key = request.Key, Content = request.Content, Remark = request.Remark, Type = request.Type,
                Rank = request.Rank,
                CreatedOn = _time.Now, CreatedBy = request.CurrentUserId, IsDisabled = request.IsDisabled
            };
            _logger.LogInformation("创建信息: {@0}", new { entity.Key, entity.Type });
            await conn.InsertAsync(entity, tran);
        }
        else
        {
            _logger.LogInformation("更新信息: {@0}", new { entity.Key, entity.Type });
            entity.Content = request.Content;
            entity.Remark = request.Remark;
            entity.ModifiedOn = _time.Now;
            entity.ModifiedBy = request.CurrentUserId;
            entity.Rank = request.Rank;
            entity.IsDisabled = request.IsDisabled;
            if (request.IgnoreKey)
            {
                entity.Key = request.Key;
            }

            await conn.UpdateAsync(entity, tran);
        }

        // Both the lookup and the write run in this transaction, and nothing is written until this
        // commit.
        tran.Commit();
    }

    public async Task Handle(BatchDisableConfigInfosCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // 更新之前先判断要小需要禁用的数据对应的类别下至少要有一个是不禁用的
        // 如果是启用的话就直接更新了
        var configs = await conn.Where<ConfigInfo>("id = ANY(@Ids)", new { Ids = request.Ids }).QueryAsync();
        // If no rows match the ids, the checks are skipped and the update below still runs.
        if (configs.Any())
        {
            var types = configs.Select(c => c.Type).Distinct().ToArray();
            // All selected rows must share one type so the keep-one-enabled rule applies to a
            // single category.
            if (types.Length != 1) throw new InvalidOperationException("不能同时更新多个不同类型的配置项");
            var type = types.First();
            if (request.IsDisabled)
            {
                // 禁用的话判断要小需要禁用的配置类别下至少有一个是不禁用的
                var allConfigs = await conn
                    .Where<ConfigInfo>("type = @Type and not (id =ANY(@Ids)) and is_disabled = false ", new { Type = type, Ids = request.Ids })
                    .QueryAsync();
                // For example, in a type with enabled ids 1, 2 and 3, disabling 1 and 2 passes
                // because 3 stays enabled, while disabling all three throws. Enabling never
                // checks.
                if (!allConfigs.Any())
                {
                    throw new InvalidOperationException(type.GetDescription() + "不能全部禁用，请至少保留一项启用");
                }
            }
        }

        await _db.GetConnection().ExecuteAsync(sql: "update config_info set is_disabled=@IsDisabled, modified_on=@Now, modified_by=@UserId where id=ANY(@Ids)",
            new { now = _time.Now, UserId =  request.CurrentUserId, Ids = request.Ids, request.IsDisabled });
    }

    public async Task Handle(BatchUpsertConfigInfoCommand request, CancellationToken cancellationToken)
    {
        // Each item maps to a single upsert carrying the batch's user and commits in its own
        // transaction, so items before a failing one stay saved. A null or empty list does
        // nothing.
        if (request.Configs == null || !request.Configs.Any()) return;
        foreach (var config in request.Configs)
        {
            var c = config.MapTo<UpsertConfigInfoCommand>();
            c.CurrentUserId = request.CurrentUserId;
            await UpsertConfigInfoAsync(c);
        }
    }
}
