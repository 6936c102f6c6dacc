/*
 * Typed in-process cache: each closed T gets its own singleton with a separate MemoryCache, and
 * every key is prefixed with the lowercased type name through GetKey. Values are stored as objects
 * without serialization, and the async methods return already completed tasks from the synchronous
 * calls.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace NorvoRix.Cache
{
    public class NorvoRixMemoryCache<T> : INorvoRixCache<T>
    {
        private readonly MemoryCache _cache;

        public NorvoRixMemoryCache(IOptions<MemoryCacheOptions> opt)
        {
            _cache = new MemoryCache(opt);
        }

        private string GetKey(string key) => _keyPrefix + "_" + key;

        private string _keyPrefix = typeof(T).Name.ToLower();

        public T Get(string key)
        {
            return _cache.TryGetValue(GetKey(key), out T data) ? data : default!;
        }

        public Task<T> GetAsync(string key)
        {
            return Task.FromResult(Get(key));
        }

        public void Remove(string key) => _cache.Remove(GetKey(key));

        public void Set(string key, T value, TimeSpan offset)
        {
            _cache.Set(GetKey(key), value, offset);
        }

        public void Set(string key, T value)
        {
            Set(key, value, TimeSpan.FromDays(365));
        }

        public T GetOrAdd(string key, Func<Task<T>> valueFactory)
        {
            if (_cache.TryGetValue(GetKey(key), out T data))
                return data;

            // The factory is awaited through Result on the caller's thread; null results are
            // returned without being stored.
            var value = valueFactory().Result;

            if (value != null)
                Set(key, value);

            return value;
        }
        
        public Task<T> GetOrAddAsync(string key, Func<Task<T>> valueFactory)
        {
            // GetOrAdd runs to completion, factory included, before this task is created.
            return Task.FromResult(GetOrAdd(key, valueFactory));
        }

        public bool Exists(string key)
        {
            return _cache.TryGetValue(GetKey(key), out _);
        }
    }
}
