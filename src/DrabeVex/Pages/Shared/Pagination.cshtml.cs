/*
 * Feeds a pager view. The view component copies its arguments into PaginationModel, which derives
 * the page count, a window of up to five page numbers, first and last flags, page links and
 * page-size choices.
 */
using Flurl;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace DrabeVex.Pages.Shared;

public class PaginationViewComponent : BaseViewComponent
{
    public IViewComponentResult Invoke(int page, int total, string url, int size = 10)
    {
        var model = new PaginationModel
        {
            PageNumber = page,
            Total = total,
            BaseUrl = url,
            Limit = size,
        };

        return View(model);
    }
}

public class PaginationModel
{
    public string BaseUrl { get; set; }
    public int PageNumber { get; set; }
    public int Limit { get; set; }

    public List<SelectListItem> LimitItems => GetLimitItems(Limit);

    public int[] Pages => GetPages();
    public bool IsFirstPage => PageNumber <= 1;

    public bool IsLastPage => PageNumber == TotalPage || TotalPage == 0;
    public int Total { get; set; }

    /// <summary>
    /// Rounds up: Total 31 and Limit 15 give 2 full pages plus 1, so 3. Limit must not be zero.
    /// </summary>
    public int TotalPage
    {
        get
        {
            if (Total % Limit > 0) return Total / Limit + 1;
            return Total / Limit;
        }
    }

    /// <summary>
    /// Sets p and s on BaseUrl, replacing any values already there; size defaults to the current
    /// Limit.
    /// </summary>
    public string GetPageLink(int page, int? size = null)
    {
        var s = size ?? Limit;
        return BaseUrl.SetQueryParams(new
        {
            p = page,
            s,
        });
    }

    /// <summary>
    /// Returns up to five consecutive page numbers. Near the end these are the last five, near the
    /// start the first five, and otherwise a window centred on PageNumber. With 10 pages, page 5
    /// gives 3–7, page 9 gives 6–10, and page 2 gives 1–5. With 3 pages, every page gives 1–3.
    /// </summary>
    private int[] GetPages()
    {
        if (Total == 0)
        {
            return new[] { 1 };
        }

        var range = Enumerable.Range(1, TotalPage);
        var isLar = PageNumber + 2 >= TotalPage;
        var isLess = PageNumber <= 3;

        if (isLar) return range.TakeLast(5).ToArray();
        if (isLess) return range.Take(5).ToArray();
        if (TotalPage > 5) return range.Skip(PageNumber - 3).Take(5).ToArray();

        return range.ToArray();
    }

    /// <summary>
    /// A limit not among the seven fixed sizes leaves no item selected.
    /// </summary>
    public List<SelectListItem> GetLimitItems(int limit)
    {
        return new List<SelectListItem>
        {
            new SelectListItem { Text = "每页 10 条", Value = "10", Selected = limit == 10 },
            new SelectListItem { Text = "每页 15 条", Value = "15", Selected = limit == 15 },
            new SelectListItem { Text = "每页 20 条", Value = "20", Selected = limit == 20 },
            new SelectListItem { Text = "每页 30 条", Value = "30", Selected = limit == 30 },
            new SelectListItem { Text = "每页 40 条", Value = "40", Selected = limit == 40 },
            new SelectListItem { Text = "每页 50 条", Value = "50", Selected = limit == 50 },
            new SelectListItem { Text = "每页 100 条", Value = "100", Selected = limit == 100 },
        };
    }
}
