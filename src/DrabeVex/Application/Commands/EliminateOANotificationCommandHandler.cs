namespace DrabeVex.Application.Commands;

public class EliminateOANotificationCommandHandler(IMediator mediator) : IRequestHandler<EliminateOANotificationCommand>
{
    private readonly IMediator _mediator = mediator;

    public async Task Handle(EliminateOANotificationCommand request, CancellationToken cancellationToken)
    {
        // Forwards unchanged to EliminateOATaskCommand with the same user and to-do ids.
        await _mediator.Send(new EliminateOATaskCommand(request.UserId, request.TodoId), cancellationToken);
    }
}
