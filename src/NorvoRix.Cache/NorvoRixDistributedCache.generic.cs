/*
 * Typed counterpart of the distributed cache: each instance serves one T and stores its values as
 * UTF-8 JSON under keys prefixed with the lowercased type name. Every public method maps the
 * caller's key through GetKey before touching IDistributedCache. The GetOrAdd paths write factory
 * results back with the one-year sliding default.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using Microsoft.Extensions.Caching.Distributed;

namespace NorvoRix.Cache
{
    public class NorvoRixDistributedCache<T> : INorvoRixCache<T>
    {
        private readonly IDistributedCache _cache;

        public NorvoRixDistributedCache(IDistributedCache cache)
        {
            _cache = cache;
        }

        /// <summary>
        /// With T named UserProfile and key "42", the stored key becomes "userprofile_42", so types
        /// with different names can reuse a key without clashing.
        /// </summary>
        private string GetKey(string key) => _keyPrefix + "_" + key;

        private string _keyPrefix = typeof(T).Name.ToLower();

        private readonly JsonSerializerOptions _options = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
            ReferenceHandler = ReferenceHandler.IgnoreCycles
        };

        public T Get(string key)
        {
            var data = _cache.Get(GetKey(key));

            return data != null ? JsonSerializer.Deserialize<T>(data, _options) : default!;
        }

        public void Remove(string key) => _cache.Remove(GetKey(key));

        public void Set(string key, T value, TimeSpan offset)
        {
            _cache.Set(GetKey(key), Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value, _options)),
                new DistributedCacheEntryOptions().SetSlidingExpiration(offset));
        }

        public void Set(string key, T value)
        {
            Set(key, value, TimeSpan.FromDays(365));
        }

        public T GetOrAdd(string key, Func<Task<T>> valueFactory)
        {
            var v = Get(key);

            // For a value type, default(T) is non-null, so a returned value must be confirmed; a
            // missing double key gives 0.0, then fails Exists, which sends control to the factory.
            if (v != null && (!typeof(T).IsValueType || Exists(key))) return v;

            v = valueFactory().Result;

            if (v != null)
                Set(key, v);

            return v;
        }

        public bool Exists(string key)
        {
            return _cache.Get(GetKey(key)) != null;
        }
        
        public async Task<T> GetAsync(string key)
        {
            var data = await _cache.GetAsync(GetKey(key));

            if (data != null && data.Any())
            {
                return JsonSerializer.Deserialize<T>(data, _options);
            }

            return default!;
        }

        public async Task<T> GetOrAddAsync(string key, Func<Task<T>> valueFactory)
        {
            // Check if the key already exists
            var v = await GetAsync(key);

            if (v != null && (!typeof(T).IsValueType || (await _cache.GetAsync(GetKey(key)))?.Length > 0)) return v;
            
            v = await valueFactory();

            // Null factory results are returned but never stored, so the factory runs again on the
            // next call.
            if (v != null)
                Set(key, v);
            
            return v;
        }
    }
}
