/*
 * Stores values in an IDistributedCache as UTF-8 JSON and reads them back by deserializing with
 * the same options. Writes go through Set with a sliding expiration. The get-or-add paths read
 * first, call the factory on a miss, then write the produced value back.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using Microsoft.Extensions.Caching.Distributed;

namespace NorvoRix.Cache
{
    public class NorvoRixDistributedCache : INorvoRixCache
    {
        private readonly IDistributedCache _cache;

        public NorvoRixDistributedCache(IDistributedCache cache)
        {
            _cache = cache;
        }

        /// <summary>
        /// Uses snake-case lower property names, leaves characters from every Unicode range
        /// unescaped, and writes cyclic references as null; readers must use these same settings to
        /// round-trip stored entries.
        /// </summary>
        private readonly JsonSerializerOptions _options = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
            ReferenceHandler = ReferenceHandler.IgnoreCycles
        };

        public T Get<T>(string key)
        {
            var data = _cache.Get(key);

            return data == null
                ? default!
                : JsonSerializer.Deserialize<T>(data, _options);
        }

        public void Remove(string key) => _cache.Remove(key);

        public void Set<T>(string key, T value, TimeSpan offset)
        {
            _cache.Set(key, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value, _options)),
                new DistributedCacheEntryOptions().SetSlidingExpiration(offset));
        }

        public void Set<T>(string key, T value)
        {
            // Defaults to a 365-day sliding window, so an entry that is read at least once a year
            // stays alive.
            Set(key, value, TimeSpan.FromDays(365));
        }

        public T GetOrAdd<T>(string key, Func<Task<T>> valueFactory)
        {
            var value = Get<T>(key);

            // For a value type, a missing key yields default(T), which is not null, so presence is
            // checked again: for a missing int key, Get returns 0 and Exists returns false.
            if (value != null && (!typeof(T).IsValueType || Exists(key))) return value;

            value = valueFactory().Result;

            if (value != null)
                Set(key, value);

            return value;
        }

        public bool Exists(string key)
        {
            return _cache.Get(key) != null;
        }

        public async Task<T> GetAsync<T>(string key)
        {
            var data = await _cache.GetAsync(key);

            // An empty payload is treated like a missing entry.
            if (data != null && data.Any())
            {
                return JsonSerializer.Deserialize<T>(data, _options);
            }

            return default!;
        }

        public async Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> valueFactory)
        {
            // Check if the key already exists
            var v = await GetAsync<T>(key);

            if (v != null && (!typeof(T).IsValueType || (await _cache.GetAsync(key))?.Length > 0)) return v;
            
            v = await valueFactory();

            if (v != null)
                Set(key, v);
            
            return v;
        }
    }
}
