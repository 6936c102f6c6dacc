/*
 * Shows the user's issue tasks that were sent (Processed) and whose audit was Approved, paged by p
 * and s and filtered by q. Two MediatR queries run in order. One returns the requested page, and
 * the other counts all matches with the same user, type, status, audit status and keyword.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

public class ProjectIssueSentModel : BasePageModel
{
    [BindProperty(SupportsGet = true, Name = "p")]
    public int PageNumber { get; set; } = 1;
    [BindProperty(SupportsGet = true, Name = "s")]
    public int PageSize { get; set; } = 15;
    [BindProperty(SupportsGet = true, Name = "q")]
    public string? KeyWord { get; set; }
    public const TaskInfoStatus Status = TaskInfoStatus.Processed;

    public IEnumerable<TaskInfoModel?>? Tasks { get; set; }
    public int Total { get; set; }

    public string PageUrl => "/works/project-issue-sent".SetQueryParams(new
    {
        q = KeyWord
    });

    /// <summary>
    /// Changing a filter in one query but not the other makes Total disagree with the listed rows.
    /// </summary>
    public async Task OnGet()
    {
        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Issue,
            Status = TaskInfoStatus.Processed,
            AuditStatus = AuditStatus.Approved,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        Total = await Mediator.Send(new GetTasksByTypeCountQuery()
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Issue,
            AuditStatus = AuditStatus.Approved,
            Status = TaskInfoStatus.Processed,
            Q = KeyWord
        });
    }
}
