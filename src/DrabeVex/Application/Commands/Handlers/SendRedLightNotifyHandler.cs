/*
 * Emails the person liable for each overdue project. The query selects undeleted projects whose
 * final end date is on or before TargetEndOn, whose status is 40, 50, 51 or 52 and whose
 * show_status is 40. Only projects whose liable person is an active user are kept. Projects whose
 * receipt workflow already has an oa_log_info entry of the red-light email type for that user are
 * excluded. One email is sent per row, latest end date first.
 */
using Flurl;
using Dapper;
using DrabeVex.Database;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class SendRedLightNotifyHandler : IRequestHandler<SendRedLightNotifyCommand> {
    private readonly IDbContext _db;
    private readonly ISender _sender;
    private readonly string WEB_HOST = LeanApp.WebHost;

    public SendRedLightNotifyHandler(IDbContext db, ISender sender) {
        _db = db;
        _sender = sender;
    }

    public async Task Handle(SendRedLightNotifyCommand request, CancellationToken cancellationToken) {
        // The connection is disposed when Handle returns, after every email has been sent.
        using var conn = _db.GetConnection();
        var models = await conn.QueryAsync<RedLightProjectModel>(
            @"
                    select p.person_liable_id as user_id, p.title as project_title, ui.name as name, p.puid, ui.email, p.receipt_workflow_id
                    from project p
                    inner join user_info ui on ui.user_id = p.person_liable_id and ui.user_status = 1
                    where p.is_deleted=false and p.final_end_on <= @TargetEndOn and p.status =ANY('{40,50,51,52}') and p.show_status = 40 and not exists(select id from oa_log_info where audit_id = p.receipt_workflow_id and type=@Type and user_id=p.person_liable_id)
                    order by p.final_end_on desc
                ", new { Type = OALogType.SendRedLight15DaysEmail, request.TargetEndOn });
        foreach (var model in models) {
            // Each project gets its own detail-page link on the web host.
            var projectUrl = Url.Combine(WEB_HOST, PageUrl.GetProjectDetailUrl(model.Puid));
            // SendEmailCommand makes the body the link to projectUrl.
            var body = $"您负责的项目{model.ProjectTitle}已红灯超期15天，请及时处理";
            var subject = $"您负责的项目【{model.ProjectTitle}】已红灯超期15天，请及时处理";
            // Logged under the type and workflow that the query above looks for.
            await _sender.Send(new SendEmailCommand(model.UserId, projectUrl, subject,
                body, "") { AuditId = model.ReceiptWorkflowId, Type = OALogType.SendRedLight15DaysEmail }, cancellationToken);
        }
    }
}
