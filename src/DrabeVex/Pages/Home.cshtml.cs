/*
 * Home page model with an empty GET handler. The page relies on its markup, the inherited base
 * members and the WorkflowInfo property it exposes to the view.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Pages
{
    public class HomeModel : BasePageModel
    {
        public AuditModel WorkflowInfo { get; set; }
        public void OnGet()
        {
        }
    }
}
