/*
 * Writes the OA log and system error tables through Dapper. CreateOALogCommandHandler inserts a
 * new OA log row inside a transaction and returns the value the insert statement yields.
 * SyncOALogInfoCommandHandler later overwrites that row's outcome columns by id, and
 * LogSystemErrorHandler inserts one system error row without a transaction. Data and messages are
 * stored as JSON text.
 */
using Dapper;
using DrabeVex.Application.Interfaces;
using DrabeVex.Serialization;
using MediatR;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using static Dapper.SqlMapper;

namespace DrabeVex.Application.Commands.Handlers
{
    public class CreateOALogCommandHandler : IRequestHandler<CreateOALogCommand, int>
    {
        private readonly Database.IDbContext _db;
        private readonly IDateTime _time;
        private readonly ILogger<CreateOALogCommandHandler> _logger;

        public CreateOALogCommandHandler(Database.IDbContext db, IDateTime time, ILogger<CreateOALogCommandHandler> logger)
        {
            _db = db;
            _time = time;
            _logger = logger;
        }

        public async Task<int> Handle(CreateOALogCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();
            // BeginTransaction needs an open connection, so the connection is opened by hand
            // before it.
            conn.Open();
            using var transaction = conn.BeginTransaction();
            // Data is serialized to JSON here and stays null when the request has none; CreatedOn
            // comes from the injected clock.
            var log = new Domain.OaLogInfo
            {
                Type = request.Type,
                Data = request.Data?.ToJson(),
                Desc = request.Desc,
                TodoId = request.TodoId,
                AuditId = request.AuditId,
                UserId = request.UserId,
                TargetSource = request.TargetSource,
                CreatedOn = _time.Now
            };
            try
            {
                // The insert SQL is generated from OaLogInfo, and the scalar it returns is passed
                // back as the new row's id; the commit happens only after the insert succeeds.
                var id = await conn.ExecuteScalarAsync<int>(InsertSqlGenerator<Domain.OaLogInfo>.Value, log);
                transaction.Commit();
                return id;
            }
            catch (Exception ex)
            {
                // On failure the transaction is undone and the whole log entry is written to the
                // logger as snake-case JSON. The exception is then rethrown so the caller still
                // sees it.
                transaction.Rollback();
                _logger.LogError(ex, $"创建oa日志失败：{JsonConvert.SerializeObject(log, AppJsonSerializerSettings.SnakeCase)}");
                throw;
            }
        }
    }


    public class SyncOALogInfoCommandHandler : IRequestHandler<SyncOALogInfoCommand>
    {

        private readonly Database.IDbContext _db;

        public SyncOALogInfoCommandHandler(Database.IDbContext db )
        {
            _db = db;
        }

        public async Task Handle(SyncOALogInfoCommand request, CancellationToken cancellationToken)
        {
            // Data is serialized before the update, and a null Data becomes a null column, since
            // the update overwrites every listed column.
            await SaveOALog(request.LogId, request.Data?.ToJson(), request.Result, request.IsDone, request.MessageId);
        }

        /// <summary>
        /// A null isSuccess writes null to is_done, and a null messageId clears message_id (a
        /// platform message id given here is what a later removal looks up).
        /// </summary>
        private async Task SaveOALog(int id, string requestData, string result, bool? isSuccess,string messageId=null)
        {
            using var conn = _db.GetConnection();

            // If no row has this id the update changes nothing and raises no error, because the
            // affected row count is not checked.
            await conn.ExecuteAsync("update oa_log_info set is_done=@IsDone, data=@Data::jsonb, result=@Result, message_id=@MessageId where id=@Id", new
            {
                Id = id,
                IsDone = isSuccess,
                Result = result,
                Data = requestData,
                MessageId=messageId
            });
        }
    }

    public class LogSystemErrorHandler : IRequestHandler<LogSystemErrorCommand>
    {
        private readonly Database.IDbContext _db;
        private readonly IDateTime _time;
        public LogSystemErrorHandler(Database.IDbContext db, IDateTime time)
        {
            _db = db;
            _time = time;
        }

        public async Task Handle(LogSystemErrorCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();

            var log = new Domain.SystemErrors()
            {
                Exception = request.Exception?.ToString(),
                Message = ToJson(request.Message),
                Type = request.Type,
                Key = request.Key,
                CreatedOn = _time.Now
            };

            // Exception is stored as its ToString text, which includes the stack trace, and a null
            // exception is stored as null.
            await conn.ExecuteAsync(InsertSqlGenerator<Domain.SystemErrors>.Value, log);
        }

        private string ToJson(object message)
        {
            // A null message is stored as an empty string rather than the JSON text null.
            return message == null ? string.Empty : JsonConvert.SerializeObject(message, AppJsonSerializerSettings.SnakeCase);
        }

    }

}
