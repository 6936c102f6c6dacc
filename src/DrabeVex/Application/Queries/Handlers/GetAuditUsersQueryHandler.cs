using DrabeVex.Application.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Options;

namespace DrabeVex.Application.Queries.Handlers;

/// <summary>
/// 获取审批用户查询处理器
/// </summary>
public class GetAuditUsersQueryHandler : IRequestHandler<GetAuditUsersQuery, IEnumerable<PersonItem>>
{
    private readonly IDbContext _db;

    public GetAuditUsersQueryHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<IEnumerable<PersonItem>> Handle(GetAuditUsersQuery request, CancellationToken cancellationToken)
    {
        using var db = _db.GetConnection();

        var users=db.DbSet<UserInfo>().Where(u=>u.UserStatus==UserStatus.Normal);


        if (request.Q.IsNotNullAndWhiteSpace())
        {
            //将查询关键词多个连续空格全部替换为一个空格
            request.Q = Regex.Replace(request.Q, @"\s+", " ").Trim();
            // For example, "  li   wei " becomes "li wei", which is matched as a substring of
            // either the name or the user id. The normalized value is written back into the
            // request.
            users = users.And(w => w.Name.Contains(request.Q) || w.UserId.Contains(request.Q));
        }

        // With no requesting user the exclusion set is empty, and the results pass through
        // unfiltered.
        var escapeUsers = request.Userid.IsNullOrWhiteSpace() ? [] : new[] { request.Userid };
        if (!request.Taskid.IsNullOrWhiteSpace())
        { 
            var todo=  await db. GetAsync<TodoInfo>(request.Taskid);
            if (todo != null && !todo.AuditId.IsNullOrWhiteSpace())
            {
                var audit = await db.GetAsync<AuditInfo>(todo.AuditId);
                if (audit?.Flow != null)
                {
                    switch (request.Action)
                    {
                        case "transfer":
                        case "gt":
                            // This replaces the default set, and the helper adds the requester
                            // back.
                            escapeUsers =await FilterTransferUsers(audit.Flow, request.Userid);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        var items = await users.Paged(request).QueryAsync<PersonItem>();
        return escapeUsers.Length ==0 ? items: items.Where(user => !escapeUsers.Contains(user.UserId));
    }

    private async Task<string[]> FilterTransferUsers(WorkflowSteps flow,string userId)
    {
        // Current is used as a zero-based index into Steps, so a value outside the list throws.
        var step = flow.Steps.ElementAt(flow.Current);
        var filterPersons =step.Persons.ConvertAll(p => p.UserId);
        var roomIds =step.Persons.Where(p=>!p.ChattingRoomId.IsNullOrWhiteSpace()).Select(p=>p.ChattingRoomId).ToArray();

        if (roomIds!=null && roomIds.Any())
        {
            var chatIds = await this._db.GetConnection().QueryAsync<string>("select user_id from todo_info where data_key=ANY(@ChatIds) and is_deleted=false and type=@AuditType and status=@ToDo",
                new { ChatIds = roomIds, AuditType = AuditType.FlowChat, ToDo = TodoStatus.ToDo });
            filterPersons.AddRange(chatIds);
        }

        filterPersons.Add(userId);
        return filterPersons.ToArray();
    }
}
