/*
 * Lists the current user's issue tasks that are still Pending, one page at a time, with an
 * optional keyword filter. OnGet first fetches the page selected by p and s. It then counts all
 * tasks matching the same user, type, status and keyword, so Total covers every page.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

public class ProjectIssueUnsentModel : BasePageModel
{
    [BindProperty(SupportsGet = true, Name = "p")]
    public int PageNumber { get; set; } = 1;
    [BindProperty(SupportsGet = true, Name = "s")]
    public int PageSize { get; set; } = 15;
    [BindProperty(SupportsGet = true, Name = "q")]
    public string? KeyWord { get; set; }
    public const TaskInfoStatus Status = TaskInfoStatus.Pending;

    public IEnumerable<TaskInfoModel?>? Tasks { get; set; }
    public int Total { get; set; }

    /// <summary>
    /// For KeyWord "abc" this yields /works/project-issue-unsent?q=abc; page and size are not
    /// carried.
    /// </summary>
    public string PageUrl => "/works/project-issue-unsent".SetQueryParams(new
    {
        q = KeyWord
    });

    public async Task OnGet()
    {
        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Issue,
            Status = TaskInfoStatus.Pending,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        Total = await Mediator.Send(new GetTasksByTypeCountQuery()
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Issue,
            Status = TaskInfoStatus.Pending,
            Q = KeyWord
        });
    }
}
