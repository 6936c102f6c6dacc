/*
 * Loads the workflow logs of one audit from the "Default" connection, ordered by OperatedOn and
 * then Id. It then decides what the requesting user may see in the Remark of logs whose Operation
 * is "沟通". Chat data comes from a GetChatInfosQuery sent through MediatR. When no chat info
 * exists, the result is mapped copies with those remarks blanked. When no Done chat has a message
 * mentioning the user, those remarks are blanked in place. Otherwise, each such remark is reduced
 * to a chat id the user may reply to, or it is blanked.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using System.Data;

namespace DrabeVex.Application.Commands.Handlers
{
    public class GetWorkflowLogsQueryHandler : IRequestHandler<GetWorkflowLogsQuery, IEnumerable<WorkflowLog>>
    {
        private readonly IDbContext _db;
        private readonly IMediator _mediator;

        public GetWorkflowLogsQueryHandler(IDbContext db, IMediator mediator)
        {
            _db = db;
            _mediator = mediator;
        }

        public async Task<IEnumerable<WorkflowLog>> Handle(GetWorkflowLogsQuery request, CancellationToken cancellationToken)
        {
            IEnumerable<WorkflowLog>? logs = await _db.GetConnection("Default").Where<WorkflowLog>(log => log.AuditId == request.Id)
                .OrderBy<DateTime>(log => log.OperatedOn)
                .OrderBy<Int32>(log => log.Id).QueryAsync();
            // This is a lazy filter over logs, so each enumeration applies it again.
            IEnumerable<WorkflowLog>? communicationLogs = logs.Where(w => w.Operation == "沟通");
            if (communicationLogs.Any())
            {
                IEnumerable<ChatInfo>? chatInfos = await _mediator.Send(new GetChatInfosQuery { AuditId = request.Id }, cancellationToken);
                if (!chatInfos.Any())
                {
                    // Returns copies made with FastMapTo, so the loaded entries themselves are not
                    // modified on this path.
                    return logs.Select(p =>
                    {
                        WorkflowLog log = p.FastMapTo<WorkflowLog, WorkflowLog>();
                        log.Remark = p.Operation == "沟通" ? string.Empty : p.Remark;
                        return log;
                    });
                }
                // Checks every chat, not only those referenced by the logs. The loop below runs
                // only if at least one Done chat mentions the user.
                if (!chatInfos.Any(p => p.Status == ChatStatus.Done && p.Data.Messages.Any(s => s.AtPersons.Any(a => a.UserId == request.UserId))))
                {
                    foreach (WorkflowLog? workflowLog in communicationLogs)
                    {
                        workflowLog.Remark = string.Empty;
                    }
                }
                else
                {
                    foreach (WorkflowLog workflowLog in communicationLogs)
                    {
                        String? chatId = null;
                        var atPersonIds = new List<string>();
                        String? remark = workflowLog.Remark;
                        // Remarks that are null or whitespace are left unchanged.
                        if (!remark.IsNullOrWhiteSpace())
                        {
                            // Example: the remark "c1 u1,u2" gives chatId "c1" and parts[1]
                            // "u1,u2". The remark "c1" alone has one part and is blanked.
                            var parts = remark.Split(" ");
                            chatId = parts[0];
                            if(parts.Length < 2)
                            {
                                workflowLog.Remark = String.Empty;
                                continue;
                            }
                            // A chat with this id that is not Done and mentions the user also
                            // causes the remark to be blanked.
                            var isContinue = chatInfos.Any(p => p.Id == chatId && p.Status != ChatStatus.Done && p.Data.Messages.Any(s => s.AtPersons.Any(a => a.UserId == request.UserId)));
                            if (isContinue)
                            {
                                workflowLog.Remark = String.Empty;
                                continue;
                            }
                            // Ids are compared to request.UserId by exact string match. In the
                            // example, a UserId of "u2" leaves the remark as "c1" and sets
                            // IsCanReplyChatting.
                            atPersonIds = parts[1].Split(",").ToList();                         
                            var selected = atPersonIds.Where(c => c == request.UserId);
                            if (!selected.Any())
                            {
                                workflowLog.Remark = string.Empty;
                                continue;
                            }
                            workflowLog.Remark = chatId!;
                            workflowLog.IsCanReplyChatting = true;
                        }                        
                    }
                }
            }
            // Changes made in the two loops are assignments to the enumerated WorkflowLog objects.
            return logs;
        }
    }    
}
