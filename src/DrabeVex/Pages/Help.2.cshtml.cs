/*
 * Page model for the help page. Its empty GET handler loads nothing, so the content comes from
 * markup and inherited members.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Pages
{
    public class Help : BasePageModel
    {
        public void OnGet()
        {
        }
    }
}
