/*
 * Lists the current user's receipt tasks that are still Pending, one page at a time, with an
 * optional keyword. OnGet fetches the page selected by p and s. It then counts all tasks matching
 * the same user, type, status and keyword, so Total spans every page.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

public class ReceiptUnsentModel : BasePageModel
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
    /// Carries only q, so page number and size are not part of this URL.
    /// </summary>
    public string PageUrl => "/works/receipt-unsent".SetQueryParams(new
    {
        q = KeyWord
    });

    public async Task OnGet()
    {
        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Receipt,
            Status = TaskInfoStatus.Pending,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        Total = await Mediator.Send(new GetTasksByTypeCountQuery()
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Receipt,
            Status = TaskInfoStatus.Pending,
            Q = KeyWord
        });
    }
}
