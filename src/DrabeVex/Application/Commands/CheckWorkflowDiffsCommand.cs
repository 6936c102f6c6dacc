/*
 * For project-change audits, compares the projects carried in a workflow with their stored
 * versions and writes the field-level differences into the workflow's ModifiedData. The handler
 * rejects null data. For any other audit type it returns the data untouched. Otherwise it maps the
 * incoming projects to diff models, loads the stored projects for the same puids through the
 * sender, maps those too, and passes both lists to DiffHelper.GetListDiffs with key, prefix and
 * converter callbacks. The mapping sequence is lazy, so it is enumerated and run again each time
 * it is read.
 */
using NorvoRix.Diffs;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Models;

namespace DrabeVex.Application.Commands;

public class CheckWorkflowDiffsCommand : IRequest<WorkflowData>
{
    public WorkflowData Data { get; set; }
    /// <summary>
    /// Defaults to ProjectChange, so the diff runs unless a caller picks another type.
    /// </summary>
    public AuditType Type { get; set; } = AuditType.ProjectChange;
}

public class CheckWorkflowDiffsHandler : IRequestHandler<CheckWorkflowDiffsCommand, WorkflowData>
{
    private readonly ISender _sender;

    public CheckWorkflowDiffsHandler(ISender sender)
    {
        _sender = sender;
    }
    
    public async Task<WorkflowData> Handle(CheckWorkflowDiffsCommand request, CancellationToken cancellationToken)
    {
        var result = await CheckWorkflowDiffs(request.Data, request.Type);

        return result;
    }

    private async Task<WorkflowData> CheckWorkflowDiffs(WorkflowData data, AuditType type)
    {

        if (data is null)
        {
            // Null data fails here, before any lookup or diff is attempted.
            throw new PreconditionException("流程单内容不能为空");
        }

        if (type == AuditType.ProjectChange)
        {
            return await CheckProjectUpdateData(data);
        }
        return data;
    }
    
    private async Task<WorkflowData> CheckProjectUpdateData(WorkflowData data)
    {
        // The flag is true only for incoming projects, so only they get the delay adjustment
        // below; stored projects are mapped as they are.
        var newProjects = GetProjectDiffModels(data.Projects, true);
        var puids = newProjects.Select(p => p.Puid).ToArray();
        var existProjects = await _sender.Send(new GetWorkflowProjectModelsByPuidQuery
        {
            ProjectPuids = puids
        });

        var oldProjects = GetProjectDiffModels(existProjects);
        
        // The options give Puid as the item key, Title as the prefix, and the two converters below
        // for property values and names.
        data.ModifiedData = DiffHelper.GetListDiffs(newProjects, oldProjects, opt =>
        {
            opt.GetKey = item => item.Puid;
            opt.GetPrefix = item => item.Title;
            opt.GetPropValue = DiffValueConverter;
            opt.GetPropName = DiffPropNameConverter;
        });

        return data;
    }

  

    /// <summary>
    /// Returns an empty string for every property, whatever the model or name.
    /// </summary>
    private static string DiffPropNameConverter(ProjectDiffModel model, string propName)
    {
        return string.Empty;
    }

    /// <summary>
    /// Turns a code, id or flag property into its display value; for example, GroupCodes with
    /// GroupNames ["A","B"] yields the names joined with ",", and IsSecret true yields "是". A null
    /// model, or a property not listed, gives null.
    /// </summary>
    private static string DiffValueConverter(ProjectDiffModel model, string propName)
    {
        if (model is null)
        {
            return null;
        }

        var name = propName switch
        {
            nameof(ProjectDiffModel.IsSecret) => model.IsSecret ? "是" : "否",
            nameof(ProjectDiffModel.OtherPersonLiableAccounts) => model.OtherPersonLiableNames is {Length: > 0} ? model.OtherPersonLiableNames.Join(",") : string.Empty,
            nameof(ProjectDiffModel.GroupCodes) => model.GroupNames is {Length: > 0} ? model.GroupNames.Join(",") : string.Empty,
            nameof(ProjectDiffModel.LevelCode) => model.LevelName,
            nameof(ProjectDiffModel.CategoryCode) => model.CategoryName,
            nameof(ProjectDiffModel.TypeCode) => model.TypeName,
            nameof(ProjectDiffModel.PersonLiableId) => model.PersonLiable,
            nameof(ProjectDiffModel.ManageBy) => model.Manager,
            nameof(ProjectDiffModel.AccepterId) => model.Accepter,
            nameof(ProjectDiffModel.AssignerId) => model.Assigner,
            nameof(ProjectDiffModel.LeaderId) => model.Leader,
            nameof(ProjectDiffModel.AccountabilityUnitId) => model.AccountabilityUnit,
            _ => null
        };
        return name;
    }

    /// <summary>
    /// Maps lazily: when isChange is set and a project is delayed, it first copies EndOn into
    /// DelayOn on the source object itself, then maps it to a ProjectDiffModel. Both operands of
    /// &amp; are bool, so the result matches &amp;&amp;, except that both sides are always
    /// evaluated.
    /// </summary>
    private static IEnumerable<ProjectDiffModel> GetProjectDiffModels(IEnumerable<WorkflowProjectModel> projects,bool isChange=false)
    {
        return projects.Select(p =>
        {
            if (p.IsDelayed & isChange)
            {
                p.DelayOn = p.EndOn;
            }
            return p.FastMapTo<ProjectDiffModel>();
        });
    }
}
