/*
 * Queries that load one project model by numeric Id or by Puid, or every project model for a
 * from-source code.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries;

public class GetProjectModelQuery: IRequest<IProjectModel>
{
    public long Id { get; set; }
}

public class GetProjectModelByPuidQuery : IRequest<IProjectModel>
{
    public string Puid { get; set; }
}

public class GetProjectModesByFromSourceQuery : IRequest<IEnumerable<IProjectModel>>
{
    public string FromSourceCode { get; set; }
}
