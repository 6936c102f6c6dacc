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

        /// <summary>
        /// The insert runs in its own transaction and returns the generated id. On failure it rolls
        /// back, logs the serialized row, and rethrows.
        /// </summary>
        public async Task<int> Handle(CreateOALogCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();
            using var transaction = conn.BeginTransaction();
            var log = new Domain.OaLogInfo();
            log.InitFields(request.BizProject.Puid, request.Api, request.Action, request.Data);
            log.ObjectId = request.ObjectId;
            try
            {
                var id = await conn.ExecuteScalarAsync<int>(InsertSqlGenerator<Domain.OaLogInfo>.Value, log);
                transaction.Commit();
                return id;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                _logger.LogError(ex, $"创建oa日志失败：{JsonConvert.SerializeObject(log, AppJsonSerializerSettings.Default)}");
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
            await SaveOALog(request.Id, request.OaResponse, request.Result, request.IsSuccess);
        }

        /// <summary>
        /// A null isSuccess writes null to is_done. messageId is always null on this call path, so
        /// message_id is cleared on every sync.
        /// </summary>
        private async Task SaveOALog(int id, string requestData, string result, bool? isSuccess,string messageId=null)
        {
            using var conn = _db.GetConnection();

            // Data is cast to jsonb, so requestData must be valid JSON or null, or the update
            // fails.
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

        /// <summary>
        /// Writes the error row without a transaction. A failure here propagates to the caller.
        /// </summary>
        public async Task Handle(LogSystemErrorCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();

            var log = new Domain.SystemErrors()
            {
                ExceptionDetail = request.Exception?.ToString(),
                Message = ToJson(request.Message),
                StacktTrace = request.Exception?.StackTrace,
                ScenarioKey = request.Key
            };

            await conn.ExecuteAsync(InsertSqlGenerator<Domain.SystemErrors>.Value, log);
        }

        private string ToJson(object message)
        {
            // A null message is stored as an empty string, not as the JSON text "null".
            return message == null ? string.Empty : JsonConvert.SerializeObject(message, AppJsonSerializerSettings.Default);
        }

    }

}
