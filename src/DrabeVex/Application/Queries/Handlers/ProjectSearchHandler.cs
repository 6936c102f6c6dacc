/*
 * Serves project-center search and its count by sending other MediatR queries. The search finds
 * matching project IDs and loads their center models. For non-default searches it then runs a
 * report search restricted to rows under those IDs, and records on each model which of those rows
 * fall under it. The count query is only remapped and forwarded.
 */
using System.Collections;
using DrabeVex.Application.Mappings;
using DrabeVex.Models;
using MediatR;
using NodaTime.Extensions;

namespace DrabeVex.Application.Queries.Handlers;

public class ProjectSearchHandler(ISender sender, ProjectIdTree projectIdTree) : IRequestHandler<ProjectSearchQuery, IEnumerable<ProjectCenterModel>>, IRequestHandler<ProjectSearchCountQuery, int>
{
    public async Task<IEnumerable<ProjectCenterModel>> Handle(ProjectSearchQuery request, CancellationToken cancellationToken)
    {
        var req = request.MapTo<SearchProjectsQuery>();
        IEnumerable<long> idList = await sender.Send(req, cancellationToken);

        IList<IProjectCenterModel>? items = await sender.Send(new GetProjectCenterModelsQuery(request.CurrentUserId, [.. idList]), cancellationToken);
        if (request.IsDefault())
        {
           return items.Select(item => item.MapTo<ProjectCenterModel>()); 
        }

        var req2 = request.MapTo<SearchProjectReportsQuery>();
        // Limit int.MaxValue with page 1 gives offset zero, so the report search returns every
        // matching row in a single page.
        req2.Limit = int.MaxValue;
        req2.Page = 1;
        req2.AncestorIds = [.. idList];
        IEnumerable<long>  allIdList = await sender.Send(req2, cancellationToken);
        var allIds = allIdList.ToHashSet();
        return items.Select(item =>
        {
            var model = item.MapTo<ProjectCenterModel>();
            // A matched ID belongs to this model if it is the model itself or has the model among
            // its ancestors in projectIdTree. For example, model 5 with matches 5, 9 (under 5) and
            // 12 (elsewhere) keeps 5 and 9.
            model.MatchedProjectIds = [..allIds.Where(id => model.Id == id || projectIdTree.AncestorsOf(id).Contains(model.Id))];
            if (request.SearchMode == SearchMode.Precious)
            {
                // In Precious mode, HasChildren is true when the model has a schedule or any
                // matched ID other than its own.
                model.HasChildren = model.HasSchedule || model.MatchedProjectIds.Where(id => id != item.Id).Any();
            }
            return model;
        });
    }

    public async Task<int> Handle(ProjectSearchCountQuery request, CancellationToken cancellationToken)
    {
        var count = await sender.Send(request.MapTo<SearchProjectsCountQuery>(), cancellationToken);
        return count;
    }
}
