/*
 * Rebuilds the query index for every non-deleted project, but only after the user name dictionary
 * has been refreshed through MediatR. Project ids are read newest first with Dapper. Each id is
 * then sent as a WriteProjectIndexCommand in parallel, and a failure on one id is logged without
 * stopping the others. If the dictionary refresh fails, no index is written and the first error
 * message is logged.
 */
using Dapper;
using DrabeVex;
using DrabeVex.Application.Commands;
using DrabeVex.Database;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

public class RefreshAllProjectIndexHandler:IEventConsumer<RefreshAllProjectIndexEvent>
{
    private readonly ISender _sender;
    private readonly IDbContext _db;
    private readonly ILogger<RefreshAllProjectIndexHandler> _logger;
    public RefreshAllProjectIndexHandler(ISender sender,IDbContext db,
        ILogger<RefreshAllProjectIndexHandler> logger)
    {
        _sender = sender;
        _db=db;
        _logger=logger;
    }   

    public async Task ConsumeAsync(RefreshAllProjectIndexEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("刷新用户名字典 ...");
        var result = await _sender.Send(new RefreshUsersDictCommand(), cancellationToken);
        if (result.Success)
        {
            _logger.LogInformation("query id list ...");
            IEnumerable<long> ids;
            // The using block disposes the connection once the id list is read, before the
            // parallel writes start.
            using (var conn = _db.GetConnection("Default"))
            {
                ids = await conn.QueryAsync<long>("SELECT id FROM project WHERE is_deleted=false ORDER BY id DESC");
            }

            await Parallel.ForEachAsync(ids, async (id, cancel) =>
            {
                try
                {
                    await _sender.Send(new WriteProjectIndexCommand() { Id = id }, cancel);
                }
                catch (Exception ex)
                {
                    _logger.LogError("refresh project {id} error: {@ex}", id, ex);
                }
            });
        }
        else
        {
            _logger.LogError("刷新用户名字典,失败,原因: {reason}", result.Errors[0].Message);
        }
    }
}
