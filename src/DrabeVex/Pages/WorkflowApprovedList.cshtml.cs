/*
 * Lists the current user's workflow tasks in Processed status, paged by p and s and filtered by q.
 * OnGet sends the page query and then a count query with the same user, type, status and keyword.
 * The count omits Page and Limit, so Total reflects all matching tasks.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

/// <summary>
/// Lists workflow tasks the user has already handled (Processed).
/// </summary>
public class WorkflowApprovedListModel : BasePageModel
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
    /// Only q is carried, so a keyword of "abc" gives /works/workflow-approved?q=abc without page
    /// or size.
    /// </summary>
    public string PageUrl => "/works/workflow-approved".SetQueryParams(new
    {
        q = KeyWord
    });

    public async Task OnGet()
    {
        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Flow,
            Status = TaskInfoStatus.Processed,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        Total = await Mediator.Send(new GetTasksByTypeCountQuery()
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Flow,
            Status = TaskInfoStatus.Processed,
            Q = KeyWord
        });
    }
}
