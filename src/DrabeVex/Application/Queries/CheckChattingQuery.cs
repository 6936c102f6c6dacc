/*
 * Defines a request that fails when any given receiver is already in an open chat on a workflow,
 * along with its handler. The handler loads the workflow's chat records with status 0, newest
 * first, and takes the busy receivers reported by the first record that reports any. It then
 * resolves their names and throws a PreconditionException. If nobody is busy, it returns normally.
 */
using System.Linq;
using Dapper;
using DrabeVex.Application.Exceptions;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries
{
    public class CheckChattingQuery : IRequest
    {
        public string[] ChatInitiators { get; set; }
        public OAOperationType OAOperationType { get; set;} = OAOperationType.Chat; //默认为沟通
        public string AuditId { get; set; }
        public string[] ChatReceiver { get; set; }
    }

    public class CheckChattingQueryHandler : IRequestHandler<CheckChattingQuery>
    {
        private readonly IDbContext _db;
        private readonly IMediator _mediator;

        public CheckChattingQueryHandler(IDbContext db, IMediator mediator)
        {
            _db = db;
            _mediator = mediator;
        }

        public async Task Handle(CheckChattingQuery request, CancellationToken cancellationToken)
        {
            // Only audit_id and status=0 constrain the rows. They are ordered by created_on
            // descending, so the loop checks the newest chat first.
            IEnumerable<ChatInfo> chatInfos = await _db.GetConnection("Default").QueryAsync<ChatInfo>(
                "select * from chat_info where audit_id=@WorkflowId and status=0 order by created_on desc ",
                new {WorkflowId = request.AuditId, ChatInititors = request.ChatInitiators })!;
            if (chatInfos.Any())
            {
                List<string> isChattingPersonList = new List<string>();
                // The loop stops at the first record with any busy receiver, so the list holds
                // only that record's people. Example: if the newest chat reports receiver A as
                // busy, an older chat reporting B is never examined.
                foreach (ChatInfo chatInfo in chatInfos)
                {
                    List<string> result = chatInfo.CheckReceiverPersonsIsChatting(request.ChatReceiver);
                    if (result.Count > 0)
                    {
                        isChattingPersonList.AddRange(result);
                        break;
                    }
                }

                if (isChattingPersonList.Count > 0)
                {
                    // User ids are turned into display names, which are joined with commas into
                    // the message.
                    var persons = await _mediator.Send(new GetUserInfosQuery(){UserIds = isChattingPersonList.ToArray()}, cancellationToken);
                    string ChattingPersonStr = string.Join(",", persons.Select(p => p.Name));
                    string message = $"被沟通人：{ChattingPersonStr},正在沟通中";
                    // The message gets a suffix for Chat and Transfer. Other operation
                    // types get only the base text.
                    if (request.OAOperationType == OAOperationType.Chat)
                    {
                        message += ",不能被流程节点中的多人同时沟通";
                    } else if (request.OAOperationType == OAOperationType.Transfer)
                    {
                        message += ",不能接收转办";
                    }

                    // Throwing is the only way this check reports a conflict. A normal return
                    // means no open chat exists or no receiver is busy.
                    throw new PreconditionException(message);
                }
            }
        }
    }
}
