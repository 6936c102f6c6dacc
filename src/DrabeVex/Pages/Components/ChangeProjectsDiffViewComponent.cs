/*
 * Renders the change-diff view for an audit, passing the given AuditModel straight through as the
 * view's model.
 */
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages.Components
{
    /// <summary>
    /// 变更组件
    /// </summary>
    public class ChangeProjectsDiffViewComponent : BaseViewComponent
    {
        public IViewComponentResult Invoke(AuditModel data)
        {
            return View(data);
        }
    }



}
