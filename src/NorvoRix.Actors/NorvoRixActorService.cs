/*
 * Resolves actor PIDs by type. Each actor, or each consistent-hash router group, is created once
 * and its PID is cached under the type's full name. Sends and requests then go through the root
 * context. MediatR traffic goes to MediatorActor, which is asked for with ten replicas, and
 * messages that are not IActorHash are wrapped in MediatRMessage. ActorResult replies are
 * unwrapped into values or rethrown exceptions.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using Proto;
using Proto.DependencyInjection;
using Proto.Router;

namespace NorvoRix.Actors;

public class NorvoRixActorService : INorvoRixActorService
{
    private readonly ILogger<NorvoRixActorService> _logger;
    private readonly ActorSystem _context;
    private const int TIMEOUT_SECONDS = 120;
    public IRootContext Root => _context.Root;

    /// <summary>
    /// This flag is static, so only one creation runs at a time across all service instances; 1
    /// means a creation is in progress.
    /// </summary>
    private static int usingResource = 0;

    /// <summary>
    /// Entries are keyed by type full name, so the replica count matters only on the first call for
    /// that type.
    /// </summary>
    private readonly Dictionary<string, PID> _pidDicts = [];

    public NorvoRixActorService(ActorSystem factor, ILogger<NorvoRixActorService> logger)
    {
        _context = factor;
        _logger = logger;
        // Each dead letter is logged with its sender, target and message type.
        _context.EventStream.Subscribe<DeadLetterEvent>(dl =>
        {
            _logger.LogError($"DeadLetter from {dl.Sender} to {dl.Pid} : {dl.Message.GetType().Name} = '{dl.Message}'");
        });
    }

    private PID AddKey(string key, Func<PID> getValue)
    {
        if (TryGetPid(key, out var existing))
        {
            return existing;
        }

        // Only the caller that flips the flag from 0 to 1 creates the actor. The dictionary is
        // checked again because another caller may have added the PID in the meantime.
        if (Interlocked.Exchange(ref usingResource, 1) == 0)
        {
            try
            {
                if (!TryGetPid(key, out var pid))
                {
                    pid = getValue();
                    lock (_pidDicts)
                    {
                        _pidDicts[key] = pid;
                    }
                }
                return pid;
            }
            finally
            {
                Interlocked.Exchange(ref usingResource, 0);
            }
        }

        // A caller that did not get the flag waits 10 ms and retries. It finds the cached PID on
        // the next pass if the winner created the same key.
        Thread.Sleep(10);
        return AddKey(key, getValue);
    }

    private bool TryGetPid(string key, out PID pid)
    {
        lock (_pidDicts)
        {
            return _pidDicts.TryGetValue(key, out pid!);
        }
    }

    private Props GetActorProps<T>(IContext? context = null) where T : IActor
    {
        return context == null ? _context.DI().PropsFor<T>() : context.System.DI().PropsFor<T>();
    }
    public PID GetChildActor<T>(IContext? context = null, int replicas = 1) where T : IActor
    {
        var typeName = typeof(T).FullName;
        if (TryGetPid(typeName, out var cached))
        {
            return cached;
        }

        if (context.Children == null || context.Children.Count == 0)
        {
            return AddKey(typeName, () =>
            {
                // Spawns the requested number of replicas as children of the context, then spawns
                // a consistent-hash group over them as another child.
                var cluster = Enumerable.Range(0, replicas).Select(_ => context.Spawn(context.System.DI().PropsFor<T>())).ToArray();
                var supervisionProps = RouterExtensions.NewConsistentHashGroup(context, cluster);
                return context.Spawn(supervisionProps);
            });
        }
        return AddKey(typeName, () =>
        {
            var cluster = Enumerable.Range(0, replicas).Select(_ => context.Spawn(context.System.DI().PropsFor<T>())).ToArray();
            var supervisionProps = RouterExtensions.NewConsistentHashGroup(context, cluster);
            return context.Spawn(supervisionProps);
        });
    }

    public PID GetActor<T>(int replicas = 1) where T : IActor
    {
        var typeName = typeof(T).FullName;
        if (TryGetPid(typeName, out var cached))
        {
            return cached;
        }
        // A single replica is spawned directly, with no router in front of it.
        if (replicas == 1)
        {
            return AddKey(typeName, () =>
            {
                Props props = GetActorProps<T>();
                return Root.Spawn(props);
            });
        }

        return AddKey(typeName, () =>
        {
            // Each replica is a separate root actor; the PID that gets cached is the router group
            // spawned over them.
            var cluster = Enumerable.Range(0, replicas).Select(_ => Root.Spawn(GetActorProps<T>())).ToArray();
            var supervisionProps = RouterExtensions.NewConsistentHashGroup(Root, cluster);
            return Root.Spawn(supervisionProps);
        });
    }

    /// <summary>
    /// An ActorResult reply is unwrapped to its Result, or its Exception is thrown; any other
    /// reply is cast straight to TResult.
    /// </summary>
    public async Task<TResult> RequestAsync<T, TResult>(object message) where T : IActor
    {
        PID actor = GetActor<T>();
        var result = await _context.Root.RequestAsync<object>(actor, message, TimeSpan.FromSeconds(TIMEOUT_SECONDS));
        if (result is ActorResult ar)
        {
            if (ar.Exception != null) throw ar.Exception;
            // The dynamic conversion turns the object result into TResult at runtime.
            return (dynamic?)ar.Result;
        }
        return (TResult)result;
    }

    public async Task RequestAsync<T>(object message) where T : IActor
    {
        PID actor = GetActor<T>();
        var result = await _context.Root.RequestAsync<object>(actor, message, TimeSpan.FromSeconds(TIMEOUT_SECONDS));
        // Only an exception carried in an ActorResult is surfaced; any other reply is ignored.
        if (result is ActorResult { Exception: not null } ar) throw ar.Exception;
    }

    public void Send<T>(object message) where T : IActor
    {
        PID actor = GetActor<T>();
        _context.Root.Send(actor, message);
    }

    public void Publish(INotification notification)
    {
        var actor = GetActor<MediatorActor>(10);
        if (notification is IActorHash)
        {
            _context.Root.Send(actor, notification);
        }
        else
        {
            // The wrapper supplies a hash key taken from the notification's type name.
            _context.Root.Send(actor, new MediatRMessage(notification));
        }
    }

    public void Send(IBaseRequest cmd)
    {
        var actor = GetActor<MediatorActor>(10);
        if (cmd is IActorHash)
        {
            _context.Root.Send(actor, cmd);
        }
        else
        {
            _context.Root.Send(actor, new MediatRMessage(cmd));
        }
    }

    public async Task<TResp?> RequestAsync<TResp>(IRequest<TResp> message)
    {
        var actor = GetActor<MediatorActor>(10);
        ActorResult? result = null;
        if (message is IActorHash)
        {
            // No timeout is passed here, unlike in the actor-typed overloads.
            result = await _context.Root.RequestAsync<ActorResult>(actor, message);
        }
        else
        {
            result = await _context.Root.RequestAsync<ActorResult>(actor, new MediatRMessage(message));
        }
        // A null reply yields default; otherwise Result is converted to TResp at runtime.
        return (dynamic?)result?.Result;
    }
}
