/*
 * Sends reminder emails when an open to-do belongs to a user who has resigned or been disabled.
 * Two entry points feed CheckReceiptResignTodoAsync. Handle, called through MediatR, checks one
 * open to-do after the identity service confirms its user is gone. ConsumeAsync, for a
 * UserResignedEvent, walks every open to-do of that user and then disables the account if the SSO
 * option is on. The routine picks the recipient by to-do kind, either the project manager or the
 * workflow responsible person, and otherwise falls back to the id "drabevex". SendEmailNotify
 * skips the send when oa_log_info already has a row for that to-do and log type.
 */
using Dapper;
using Dapper.Smoothie;

using EasyNetQ.AutoSubscribe;

using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;

using MediatR;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 检查离职用户
    /// </summary>
    public class CheckUserResignedHandler : IRequestHandler<CheckUserResignedCommand>, IEventConsumer<UserResignedEvent>
    {
        /// <summary>
        /// Dispatches SendEmailCommand and DisabledUsersCommand through MediatR.
        /// </summary>
        private readonly ISender _sender;
        private readonly IIdentityService _identityService;
        private readonly IDbContext _db;
        /// <summary>
        /// Read once from the options snapshot at construction; only DisableResignedUser is used.
        /// </summary>
        private readonly SSOOptions _ssoOptions;

        private readonly ILogger<CheckUserResignedHandler> _logger;
        public CheckUserResignedHandler(ISender sender, IOptionsSnapshot<SSOOptions> options, IIdentityService identityService,
             IDbContext db, ILogger<CheckUserResignedHandler> logger)
        {
            _sender = sender;
            _identityService = identityService;
            _db = db;
            _logger = logger;
            _ssoOptions = options.Value;
        }
        /// <summary>
        /// Returns without doing anything when the to-do is not open or its user is still active.
        /// </summary>
        public async Task Handle(CheckUserResignedCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();
            var todo = await conn.DbSet<TodoInfo>().Where(p => p.Id == request.TodoId)
                .And(p => p.Status == TodoStatus.ToDo || p.Status == TodoStatus.Processing)
                .OrderByDescing(p => p.Id).Limit(1, 0).FirstOrDefaultAsync();//取第一条，Id最大的那条

            if (todo is null) return;

            // A user the identity service cannot find counts as resigned, the same as a disabled
            // one.
            var isResigned = await CheckTodoUserIsResigned(todo.UserId);
            if (isResigned)
            {
                await CheckReceiptResignTodoAsync(todo, cancellationToken);
            }
        }

        /// <summary>
        /// 回执离职待办
        /// </summary>
        private async Task CheckReceiptResignTodoAsync(TodoInfo todo, CancellationToken cancellationToken)
        {
            // Deleted to-dos and to-dos with a blank title get no mail. The title prefix below
            // decides which branch runs.
            if (todo.IsDeleted || todo.Title.IsNullOrWhiteSpace()) return;
            // Titles starting with "请处理" take the project branch and always return from it. All
            // other to-dos take the workflow branch.
            if (todo.Title.StartsWith("请处理"))
            {
                //项目回执离职待办
                if (todo.Type.IsReceiptType(true) || todo.Type.IsReceiveType(true))
                {
                    _logger.LogInformation(todo.UserId + " 账户已禁用，发待办邮件给项目管理员;");
                    // The to-do's DataKey serves as the project puid for both the link and the
                    // manager lookup.
                    var url = PageUrl.GetProjectDetailUrl(todo.DataKey);
                    using var conn = _db.GetConnection();
                    // Joins project to user_info on manage_by and keeps only user_status = 1. A
                    // manager outside that status gives null and falls through to the fallback
                    // mail.
                    var user = await conn.QueryFirstOrDefaultAsync<UserInfo>("select ui.* from project p inner join user_info ui on ui.user_id = p.manage_by where p.puid=@Puid and ui.user_status = 1", new { Puid = todo.DataKey });
                    // Mails the manager and stops. If there is no usable manager, control
                    // continues to the mail addressed to "drabevex".
                    if (user is not null && user.UserStatus != UserStatus.Disabled)
                    {
                        //邮件发件人
                        var formUserName = "项目" + $"『{todo.Name}』" + "办理人" + $"『{todo.UserName}』" + "已离职";
                        //邮件内容
                        var content = "您管理的" + "项目" + $"『{todo.Name}』" + "当前办理人已离职，" + "请到项目中心转办后继续" + "回执";
                        await SendEmailNotify(new SendEmailCommand(user.UserId, url, formUserName, content) { TodoId = todo.Id, AuditId = todo.AuditId, Desc = "离职待办提醒", Type = OALogType.SendResignedEmail }, cancellationToken);
                        return;
                    }
                    //次数邮件发件人
                    var fromUser1 = "项目" + $"『{todo.Name}』" + "办理人和管理员均已离职";
                    //邮件内容
                    var content1 = "项目" + $"『{todo.Name}』" + "当前办理人和管理员均已离职，" + "请到项目中心转办";
                    // Reached when no manager row was found or the manager is disabled.
                    await SendEmailNotify(new SendEmailCommand("drabevex", url, fromUser1, content1) { TodoId = todo.Id, AuditId = todo.AuditId, Desc = "离职待办提醒", Type = OALogType.SendResignedEmail }, cancellationToken);
                }
                // Project-titled to-dos whose type is neither receipt nor receive get no mail.
                return;
            }
            //工作流回执离职待办
            {
                var url = PageUrl.GetTaskTodoUrl(todo.Type, todo.AuditId);
                using var conn = _db.GetConnection();
                // Looks up the workflow's responsible person. If the workflow or user row is
                // missing, user is null and no mail is sent.
                var user = await conn.QueryFirstOrDefaultAsync<UserInfo>("select ui.* from audit_info ai inner join user_info ui on ui.user_id = ai.responsible_person where ai.id=@AuditId", new { todo.AuditId });
                if (user is not null)
                {
                    // Mails the responsible person only when that person is someone other than the
                    // to-do user and is not disabled.
                    if (user.UserId != todo.UserId && user.UserStatus != UserStatus.Disabled)
                    {
                        //邮件发件人
                        var fromUserName = $"流程『{todo.Name}』审批人『{todo.UserName}』已离职";
                        //邮件内容
                        var content = $"您提交的流程『{todo.Name}』审批人『{todo.UserName}』已离职，请到工作中心修改审批流程后重新提交";
                        await SendEmailNotify(new SendEmailCommand(user.UserId, url, fromUserName, content) { TodoId = todo.Id, AuditId = todo.AuditId, Desc = "离职待办提醒", Type = OALogType.SendResignedEmail }, cancellationToken);
                    }
                    else
                    {
                        // The else branch covers two cases. Either the responsible person is the
                        // resigned to-do user, or a different but disabled user. The wording tells
                        // the two apart, and the mail goes to "drabevex".
                        var isSameUser = user.UserId == todo.UserId;
                        var formMsg = isSameUser ? $"流程『{todo.Name}』审批人兼办理人『{todo.UserName}』已离职" : $"流程『{todo.Name}』审批人『{todo.UserName}』和办理人『{user.Name}』均已离职";
                        var content = formMsg + $"，请及时处理";

                        await SendEmailNotify(new SendEmailCommand("drabevex", url, formMsg, content) { TodoId = todo.Id, AuditId = todo.AuditId, Desc = "离职待办提醒", Type = OALogType.SendResignedEmail }, cancellationToken);
                    }
                }
            }
        }


        /// <summary>
        /// Every call here passes OALogType.SendResignedEmail. Once oa_log_info holds a row for the
        /// to-do with that type, repeated checks and events send nothing more.
        /// </summary>
        private async Task SendEmailNotify(SendEmailCommand cmd, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();

            var queryExist = await conn.ExecuteScalarAsync<bool>("select exists(select id from oa_log_info where todo_id=@TodoId and type=@Type)", new { cmd.TodoId, cmd.Type });

            if (!queryExist)
                await _sender.Send(cmd, cancellationToken);
        }


        /// <summary>
        /// 检查此流程的待办用户账号是否已离职/禁用
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private async Task<bool> CheckTodoUserIsResigned(string userId)
        {
            // A null user is treated as resigned, so an account the service no longer returns also
            // triggers the reminders.
            var user = await _identityService.GetUserAsync(userId);
            return user is null || user.UserStatus == UserStatus.Disabled;
        }

        public async Task ConsumeAsync(UserResignedEvent message, CancellationToken cancellationToken = default)
        {

            using var conn = _db.GetConnection();
            // Loads every open to-do of the resigned user and runs each through the same routine
            // in turn.
            var todosQuery = await conn.DbSet<TodoInfo>().Where(p => p.UserId == message.UserId)
                .And(p => p.Status == TodoStatus.ToDo || p.Status == TodoStatus.Processing)
                .QueryAsync();

            foreach (var todo in todosQuery)
            {
                await this.CheckReceiptResignTodoAsync(todo, default);
            }

            // When the SSO option is on, the account is disabled after the reminders, with
            // "drabevex" as the acting user id.
            if (_ssoOptions.DisableResignedUser)
            {
                //禁用账号
                await _sender.Send(new DisabledUsersCommand { CurrentUserId = "drabevex", Disabled = true, UserIds = new[] { message.UserId } }, cancellationToken);
            }
        }
    }
}
