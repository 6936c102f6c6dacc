using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers
{
    public class ReplyChatCommandHandler : IRequestHandler<ReplyChatCommand>
    {
        private readonly IDbContext _db;
        private readonly IMediator _mediator;
        private readonly IIdentityService _identityService;
        private readonly IDateTime _time;
        private readonly IActorService _actor;

        public ReplyChatCommandHandler(IDbContext db, IDateTime time, IMediator mediator, IIdentityService identityService, IActorService actor)
        {
            _db = db;
            _time = time;
            _identityService = identityService;
            _mediator = mediator;
            _actor = actor;
        }


        public async Task Handle(ReplyChatCommand request, CancellationToken cancellationToken)
        {
            var chat = await _db.GetConnection(Databases.Default).GetAsync<ChatInfo>(request.ChatId);
            if (chat == null)
            {
                throw new PreconditionException(request.ChatId + " 的沟通记录不存在");
            }

            if (chat.Status == ChatStatus.Done)
            {
                throw new PreconditionException(chat.Title + " 的沟通已完成");
            }

            if (chat.Status == ChatStatus.Cancelled)
            {
                throw new PreconditionException(chat.Title + " 的沟通已取消");
            }

            await AddNewMessage(request, chat);
        }

        private async Task AddNewMessage(ReplyChatCommand request, ChatInfo chat)
        {
            // AtPersons is filled with the chat creator's user info, not with the ids in
            // request.AtUserIds.
            var users = (await this._mediator.Send(new GetUserInfosQuery() { UserIds = new List<string>() { chat.CreatedBy }.ToArray() })).ToList();

            string userId = request.UserId;
            var name = await this._identityService.GetUserNameAsync(userId);
            // Only the chat creator may name recipients; another user sending a non-empty
            // AtUserIds list is rejected, and a null list counts as empty.
            if (userId != chat.CreatedBy && (request.AtUserIds?.Any() ?? false))
            {
                throw new PreconditionException("非沟通发起人不能选人");
            }

            var message = new ChatMessage
            {
                SenderId = userId,
                SenderName = name,
                Message = request.Message,
                AtPersons = users,
                CreatedOn = this._time.Now,
                ChatType = ChatType.Reply
            };

            // The message is added in memory only; nothing is saved until the Remark checks below
            // pass, so any rejection leaves the stored chat unchanged.
            chat.Data.Messages.Add(message);

            // IsDone is evaluated after the new message is added, so this reply counts toward
            // completion.
            var done = chat.IsDone();
            if (done)
            {
                chat.Status = ChatStatus.Done;
            }

            WorkflowLog log = await _db.GetConnection(Databases.Default).GetAsync<WorkflowLog>(request.WorkflowLogId);
            if (log == null || log.Remark.IsNullOrWhiteSpace())
            {
                throw new PreconditionException("不能回复");
            }

            var logRemark = log.Remark;
            // The Remark is expected as a prefix, one space, then comma-separated user ids; a
            // Remark with no space fails here with the already-replied error.
            var split = logRemark.Split(" ");
            if (split.Length < 2)
            {
                throw new PreconditionException("您已回复，请不要重复回复");
            }
            // Example: Remark "P u1,u2" with user u1 leaves u2 pending; a user absent from the
            // list is treated as having replied already.
            var atPersonInfos = split[1].Split(",").ToList();
            var atPersonInfo = atPersonInfos.Where(c => c.Equals(request.UserId));
            if (!atPersonInfo.Any())
            {
                throw new PreconditionException("您已回复，请不要重复回复");
            }

            // The chat and the log are saved by separate updates, chat first.
            await this._db.GetConnection(Databases.Default).UpdateAsync(chat);

            IEnumerable<string> replyPersons = atPersonInfos.Where(c => !c.Equals(request.UserId));

            string strPerson = string.Join(",", replyPersons);

            // Only the first two space-separated parts are rebuilt. When the last pending user
            // replies, the Remark becomes "P " with a trailing space, so later attempts pass the
            // length check but fail the membership check.
            logRemark = split[0] + " " + strPerson;
            log.Remark = logRemark;

            await this._db.GetConnection(Databases.Default).UpdateAsync(log);

            //删除当前用户沟通的待办
            await ClearReplayUserTodoAsync(userId, chat.Id);

            ChatRepliedEvent evt = new ChatRepliedEvent(userId, chat, this._time.Now, request.WorkflowLogId, request.IsFromMobile);

            // The same event goes both to the actor, not awaited, and to mediator notification
            // handlers, which are awaited.
            this._actor.Send<WorkflowLogActor>(evt);

            await this._mediator.Publish(evt);
            // The status-change event is published only when this reply moved the chat to Done.
            if (done)
            {
                await this._mediator.Publish(new ChatStatusChangedEvent(userId, chat, this._time.Now, request.IsFromMobile));
            }
        }

        private async Task ClearReplayUserTodoAsync(string userId, string chatId)
        {
            //删除当前用户沟通的待办
            var todo = await this._db.GetConnection(Databases.Default).Where<TodoInfo>(todo => todo.DataKey == chatId)
                .And(todo => todo.UserId == userId)
                .And(todo => todo.Type == AuditType.FlowChat)
                .And(todo => todo.Status == TodoStatus.ToDo)
                .And(todo => todo.IsDeleted == false)
                .OrderByDescing(w => w.Id)
                .Limit(1)
                .FirstOrDefaultAsync();

            if (todo != null)
            {
                await this._mediator.Send(new UpdateTaskInfoCommand()
                {
                    TodoId = todo.Id,
                    UserId = userId,
                    AuditId = todo.AuditId,
                    ShouldEliminateTodo = true,
                    Status = TaskInfoStatus.Processed
                });
            }
        }
    }
}
