/*
 * Starts or continues a chat inside an audit that is under review. Handle loads the AuditInfo and
 * goes on only while its status is Reviewing. CreateChatInfo then requires the requester to be a
 * not-yet-audited person on the flow's current step and checks the recipients through
 * CheckChattingQuery. It then appends an Initiate message either to the existing chat with the
 * requested id or to a newly built one. The chat is inserted or updated, a ChatRepliedEvent goes
 * to the WorkflowLogActor, and a ChatStatusChangedEvent is published through the mediator.
 */
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Handlers;

public class CreateChatCommandHandler : IRequestHandler<CreateChatCommand>
{
    private readonly IDbContext _db;
    private readonly IMediator _mediator;
    private readonly IActorService _actor;
    private readonly IIdentityService _identityService;
    private readonly IDateTime _time;

    public CreateChatCommandHandler(IDbContext db, IDateTime time, IMediator mediator, IIdentityService identityService, IActorService actor)
    {
        _db = db;
        _time = time;
        _identityService = identityService;
        _mediator = mediator;
        _actor = actor;
    }

    public async Task Handle(CreateChatCommand request, CancellationToken cancellationToken)
    {
        var audit = await _db.GetConnection().GetAsync<AuditInfo>(request.AuditId);
        if (audit.Status is not AuditStatus.Reviewing)
        {
            throw new PreconditionException("只有流程中才能发起沟通");
        }

        await CreateChatInfo(request, audit);
    }

    private async Task CreateChatInfo(CreateChatCommand request, AuditInfo workflow)
    {
        var flow = workflow.Flow;
        var id = request.ChatId;
        // flow.Current serves as a zero-based position in Steps, and ElementAt throws if it is out
        // of range.
        var step = flow.Steps.ElementAt(flow.Current);
        var userId = request.UserId;
        var userName = await _identityService.GetUserNameAsync(userId);

        // Being listed on the step is not enough: a person who has already audited on it cannot
        // open a chat.
        if (!step.Persons.Any(p => p.UserId.Equals(userId) && !p.HasAudited()))
        {
            throw new PreconditionException("非当前节点审批人不能发起沟通");
        }

        // An empty ChatId gets a fresh ObjectId, which ends up used only when a new ChatInfo is
        // built below.
        if (request.ChatId.IsNullOrEmpty())
        {
            id = ObjectId.NewId().ToString();
        }

        // Every person on the current step is passed as a possible initiator, not just the
        // requester.
        var chatInitiators = step.Persons.Select(s => s.UserId).ToArray();
        //判断沟通对象是否存在于审批的节点中
        await _mediator.Send(new CheckChattingQuery()
        {
            ChatInitiators = chatInitiators,
            AuditId = request.AuditId,
            ChatReceiver = request.AtUserIds
        });

        //已经存在的沟通信息(再次沟通时)
        var chatInfo = await _db.GetConnection().GetAsync<ChatInfo>(request.ChatId);
        // A chat found by id but tied to a different audit is rejected, so messages cannot be
        // attached to another audit's chat.
        if (chatInfo is not null && chatInfo.AuditId != workflow.Id)
        {
            throw new PreconditionException("沟通不属于当前审批");
        }

        // An existing chat keeps its original title, step and creator, and only a new chat takes
        // these from the current audit and requester.
        var chat = chatInfo ?? new ChatInfo
        {
            Id = id,
            Title = workflow.Title,
            AuditId = workflow.Id,
            Step = step.Rank,
            StepName = step.Name,
            CreatedOn = _time.Now,
            CreatedBy = userId,
            CreatedByName = userName
        };

        var atPersons = (await _mediator.Send(new GetUserInfosQuery { UserIds = request.AtUserIds })).ToList();

        var message = new ChatMessage()
        {
            SenderId = userId,
            SenderName = userName,
            Message = request.Message,
            AtPersons = atPersons,
            CreatedOn = _time.Now,
            ChatType = ChatType.Initiate
        };
        chat.Data.Messages.Add(message);
        if (chatInfo is null)
        {
            await _db.GetConnection().InsertAsync(chat);
        }
        else
        {
            await _db.GetConnection().UpdateAsync(chat);
        }
        // NewAtPersons is set after the insert or update call, and the events below carry it along
        // with the chat.
        chat.NewAtPersons = atPersons;
        //工作流日志处理
        _actor.Send<WorkflowLogActor>(new ChatRepliedEvent(userId, chat, _time.Now, -1, request.IsFromMobile));
        await _mediator.Publish(new ChatStatusChangedEvent(userId, chat, _time.Now, request.IsFromMobile));
    }
}
