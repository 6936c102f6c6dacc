/*
 * Delays an action per key until calls stop. The first call for a key starts a one-shot timer, and
 * each later call while that timer exists pushes the firing back by the full delay and runs
 * skipAction instead. On firing, the action gets a fresh scope's services; then the key's timer is
 * removed and disposed and the scope is disposed, so the next call starts over.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex
{
    public abstract class DebounceHandler
    {
        /// <summary>
        /// Static, so every instance and subclass shares one key space.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Timer> _timers =
            new ConcurrentDictionary<string, Timer>();

        private readonly IServiceProvider _provider;
        private readonly int _debounceTimeMs = 5000;

        public DebounceHandler(IServiceProvider provider, int debounceMillSeconds = 5000)
        {
            _debounceTimeMs = debounceMillSeconds;
            _provider = provider;
        }

        /// <summary>
        /// A call with only the provider binds here, keeping the 5000 ms field default.
        /// </summary>
        public DebounceHandler(IServiceProvider provider)
        {
            _provider = provider;
        }

        public void Debounce(string key, Action<IServiceProvider> action, Action skipAction = null)
        {
            // With 5000 ms, calls at 0, 2 and 4 s run the action once near 9 s and skipAction
            // twice.
            if (_timers.TryGetValue(key, out var oldTimer))
            {
                oldTimer?.Change(_debounceTimeMs, Timeout.Infinite);
                skipAction?.Invoke();
                return;
            }

            // A fresh scope is created per scheduled run so the action gets its own scoped
            // services; the scope is disposed once the action has completed.
            var scope = _provider.CreateScope();
            var provider = scope.ServiceProvider;
            var timer = new Timer(_ =>
            {
                action.Invoke(provider);

                if (_timers.TryRemove(key, out var oldTimer))
                {
                    oldTimer.Dispose();
                }
                scope.Dispose();
            }, null, _debounceTimeMs, Timeout.Infinite);

            _ = _timers.TryAdd(key, timer);
        }

        public void Debounce(string key, Func<IServiceProvider, Task> action, Action skipAction = null)
        {
            if (_timers.TryGetValue(key, out var oldTimer))
            {
                oldTimer?.Change(_debounceTimeMs, Timeout.Infinite);
                skipAction?.Invoke();
                return;
            }

            var scope = _provider.CreateScope();
            var provider = scope.ServiceProvider;
            var timer = new Timer(async _ =>
            {
                // The key and scope are released only after the returned task completes.
                await action.Invoke(provider);

                if (_timers.TryRemove(key, out var oldTimer))
                {
                    oldTimer.Dispose();
                }
                scope.Dispose();
            }, null, _debounceTimeMs, Timeout.Infinite);

            _timers.TryAdd(key, timer);
        }
    }
}
