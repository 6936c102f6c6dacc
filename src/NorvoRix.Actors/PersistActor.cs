/*
 * Base actor that writes each incoming message, other than Started or RecoverEvent, to the event
 * store before handling it. After handling, it deletes the stored events up to that message's
 * index. On Started, it reads back the events still stored for this ActorId and applies them.
 * Persisting calls ApplyEvent, which runs the subclass's OnApply.
 */
using System.Reflection;
using Microsoft.Extensions.Logging;
using Proto;
using Proto.Persistence;
using NorvoRix.Persistence;

namespace NorvoRix.Actors;

public abstract class PersistActor : IActor
{
    private readonly IActorProvider _provider;
    private readonly ILogger _logger;
    private IContext? Context { get; set; }
    public string ActorId => $"{_hostName}_{Context.Actor.GetType().Name}_{Context.Self.Id}";
    private readonly string _hostName;
    private ActorPersistence? _persistence;

    protected PersistActor(IActorProvider provider, ILogger logger)
    {
        _provider = provider;
        _logger = logger;
        _hostName = Assembly.GetEntryAssembly().FullName?.Split(',')[0] ?? "";
    }

    public abstract Task OnApply(object message, IContext context);

    private void ApplyEvent(Event evt, IContext context)
    {
        // This blocks because ActorPersistence calls it through a synchronous callback. Deletion
        // up to and including this index happens only after OnApply finishes.
        OnApply(evt.Data, context).Wait();
        _persistence!.DeleteEventsAsync(evt.Index).Wait();
    }

    public async Task ReceiveAsync(IContext context)
    {
        Context ??= context;
        _logger.LogInformation("{actor}-{pid} {@message}", context.Actor.GetType().Name, context.Self.Id, context.Message);
        _persistence ??= ActorPersistence.WithEventSourcing(_provider, ActorId, evt => ApplyEvent(evt, context));
        try
        {
            switch (context.Message)
            {
                case Started:
                    await _persistence!.RecoverStateAsync();
                    break;
                case RecoverEvent evt:
                    ApplyEvent(evt, context);
                    break;
                default:
                    await _persistence!.PersistEventAsync(context.Message!);
                    break;
            }
        }
        catch (Exception ex)
        {
            // An InvalidOperationException is dropped without any record. Other exceptions are
            // saved and logged, and the actor carries on with its next message.
            if (ex is not InvalidOperationException)
            {
                await _provider.SaveErrorAsync(ActorId, context.Message!, ex);
                _logger.LogError("actor 命令执行出错: {@ex}", ex);
            }
        }
    }
}
