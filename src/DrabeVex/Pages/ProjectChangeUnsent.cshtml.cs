/*
 * Lists the current user's change tasks that are still Pending, one page at a time, with an
 * optional keyword filter. OnGet sends two MediatR queries in order. The first fetches the page
 * chosen by p and s. The second counts every match, using the same user, type, status and keyword,
 * so Total can drive paging.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

public class ProjectChangeUnsentModel : BasePageModel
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
    /// Only q goes into this URL, and Flurl leaves it out when KeyWord is null, so page and size
    /// are not carried.
    /// </summary>
    public string PageUrl => "/works/project-change-unsent".SetQueryParams(new
    {
        q = KeyWord
    });

    public async Task OnGet()
    {
        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Change,
            Status = TaskInfoStatus.Pending,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        Total = await Mediator.Send(new GetTasksByTypeCountQuery()
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Change,
            Status = TaskInfoStatus.Pending,
            Q = KeyWord
        });
    }
}
