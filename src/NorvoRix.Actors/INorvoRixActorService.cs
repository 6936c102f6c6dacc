/*
 * Sends to, requests from and spawns actors by type. It also has overloads that take MediatR
 * requests and notifications instead of a target actor.
 */
using MediatR;
using Proto;
using Proto.Router;

namespace NorvoRix.Actors;

public interface INorvoRixActorService
{
    void Send(IBaseRequest cmd);
    void Publish(INotification notification);
    Task<TResult> RequestAsync<T,TResult>(object message) where T : IActor;
    Task RequestAsync<T>(object message) where T : IActor;
    Task<TResp?> RequestAsync<TResp>(IRequest<TResp> message);
    void Send<T>(object message) where T : IActor;
    PID GetChildActor<T>(IContext? context = null, int replicas = 1) where T : IActor;
    IRootContext Root { get; }
}
