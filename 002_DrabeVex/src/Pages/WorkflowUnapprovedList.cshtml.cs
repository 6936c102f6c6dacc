using DrabeVex.Models;

namespace DrabeVex.Pages;

/// <summary>
/// Adds nothing, so the page's task list and paging come from WorkListModel.
/// </summary>
public partial class WorkflowUnapprovedListModel : BasePageModel
{

}
