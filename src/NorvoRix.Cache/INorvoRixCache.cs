/*
 * Untyped cache contract whose methods take the value type per call; implementations store under
 * the caller's key unchanged.
 */
namespace NorvoRix.Cache
{
    public interface INorvoRixCache
    {
        T Get<T>(string key);
        Task<T> GetAsync<T>(string key);
        T GetOrAdd<T>(string key, Func<Task<T>> valueFactory);
        Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> valueFactory);
        void Set<T>(string key, T value, TimeSpan offset);
        void Set<T>(string key, T value);
        void Remove(string key);

        bool Exists(string key);
    }
}
