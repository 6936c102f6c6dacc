/*
 * Serves a page for a project's new schedule: GET loads the project named by the bound Id through
 * a mediator query, and POST only returns the model-validation errors as JSON.
 */
using System.ComponentModel.DataAnnotations;
using DrabeVex.Application.Users.Queries;
using DrabeVex.Areas.Works.Pages;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Pages.Projects;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

[IgnoreAntiforgeryToken]
[AccessAttribute(AccessTypes.ProjectPublish, Required = AccessRequiredOptions.AllRequired)]
public partial class ProjectNewScheduleModel : WorkPage
{
    /// <summary>
    /// Bound on both GET and POST, so a POST without an Id puts this Required message into the
    /// returned error model.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    [Required(ErrorMessage = "项目信息标识缺失")]
    public string Id { get; set; }

    public IProjectModel Project { get; set; }

    public async Task<IActionResult> OnGetAsync()
    {
        ViewBag.Menu = PageSubMenuConstant.WorkCenter;

        Project = (await _sender.Send(new Application.Projects.Queries.PuidQuery(Id))).OkOrNull();

        return Page();
    }

    [EmptyRequestPayload]
    public IActionResult OnPostAsync()
    {
        return new JsonResult(ModelState.GetErrorModel());
    }
}
