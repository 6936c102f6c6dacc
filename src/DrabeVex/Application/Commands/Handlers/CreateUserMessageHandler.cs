/*
 * Stores and changes in-app messages. A MessageInfo row holds the content, and one UserMessage row
 * per recipient tracks that user's status. Creating a user message inserts the MessageInfo, then
 * the recipient rows, then publishes a SendUserMessageEvent for each recipient. Marking messages
 * read publishes ReadUserMessageEvent. The system-message handlers edit MessageInfo rows only and
 * publish nothing. Each handler opens its own connection from IDbContext and disposes it on
 * return.
 */
using System.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class CreateUserMessageHandler :
    IRequestHandler<CreateUserMessageCommand>,
    IRequestHandler<ChangeUserMessageStatusCommand>,
    IRequestHandler<UpsertSystemMessageCommand>,
    IRequestHandler<ChangeSystemMessageStatusCommand>,
    IRequestHandler<BatchChangeUserMessageStatusCommand>,
    IRequestHandler<BatchRemoveUserMessageStatusCommand>,
    IRequestHandler<BatchReadAllUserMessageStatusCommand>
{
    private readonly IDbContext _db;
    private readonly IEventBus _bus;
    private readonly IIdentityService _identityService;
    private readonly Interfaces.IDateTime _time;
    private readonly ILogger<CreateUserMessageHandler> _logger;

    public CreateUserMessageHandler(IDbContext db, IEventBus bus, IIdentityService identityService, Interfaces.IDateTime time,
        ILogger<CreateUserMessageHandler> logger)
    {
        _db = db;
        _bus = bus;
        _identityService = identityService;
        _time = time;
        _logger = logger;
    }

    public async Task Handle(CreateUserMessageCommand request, CancellationToken cancellationToken)
    {
        // The sender's display name is copied onto the message as CreatedByName, so it is looked
        // up before the row is built.
        string currentUserName = await _identityService.GetUserNameAsync(request.CurrentUserId);

        var message = new MessageInfo()
        {
            Id = ObjectId.NewId().ToString(),
            Title = request.Title,
            Content = request.Content,
            ContentType = request.ContentType,
            CreatedOn = _time.Now,
            CreatedBy = request.CurrentUserId,
            CreatedByName = currentUserName,
            Type = request.Type,
            Remark = request.Remark,
            Url = request.Url,
            IsPublished = true,
            Data = request.Data
        };

        using (var conn = _db.GetConnection())
        {
            await conn.InsertAsync(message);
            
            _logger.LogInformation("新增消息: {@message}", message);

            // A null or empty UserIds still leaves the MessageInfo saved; only the per-recipient
            // rows and events are skipped.
            if (request.UserIds is not { Length: > 0 })
                return;

            // Each recipient row gets its own new id, status 0 and the message's CreatedOn, so all
            // rows from one send share a timestamp.
            var userMessages = request.UserIds.Select(userId => new UserMessage()
            {
                Id = ObjectId.NewId().ToString(),
                UserId = userId,
                MessageId = message.Id,
                CreatedOn = message.CreatedOn,
                Status = 0
            }).ToList();

            await conn.InsertAsync(userMessages);

            foreach (var userMessage in userMessages)
            {
                // MessageId in the event carries the UserMessage row id, not the MessageInfo id,
                // so consumers address that recipient's copy.
                var evt = new SendUserMessageEvent()
                {
                    UserId = userMessage.UserId,
                    Title = message.Title,
                    Type = message.Type,
                    MessageId = userMessage.Id
                };

                // Events go out one at a time, and only after all recipient rows have been
                // inserted.
                await _bus.PublishAsync(evt, cancellationToken);
                
                _logger.LogInformation("创建用户消息: {@msg}", evt);
            }
        }
    }

    public async Task Handle(ChangeUserMessageStatusCommand request, CancellationToken cancellationToken)
    {
        using (var conn = _db.GetConnection())
        {
            var message = await conn.GetAsync<UserMessage>(request.Id);
            // The property pattern also rejects a null lookup. A row that is missing, is not at
            // status 0, or belongs to another user is left alone, and no event is published.
            if (message is { Status: 0 } && message.UserId == request.CurrentUserId)
            {
                message.Status = 1;
                message.ModifiedOn = _time.Now;
                
                await conn.UpdateAsync(message);
                await _bus.PublishAsync(new ReadUserMessageEvent { UserId = message.UserId, MessageId = message.Id }, cancellationToken);
                
                _logger.LogInformation("更新用户消息为已读: {@msg}", message);
            }
        }
    }

    /// <summary>
    /// A non-blank Id updates an existing notification, and anything else inserts a new one. Type
    /// is always SystemMessage on insert.
    /// </summary>
    public async Task Handle(UpsertSystemMessageCommand request, CancellationToken cancellationToken)
    {
        var user = await _identityService.GetUserAsync(request.CurrentUserId);

        using (var conn = _db.GetConnection())
        {
            if (request.Id.IsNotNullAndWhiteSpace())
            {
                var message = await conn.GetAsync<MessageInfo>(request.Id);
                if (message == null)
                    throw new Exceptions.PreconditionException("待更新的通知不存在");

                // The update branch rewrites content, remark, data, URL and the publish flag;
                // Title, Type and the creation fields keep their stored values.
                message.ModifiedOn = _time.Now;
                message.ModifiedBy = user.UserId;
                message.Content = request.Content;
                message.ContentType = request.ContentType;
                message.Remark = request.Remark;
                message.Data = request.Data;
                message.Url = request.Url;
                message.IsPublished = request.IsPublished;
                
                await conn.UpdateAsync(message);
            }
            else
            {
                var message = new MessageInfo()
                {
                    Id = ObjectId.NewId().ToString(),
                    Title = request.Title,
                    Content = request.Content,
                    ContentType = request.ContentType,
                    CreatedOn = _time.Now,
                    CreatedBy = request.CurrentUserId,
                    CreatedByName = user.Name,
                    Type = MessageType.SystemMessage,
                    Remark = request.Remark,
                    Url = request.Url,
                    IsPublished = request.IsPublished,
                    Data = request.Data
                };

                await conn.InsertAsync(message);
            }     
        }
    }

    public async Task Handle(ChangeSystemMessageStatusCommand request, CancellationToken cancellationToken)
    {
        using (var conn = _db.GetConnection())
        {
            // A blank Id returns without doing anything, while a non-blank Id that matches no row
            // throws.
            if (request.Id.IsNotNullAndWhiteSpace())
            {
                var message = await conn.GetAsync<MessageInfo>(request.Id);
                if (message == null)
                    throw new Exceptions.PreconditionException("待更新的通知不存在");

                // A null flag leaves its field unchanged, but ModifiedOn and ModifiedBy are set
                // whenever the row exists. For example, IsPublished false with IsDeleted null only
                // unpublishes the message.
                if (request.IsPublished.HasValue)
                    message.IsPublished = request.IsPublished.Value;

                if (request.IsDeleted.HasValue)
                    message.IsDeleted = request.IsDeleted.Value;

                message.ModifiedOn = _time.Now;
                message.ModifiedBy = request.CurrentUserId;
                
                await conn.UpdateAsync(message);
            }
        }
    }

    public async Task Handle(BatchChangeUserMessageStatusCommand request, CancellationToken cancellationToken)
    {
        if (request.Ids is not { Length: > 0 })
            return;

        using (var conn = _db.GetConnection())
        {
            // The filter limits the update to the caller's own rows at status 0 whose id is in
            // Ids, using PostgreSQL ANY over an array parameter. With Ids [a, b], where b is
            // already read or belongs to another user, only a changes.
            await conn.Where<UserMessage>(x => x.UserId == request.CurrentUserId && x.Status == 0)
                .And("id = ANY(@Ids)", new {Ids = request.Ids})
                .Set(x => x.Status, 1)
                .Set(x => x.ModifiedOn, _time.Now)
                .UpdateAsync();  
            // Unlike the single-message handler, this event carries no MessageId and is published
            // even when the update matched no rows.
            await _bus.PublishAsync(new ReadUserMessageEvent { UserId = request.CurrentUserId }, cancellationToken);
        }
    }

    public async Task Handle(BatchReadAllUserMessageStatusCommand request, CancellationToken cancellationToken)
    {
        using (var conn = _db.GetConnection())
        {
            // There is no Ids guard here: every status 0 row of the caller moves to 1 in one
            // statement, and an empty set still publishes the event.
            await conn.Where<UserMessage>(x => x.UserId == request.CurrentUserId && x.Status == 0)
                .Set(x => x.Status, 1)
                .Set(x => x.ModifiedOn, _time.Now)
                .UpdateAsync();  
            await _bus.PublishAsync(new ReadUserMessageEvent { UserId = request.CurrentUserId }, cancellationToken);
        }
    }

    public async Task Handle(BatchRemoveUserMessageStatusCommand request, CancellationToken cancellationToken)
    {
        if (request.Ids is not { Length: > 0 })
            return;

        using (var conn = _db.GetConnection())
        {
            // Rows already at -1 are excluded so their ModifiedOn is not rewritten; rows at 0 or 1
            // both become -1. No event is published for removal.
            await conn.Where<UserMessage>(x => x.UserId == request.CurrentUserId && x.Status != -1)
                .And("id = ANY(@Ids)", new {Ids = request.Ids})
                .Set(x => x.Status, -1)
                .Set(x => x.ModifiedOn, _time.Now)
                .UpdateAsync();  
        }
    }
}
