/*
 * Shows the badge count of the current user's pending Change tasks by sending a count query
 * through the mediator and using the total as the view model.
 */
using System.Threading.Tasks;
using DrabeVex.Application.Queries;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages.Components
{
    public class UnchangedCountViewComponent : BaseViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync()
        {
            var query = new GetTasksByTypeCountQuery()
            {
                UserId = base.CurrentUserId,
                Type = TaskInfoType.Change,
                Status = TaskInfoStatus.Pending
            };
            var total = await Mediator.Send(query);
            return View(total);
        }
    }
}
