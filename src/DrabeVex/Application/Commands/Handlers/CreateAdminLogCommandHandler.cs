/*
 * Writes one operation log entry for a user. The user is looked up through the identity service,
 * and a UserLog stamped with the current time is built from the request. It is inserted inside a
 * transaction on a newly opened connection. An unknown user gets a warning and no row. An
 * exception inside the try is rolled back and logged instead of rethrown, so a failed log write
 * does not fail the calling request.
 */
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// 记录操作日志
/// </summary>
public class CreateAdminLogCommandHandler : IRequestHandler<CreateUserLogCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly ILogger<CreateAdminLogCommandHandler> _logger;
    private readonly IIdentityService  _identityService;

    public CreateAdminLogCommandHandler(IDbContext db,
        IDateTime time,
        IIdentityService identityService,
        ILogger<CreateAdminLogCommandHandler> logger)
    {
        _db = db;
        _time = time;
        _identityService = identityService;
        _logger = logger;
    }

    public async Task Handle(CreateUserLogCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // Opened explicitly because BeginTransaction needs an open connection.
        conn.Open();

        using var tran = conn.BeginTransaction();
        try
        {
            var user = await _identityService.GetUserAsync(request.UserId);
            if (user == null)
            {
                _logger.LogWarning("用户日志记录异常: {@request}", request);
                return;
            }

            // Desc falls back to Type.GetDescription() when the request gives no Desc.
            var log = new UserLog
            {
                CreatedBy = user.UserId,
                CreatedByName = user.Name,
                CreatedOn = _time.Now,
                DataKey = request.DataKey,
                Desc = request.Desc ?? request.Type.GetDescription(),
                Type = request.Type,
                Remark = request.Remark
            };

            await conn.InsertAsync(log, tran);
            tran.Commit();
        }
        catch (Exception e)
        {
            tran.Rollback();
            _logger.LogError(e, "日志插入异常");
        }
    }
}
