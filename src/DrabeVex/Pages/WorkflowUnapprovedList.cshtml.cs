/*
 * Lists the current user's pending flow tasks, one page at a time, optionally filtered by a
 * keyword. On GET, mobile requests are redirected; otherwise two mediator queries with the same
 * user, type, status and keyword fill the page of tasks and the total count.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Infrastructure;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

public class WorkflowUnapprovedListModel : BasePageModel
{
    /// <summary>
    /// Bound from query key "p" on GET as well as POST; stays 1 when absent.
    /// </summary>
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
    /// Carries only the keyword as "q"; page number and size are left out.
    /// </summary>
    public string PageUrl => "/works/workflow-unapproved".SetQueryParams(new
    {
        q = KeyWord
    });

    public async Task<IActionResult> OnGet()
    {
        // Mobile requests leave here before any query runs.
        if (Request.IsMobile())
        {
            return Redirect("/mobile");
        }

        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Flow,
            Status = TaskInfoStatus.Pending,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        // Omits Page and Limit, so Total counts every match, not just this page.
        Total = await Mediator.Send(new GetTasksByTypeCountQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Flow,
            Status = TaskInfoStatus.Pending,
            Q = KeyWord
        });

        return Page();
    }
}
