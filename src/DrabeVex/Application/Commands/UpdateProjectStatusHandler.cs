/*
 * Sets a project's status, modifier and modification time by puid. When a transfer user is given,
 * it also records the turn-to-do person, flag and time. It then reads the project id back by the
 * same puid and publishes a refresh-index event for the first match. A blank puid skips all of
 * this, and the handler returns success in every case.
 */
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Data;

namespace DrabeVex.Application.Commands;

public class UpdateProjectStatusHandler : IRequestHandler<UpdateProjectStatusCommand, CommandResult>
{
    readonly IDbContext _db;
    readonly ILogger<UpdateProjectStatusHandler> _logger;
    readonly IDateTime _time;
    readonly IEventBus _bus;

    public UpdateProjectStatusHandler(IDbContext db, IDateTime time, IEventBus bus, ILogger<UpdateProjectStatusHandler> logger)
    {
        _db = db;
        _time = time;
        _bus = bus;
        _logger = logger;
    }

    public async Task<CommandResult> Handle(UpdateProjectStatusCommand request, CancellationToken cancellationToken)
    {
        _logger.LogInformation("开始更新项目状态: {@message}", request);

        if (request.Puid.IsNotNullAndWhiteSpace())
        {
            using var conn = _db.GetConnection();
            // The puid filter binds @Puid from the request object's Puid property.
            var q = conn.Where<Project>("puid=@Puid", request).Set(p => p.Status, request.Status).Set(p => p.ModifiedBy, request.CurrentUserId).Set(p => p.ModifiedOn, _time.Now);
            if (request.TransferToUserId.IsNotNullAndWhiteSpace())
            {
                q = q.Set(p => p.TurnToDoPersonLiableId, request.TransferToUserId).Set(p => p.IsTurnToDo, true).Set(p => p.TurnToDoOn, _time.Now);
            }
            await q.UpdateAsync();
            // 刷新索引
            var ids = await conn.Where<Project>("puid=@Puid", request).QueryAsync(p => p.Id);
            // No matching row means nothing was updated, so no event is published.
            if (ids.Any())
            {
                await _bus.PublishAsync(new RefreshProjectIndexEvent() { ProjectId = ids.First()}, cancellationToken);
            }            
        }

        return CommandResult.SuccessResult;
    }
}
