/*
 * Razor page model whose GET handler asks the task service for sent project changes, passing it
 * the request's query string.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using NodaTime;

namespace DrabeVex.Pages;

public class ProjectChangeSentModel : BaseWorksPageModel
{
    private readonly ITaskService _taskService;
    public ProjectChangeSentModel(IClock clock, ITaskService taskService) : base(clock) => _taskService = taskService;
    /// <summary>
    /// Stays null until OnGetAsync assigns it.
    /// </summary>
    public TaskPageModel Data { get; private set; }

    public async Task OnGetAsync() => Data = await _taskService.ProjectChanges.GetSent(Request.Query);
}
