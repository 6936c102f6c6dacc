/*
 * Answers id and code queries. GetNewCodesQuery, GetNewIdQuery and GetNewCodeQuery are sent
 * through the mediator, and any other message gets a new ObjectId string. Every message gets one
 * ActorResult reply, holding either the value or the exception thrown.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using MediatR;
using Proto;

namespace DrabeVex.Actors;

public class TaskIdActor(ILogger<TaskIdActor> logger, IMediator mediator, IActorProvider provider)
    : PersistActor(provider, logger)
{
    private readonly ILogger<TaskIdActor> _logger = logger;
    private readonly IMediator _mediator = mediator;


    public override async Task OnApply(object message, IContext context)
    {
        var result = new ActorResult();
        _logger.LogInformation("{actor} 开始处理任务ID {@message}", ActorId, message);

        try
        {
            result.Result = message switch
            {
                GetNewCodesQuery query => await _mediator.Send(query),
                GetNewIdQuery query => await _mediator.Send(query),
                GetNewCodeQuery query => await _mediator.Send(query),
                _ => ObjectId.NewId().ToString()
            };
        }
        catch (Exception ex)
        {
            // A refused query (a count out of range) goes back in the reply, as the other actors do.
            result.Exception = ex;
        }

        // Responding after the try block means a failure still gets a reply, so a caller waiting
        // on the actor is not left without an answer.
        context.Respond(result);

        _logger.LogInformation("{actor} 完成处理任务ID", ActorId);
    }
}
