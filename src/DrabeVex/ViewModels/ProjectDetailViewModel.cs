/*
 * Carries a project detail page's data: the project puid and model, the current user, and whether
 * to hide the full tree.
 */
using DrabeVex.Domain;
using DrabeVex.Models;

namespace DrabeVex.ViewModels
{
    public class ProjectDetailViewModel
    {
        public string Puid { get; set; }
        public IProjectCenterModel Project { get; set; }
        public string CurrentUserId { get; set; }
        public bool HideProjectFullTree { get; set; }
    }
}
