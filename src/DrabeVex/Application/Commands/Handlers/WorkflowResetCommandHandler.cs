/*
 * Resets the workflow carried in the request for the requesting user at the current clock time,
 * then writes the whole audit record back through the Default connection.
 */
namespace DrabeVex.Application.Commands.Handlers;

public class WorkflowResetCommandHandler : IRequestHandler<WorkflowResetCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;

    public WorkflowResetCommandHandler(IDbContext db, IDateTime time)
    {
        _time = time;
        _db = db;
    }

    public async Task Handle(WorkflowResetCommand request, CancellationToken cancellationToken)
    {
        var audit = request.Workflow;

        audit.Reset(request.UserId, _time.Now);

        await _db.GetConnection("Default").UpdateAsync(audit);
    }
}
