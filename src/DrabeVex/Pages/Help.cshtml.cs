/*
 * Razor page model whose GET handler sets IsSystemAdmin to true on every request before rendering.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace DrabeVex.Pages
{
    public class Help : PageModel
    {
        public bool IsSystemAdmin { get; set; }

        public void OnGet() 
        { 
            IsSystemAdmin = true;
        }
    }
}
