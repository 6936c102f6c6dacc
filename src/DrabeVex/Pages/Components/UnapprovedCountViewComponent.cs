using System.Threading.Tasks;
using DrabeVex.Application.Queries;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages.Components
{
    public class UnapprovedCountViewComponent : BaseViewComponent
    {
        /// <summary>
        /// Counts the current user's pending tasks of type Flow for the badge.
        /// </summary>
        public async Task<IViewComponentResult> InvokeAsync()
        {
            var query = new GetTasksByTypeCountQuery()
            {
                UserId = base.CurrentUserId,
                Type = TaskInfoType.Flow,
                Status = TaskInfoStatus.Pending
            };
            var total = await Mediator.Send(query);
            return View(total);
        }
    }
}
