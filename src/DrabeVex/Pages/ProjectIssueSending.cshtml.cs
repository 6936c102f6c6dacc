/*
 * Builds a paged, keyword-filtered list of the user's issue tasks in Processed status. OnGet sends
 * the page query first and then a count query. The count drops Page and Limit but must keep every
 * other filter equal, including AuditStatus, or Total will not match the rows being paged.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

/// <summary>
/// Lists the user's sent project issues whose audit is still in progress (AuditStatus.Reviewing).
/// </summary>
public class ProjectIssueSendingModel : BasePageModel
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

    /// <summary>
    /// Carries only the route and q, so a keyword of "abc" gives
    /// /works/project-issue-sending?q=abc. The page number and size are not kept here.
    /// </summary>
    public string PageUrl => "/works/project-issue-sending".SetQueryParams(new
    {
        q = KeyWord
    });

    public async Task OnGet()
    {
        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Issue,
            Status = TaskInfoStatus.Processed,
            AuditStatus = AuditStatus.Reviewing,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        Total = await Mediator.Send(new GetTasksByTypeCountQuery()
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Issue,
            AuditStatus = AuditStatus.Reviewing,
            Status = TaskInfoStatus.Processed,
            Q = KeyWord
        });
    }
}
