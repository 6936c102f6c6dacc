using MediatR;

namespace DrabeVex.Application.Queries;

/// <summary>
/// Carries no parameters. The statistics are system-wide.
/// </summary>
public partial class GetSystemStatisticQuery : IRequest<SystemStatisticModel>
{

}
