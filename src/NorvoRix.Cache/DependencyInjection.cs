/*
 * Wires the cache abstractions into dependency injection, backed either by in-process memory or by
 * Redis through IDistributedCache. Each method registers both the untyped and the open generic
 * interfaces as singletons, so if both methods are called, the later registrations are the ones
 * resolved by default.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Caching.StackExchangeRedis;
using Microsoft.Extensions.DependencyInjection;

namespace NorvoRix.Cache
{
    public static class DependencyInjection
    {
        public static IServiceCollection AddNorvoRixMemoryCache(this IServiceCollection services, Action<MemoryCacheOptions> options)
        {
            // NorvoRixMemoryCache instances read these options through IOptions when they build
            // their own MemoryCache.
            services.AddOptions<MemoryCacheOptions>().Configure(options);
            services.AddSingleton<INorvoRixCache, NorvoRixMemoryCache>();
            // Open generic registration: each INorvoRixCache<T> resolves to its own singleton,
            // which builds a separate MemoryCache.
            services.AddSingleton(typeof(INorvoRixCache<>), typeof(NorvoRixMemoryCache<>));

            return services;
        }

        public static IServiceCollection AddNorvoRixRedisCache(this IServiceCollection services, Action<RedisCacheOptions> options)
        {
            services.AddStackExchangeRedisCache(options);

            services.AddSingleton<INorvoRixCache, NorvoRixDistributedCache>();
            services.AddSingleton(typeof(INorvoRixCache<>), typeof(NorvoRixDistributedCache<>));

            return services;
        }
    }
}
