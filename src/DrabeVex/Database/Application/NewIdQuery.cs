/*
 * Supplies a fresh identifier through MediatR by converting ObjectId.NewId() to a string and
 * returning it as an already completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace DrabeVex.Database.Application;

public class NewIdQuery : IRequest<string>
{
}

public class NewIdQueryHandler : IRequestHandler<NewIdQuery, string>
{
    public Task<string> Handle(NewIdQuery request, CancellationToken cancellationToken)
    {
        return Task.FromResult(ObjectId.NewId().ToString());
    }
}
