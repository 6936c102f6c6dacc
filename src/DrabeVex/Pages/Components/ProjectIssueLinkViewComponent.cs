/*
 * Renders the project issue link view, with the given id placed in ViewBag.
 */
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages.Components
{
    public class ProjectIssueLinkViewComponent : BaseViewComponent
    {
        public IViewComponentResult Invoke(string id)
        {
            ViewBag.id = id;
            return View();
        }
    }
}
