/*
 * Renders a project's full tree view with the project as the model, and passes the selected puid
 * and the expand-only-selected flag through ViewBag.
 */
using DrabeVex.Domain;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages.Components
{
    public class ProjectFullTreeViewComponent : BaseViewComponent
    {
        public IViewComponentResult Invoke(IProjectModel data, string signPuid, bool onlyExpandSelected)
        {
            ViewBag.SignPuid = signPuid;
            ViewBag.OnlyExpandSelected = onlyExpandSelected;
            return View(data);
        }
    }
}
