/*
 * Handles a project removal that arrives either as a RemoveProjectCommand through MediatR or as a
 * ProjectRemovedEvent through EasyNetQ. Both paths pass the puid and the operator id to one shared
 * routine. That routine requires an operator and looks up the operator's name. It then finds the
 * newest audit whose data lists the puid and takes that project's model from it. Finally it sends
 * a CancelProjectCommand with IsDeleted set through the actor service.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using EasyNetQ.AutoSubscribe;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Handlers
{
    public class ProjectDeletedHandler : IRequestHandler<RemoveProjectCommand>,
        IEventConsumer<ProjectRemovedEvent>,
        IConsumeAsync<ProjectRemovedEvent>
    {
        private readonly ILogger<ProjectDeletedHandler> _logger;
        private readonly IDbContext _db;
        private readonly IActorService _actor;

        public ProjectDeletedHandler(ILogger<ProjectDeletedHandler> logger, IActorService actor, IDbContext db)
        {
            _logger = logger;
            _actor = actor;
            _db = db;
        }

        private async Task ProcessProjectRemoveTaskAsync(string puid, string userId)
        {
            // Without an operator the removal is only logged as a warning and nothing is
            // cancelled.
            if (userId.IsNullOrEmpty())
            {
                _logger.LogWarning("删除项目 {puid} 操作人 {userId} 不能为空", puid, userId);
                return;
            }

            using var conn = _db.GetConnection();
            var user = await conn.QueryFirstOrDefaultAsync<PersonItem>(
                "select user_id, name from user_info where user_id = @UserId",
                new { UserId = userId });

            _logger.LogInformation("开始处理项目 {puid} 删除流程", puid);

            // The PostgreSQL jsonb ? operator matches audits whose project_puids contains the
            // puid. Sorting by CreatedOn descending with limit 1 keeps only the newest match.
            var audits = await conn.Where<AuditInfo>("data->'project_puids' ? @Puid", new { Puid = puid })
                .OrderByDescing(ai => ai.CreatedOn)
                .Limit(1)
                .FirstOrDefaultAsync();
            // Stays null when no audit matches or the audit has no project with this puid, and is
            // passed on as null.
            var project = audits?.Data.Projects?.FirstOrDefault(p => p.Puid == puid);
            // IsDeleted marks this as a deletion rather than an ordinary withdrawal. The remark
            // combines the operator's name with the text for "deleted project".
            _actor.Send(new CancelProjectCommand
            {
                UserId = user.UserId,
                Puid = puid,
                Project = project,
                Remark = $"{user.Name}删除项目",
                IsDeleted = true
            });
        }

        public async Task ConsumeAsync(ProjectRemovedEvent message, CancellationToken cancellationToken = default)
        {
            _logger.LogInformation("收到项目删除事件: {@message}", message);
            await ProcessProjectRemoveTaskAsync(message.Puid, message.UserId);
        }

        public async Task Handle(RemoveProjectCommand request, CancellationToken cancellationToken)
        {
            _logger.LogInformation("开始处理项目删除事件: {@message}", request);
            await ProcessProjectRemoveTaskAsync(request.Puid, request.CurrentUserId);
        }
    }
}
