/*
 * Splits a batch scheduling request into one ScheduleProjectCommand per schedule entry. Each
 * command takes the project id and current user from the batch, and the account, target end time,
 * remark and title from its own entry. Each command is then handed to the actor service.
 */
using NorvoRix.Actors;
using static System.Threading.Tasks.Task;

namespace DrabeVex.Application.Commands.Handlers;

public class BatchScheduleProjectCommandHandler(INorvoRixActorService actor) : IRequestHandler<BatchScheduleProjectCommand>
{
    public Task Handle(BatchScheduleProjectCommand request, CancellationToken cancellationToken)
    {
        var scheduleData = request.ScheduleData;
        foreach (var item in scheduleData)
        {
            var command = new ScheduleProjectCommand()
            {
                ProjectPuid = request.ProjectPuid,
                CurrentUserId = request.CurrentUserId,
                ScheduleAccount = item.ScheduleAccount,
                TargetEndTime = item.TargetEndTime,
                Remark = item.Remark,
                Title = item.Title,
            };
            // Send's result is not awaited or checked, so the handler returns a completed task
            // right after the loop. An empty ScheduleData sends nothing.
            actor.Send(command);
        }
        return CompletedTask;
    }
}
