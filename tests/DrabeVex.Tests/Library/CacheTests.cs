/*
 * Checks the memory cache that AddNorvoRixMemoryCache registers. An entry with no expiry stays,
 * and one with a 50 ms expiry is gone after the 200 ms wait. GetOrAddAsync runs its factory only
 * on a miss, so the second call returns the first value. Remove deletes an entry.
 */
using Microsoft.Extensions.DependencyInjection;
using NorvoRix.Cache;

namespace DrabeVex.Tests.Library;

public class CacheTests
{
    [Fact]
    public async Task The_memory_cache_keeps_entries_until_they_expire_or_are_removed()
    {
        var cache = new ServiceCollection().AddNorvoRixMemoryCache(_ => { }).BuildServiceProvider().GetRequiredService<INorvoRixCache>();

        cache.Set("kept", 42);
        cache.Set("short", "x", TimeSpan.FromMilliseconds(50));
        var calls = 0;
        var added = await cache.GetOrAddAsync("added", () => { calls++; return Task.FromResult("made"); });
        var again = await cache.GetOrAddAsync("added", () => { calls++; return Task.FromResult("made again"); });
        await Task.Delay(200);

        Assert.Equal(42, cache.Get<int>("kept"));
        Assert.Equal(("made", "made", 1), (added, again, calls));
        Assert.False(cache.Exists("short"));
        cache.Remove("kept");
        Assert.False(cache.Exists("kept"));
    }
}
