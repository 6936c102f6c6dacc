/*
 * Request for a project's schedules as center-model items, found by the puid passed to the
 * constructor.
 */
using MediatR;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries;
public class GetProjectSchedulesForProjectCenterQuery : IRequest<IEnumerable<IProjectCenterModel>>
{
    public GetProjectSchedulesForProjectCenterQuery(string puid)
    {
        Puid = puid;
    }

    public string Puid { get; set; }
}
