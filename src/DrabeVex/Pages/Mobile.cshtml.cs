/*
 * Page model exposing app name, entry and props strings for the mobile page; OnGet sets none of
 * them, so they stay null.
 */
using DrabeVex;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace DrabeVex.Pages
{
    public class MobileModel : PageModel
    {
        public string AppName { get; set; }

        public string AppEntry { get; set; }

        public string Props { get; set; }

        public void OnGet()
        {
        }
    }
}
