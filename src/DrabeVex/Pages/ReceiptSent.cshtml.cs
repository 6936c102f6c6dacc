/*
 * Lists the current user's receipt tasks in Processed status, paged by p and s and filtered by q.
 * OnGet runs the page query and then a count query with the same user, type, status and keyword.
 * The count omits Page and Limit, so Total counts every match.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

public class ReceiptSentModel : BasePageModel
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
    /// Only q is kept; with a null keyword the result is just /works/receipt-sent.
    /// </summary>
    public string PageUrl => "/works/receipt-sent".SetQueryParams(new
    {
        q = KeyWord
    });

    public async Task OnGet()
    {
        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Receipt,
            Status = TaskInfoStatus.Processed,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        Total = await Mediator.Send(new GetTasksByTypeCountQuery()
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Receipt,
            Status = TaskInfoStatus.Processed,
            Q = KeyWord
        });
    }
}
