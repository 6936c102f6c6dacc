/*
 * Deletes a project's search index row and every report index row whose AncestorId equals that id,
 * inside one transaction on a newly opened connection. When no index row exists for the id, the
 * transaction is rolled back and nothing is deleted. In both cases the handler returns success
 * unless a delete throws.
 */
using Dapper.Smoothie;
using DrabeVex.Data.Entities;
using DrabeVex.Database;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Data;
using System.Threading;

namespace DrabeVex.Application.Commands;

public class RemoveProjectIndexCommand : IRequest<CommandResult>
{
    public long Id { get; set; }
}

public class RemoveProjectIndexHandler : IRequestHandler<RemoveProjectIndexCommand, CommandResult>
{
    readonly ILogger<RemoveProjectIndexHandler> _logger;
    readonly IDbContext _db;

    public RemoveProjectIndexHandler(IDbContext db, ILogger<RemoveProjectIndexHandler> logger)
    {
        _db = db;
        _logger = logger;
    }

    public async Task<CommandResult> Handle(RemoveProjectIndexCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        conn.Open();
        using var tran = conn.BeginTransaction();
        {
            if (await conn.Where<ProjectSearch>(w => w.Id == request.Id).ExistsAsync(tran))
            {
                try
                {
                    // Both deletes share the transaction, so a failure in the second leaves the
                    // first uncommitted; the error is logged and rethrown to the caller.
                    await conn.Where<ProjectSearch>(w => w.Id == request.Id).DeleteAsync(tran);
                    await conn.Where<ProjectReportSearch>(w => w.AncestorId == request.Id).DeleteAsync(tran);
                    tran.Commit();
                    _logger.LogInformation("成功移除项目{ProjectId}的索引", request.Id);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "移除项目{ProjectId}的索引时发生错误", request.Id);
                    throw;
                }
            }
            else
            {
                tran.Rollback();
            }
        }
        return CommandResult.SuccessResult;
    }
}
