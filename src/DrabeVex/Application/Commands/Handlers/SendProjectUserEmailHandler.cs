/*
 * Emails users who were granted view access to a project. Handle builds the recipient list from
 * the command's explicit user IDs plus, when an organization ID is given, the active users of that
 * organization and its sub-organizations. It looks up the granting user's name and the project
 * title once, then sends one email per recipient. Each email links to the project detail page on
 * the web host. A recipient with no user record or an empty email is logged and skipped without
 * failing the rest.
 */
using Flurl;
using Dapper;
using DrabeVex.Application;
using DrabeVex.Database;
using DrabeVex.Events;
using DrabeVex.Repositories;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class SendProjectUserEmailHandler : IRequestHandler<SendProjectViewerEmailCommand> {
    private readonly IDbContext _db;
    private readonly IEventBus _bus;
    private readonly ILogger<SendProjectUserEmailHandler> _logger;
    private readonly IIdentityService _identityService;
    private readonly ISender _sender;

    private readonly string WEB_HOST = LeanApp.WebHost;

    public SendProjectUserEmailHandler(IDbContext db,
        IEventBus bus,
        ISender sender,
        IIdentityService identityService,
        ILogger<SendProjectUserEmailHandler> logger) {
        _db = db;
        _bus = bus;
        _sender = sender;
        _identityService = identityService;
        _logger = logger;
    }

    public async Task Handle(SendProjectViewerEmailCommand request, CancellationToken cancellationToken) {
        var targetUserIds = new List<string>();
        // A null UserIds list is treated like an empty one.
        if (request.UserIds?.Any() == true) {
            targetUserIds.AddRange(request.UserIds);
        }

        if (request.OrganizationId.IsNotNullAndWhiteSpace()) {
            targetUserIds.AddRange(await GetOrganizationUsers(request.OrganizationId));
        }

        // With no recipients, no name or title lookups and no emails happen.
        if (targetUserIds.Any()) {
            var issueUserName = await _identityService.GetUserNameAsync(request.CurrentUserId);
            var projectTitle = await _db.GetConnection().ExecuteScalarAsync<string>(
                "select title from project where puid = @puid", new { puid = request.ProjectPuid });
            // The list is not deduplicated, so a user who is both listed and in the organization
            // receives two emails.
            foreach (var targetUserId in targetUserIds) {
                await SendEmailAsync(issueUserName, targetUserId, projectTitle, request.ProjectPuid);
            }
        }
    }

    private async Task<string[]> GetOrganizationUsers(string organizationId) {
        // Users match when their org_number is any value returned by compute_sub_orgs for the
        // given organization and their user_status is 1.
        var userIds = await _db.GetConnection().QueryAsync<string>(
            "select user_id from user_info ui where org_number =ANY(select compute_sub_orgs(@OrgNumber)) and user_status = 1",
            new { OrgNumber = organizationId });
        return userIds.ToArray();
    }

    private async Task SendEmailAsync(string issueUserName, string targetUserId, string projectTitle, string projectPuid) {
        var projectUrl = Url.Combine(WEB_HOST, PageUrl.GetProjectDetailUrl(projectPuid));
        var body =
            $"您收到『{issueUserName}』授权查看的项目<a href=\"{projectUrl}\">{projectTitle}</a>, 请您关注!";
        var user = await _identityService.GetUserAsync(targetUserId);
        if (user is null || user.Email.IsNullOrWhiteSpace()) {
            _logger.LogWarning("用户{userId}邮箱为空，不能发送项目{projectTitle}授权查看邮件", targetUserId, projectTitle);
            return;
        }

        var subject = $"您收到『{issueUserName}』授权查看的项目";
        // The project link is inside the HTML body, and the URL argument is left empty.
        await _sender.Send(new SendEmailCommand(user.UserId, string.Empty, subject, body, ""));
    }
}
