// A stand-in for the package Mapster.Async, which isn't served here,
// with just the members the program calls. Mapster itself does the mapping.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mapster;

public static class TypeAdapterAsyncExtensions
{
    private const string PendingKey = "Mapster.Async.AfterMappingSteps";

    // Registers an asynchronous step to run after a TSource -> TDestination mapping, on the object
    // the mapping returns. Mapster calls it where it calls AfterMapping actions (so for the source
    // types and nested mappings its own rules pick); under AdaptToTypeAsync the step is queued and
    // awaited there. A mapping made some other way runs the step to completion on the spot.
    public static TypeAdapterSetter<TSource, TDestination> AfterMappingAsync<TSource, TDestination>(
        this TypeAdapterSetter<TSource, TDestination> setter, Func<TSource, TDestination, Task> action)
    {
        return setter.AfterMapping((source, destination) =>
        {
            if (MapContext.Current is MapContext context
                && context.Parameters.TryGetValue(PendingKey, out var queued) && queued is List<Func<Task>> pending)
                pending.Add(() => action(source, destination));
            else
                action(source, destination).GetAwaiter().GetResult();
        });
    }

    // Maps the builder's source to TDestination, then awaits the asynchronous after-mapping steps
    // of that mapping, in the order Mapster reached them. Mapping and steps share one MapContext
    // that carries the builder's parameters, so a ServiceMapper's services can be had in the steps
    // through TypeAdapterExtensions.GetService<T>(MapContext.Current).
    public static async Task<TDestination> AdaptToTypeAsync<TDestination>(this IAdapterBuilder builder)
    {
        // A context of its own, so that steps of an enclosing mapping are not mixed in.
        using var scope = new MapContextScope(true);
        foreach (var parameter in builder.Parameters) scope.Context.Parameters[parameter.Key] = parameter.Value;
        var pending = new List<Func<Task>>();
        scope.Context.Parameters[PendingKey] = pending;

        var result = builder.AdaptToType<TDestination>();

        // A step may map again and so queue more steps: they run too.
        for (var i = 0; i < pending.Count; i++) await pending[i]();
        return result;
    }
}
