/*
 * Keeps values in a private MemoryCache built from the configured options and stores objects
 * directly, without serialization; the async methods wrap the synchronous ones in completed tasks.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace NorvoRix.Cache
{
    public class NorvoRixMemoryCache : INorvoRixCache
    {
        private readonly MemoryCache _cache;

        public NorvoRixMemoryCache(IOptions<MemoryCacheOptions> opt)
        {
            _cache = new MemoryCache(opt);
        }

        public T Get<T>(string key)
        {
            // A stored value that is not a T reads as a miss and returns default.
            return _cache.TryGetValue(key, out T data) ? data : default!;
        }

        public void Remove(string key) => _cache.Remove(key);

        public void Set<T>(string key, T value, TimeSpan offset)
        {
            // This overload sets an absolute expiration relative to now, unlike the sliding
            // expiration of the distributed cache.
            _cache.Set(key, value, offset);
        }

        public void Set<T>(string key, T value)
        {
            _cache.Set(key, value, TimeSpan.FromDays(365));
        }

        public T GetOrAdd<T>(string key, Func<Task<T>> valueFactory)
        {
            if (_cache.TryGetValue(key, out T data))
                return data;

            var value = valueFactory().Result;

            if (value != null)
                Set(key, value);

            return value;
        }

        public bool Exists(string key)
        {
            // Uses the object overload, so it reports true for an entry of any type, even where
            // Get<T> would miss.
            return _cache.TryGetValue(key, out _);
        }
        
        public Task<T> GetAsync<T>(string key)
        {
            return Task.FromResult(Get<T>(key));
        }
        
        public Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> valueFactory)
        {
            return Task.FromResult(GetOrAdd(key, valueFactory));
        }
    }
}
