/*
 * Pages through the user's transferred receipts for display. fs is passed unchanged as the audit
 * filter to both the list query and the count query, so Total follows the same filter as the rows.
 * AuditStatusTypes supplies the choices for that filter.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace DrabeVex.Pages;

/// <summary>
/// Lists receipts in Transferred status, optionally filtered by audit status through the fs query
/// value.
/// </summary>
public class ReceiptTransferredModel : BasePageModel
{
    [BindProperty(SupportsGet = true, Name = "p")]
    public int PageNumber { get; set; } = 1;
    [BindProperty(SupportsGet = true, Name = "s")]
    public int PageSize { get; set; } = 15;
    [BindProperty(SupportsGet = true, Name = "q")]
    public string? KeyWord { get; set; }
    /// <summary>
    /// A missing fs binds as null.
    /// </summary>
    [BindProperty(SupportsGet = true, Name = "fs")]
    public AuditStatus? fs { get; set; }
    public const TaskInfoStatus Status = TaskInfoStatus.Transferred;

    public IEnumerable<TaskInfoModel?>? Tasks { get; set; }
    /// <summary>
    /// Rebuilt on each access from every AuditStatus value except Rejected and any value numbered
    /// -1. Each item shows EnumHelper's description and posts the integer value as text.
    /// </summary>
    public List<SelectListItem> AuditStatusTypes => ((IEnumerable<AuditStatus>)Enum.GetValues(typeof(AuditStatus)))
        .Where(t => t != AuditStatus.Rejected && (int)t != -1)
        .Select(type => new SelectListItem(EnumHelper.GetDescription(type), ((int)type).ToString())).ToList();
    public int Total { get; set; }

    /// <summary>
    /// Unlike the other list pages, this keeps fs and p. For example, q = "abc", fs null and p = 2
    /// give /works/receipt-transferred?q=abc&amp;p=2.
    /// </summary>
    public string PageUrl => "/works/receipt-transferred".SetQueryParams(new
    {
        q = KeyWord,
        fs,
        p = PageNumber
    });

    public async Task OnGet()
    {
        Tasks = await Mediator.Send(new GetTasksByTypeQuery
        {
            UserId = CurrentUserId,
            Type = TaskInfoType.Receipt,
            AuditStatus = fs,
            Status = TaskInfoStatus.Transferred,
            Page = PageNumber,
            Limit = PageSize,
            Q = KeyWord
        });

        Total = await Mediator.Send(new GetTasksByTypeCountQuery()
        {
            UserId = CurrentUserId,
            AuditStatus = fs,
            Type = TaskInfoType.Receipt,
            Status = TaskInfoStatus.Transferred,
            Q = KeyWord
        });
    }
}
