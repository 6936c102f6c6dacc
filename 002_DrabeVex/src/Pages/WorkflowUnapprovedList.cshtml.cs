using DrabeVex.Models;

namespace DrabeVex.Pages;

/// <summary>
/// Adds nothing: the task list and paging are in the other piece (WorkflowUnapprovedList.2.cshtml.cs).
/// </summary>
public partial class WorkflowUnapprovedListModel : BasePageModel
{

}
