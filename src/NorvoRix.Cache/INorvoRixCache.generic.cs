namespace NorvoRix.Cache
{
    public interface INorvoRixCache<T>
    {
        /// <summary>
        /// Get cache value by key.
        /// </summary>
        T Get(string key);
        
        /// <summary>
        /// Get cache value asynchronously by key
        /// </summary>
        Task<T> GetAsync(string key);
        
        /// <summary>
        /// Get cache value by key, or add the value produced by the factory when missing.
        /// </summary>
        T GetOrAdd(string key, Func<Task<T>> valueFactory);

        /// <summary>
        /// Get cache value by key, or add the value produced by the factory when missing, asynchronously.
        /// </summary>
        Task<T> GetOrAddAsync(string key, Func<Task<T>> valueFactory);
        
        /// <summary>
        /// Set cache value by key with expiration.
        /// </summary>
        void Set(string key, T value, TimeSpan offset);

        /// <summary>
        /// Set cache value by key.
        /// </summary>
        void Set(string key, T value);

        /// <summary>
        /// Remove cache value by key.
        /// </summary>
        void Remove(string key);

        /// <summary>
        /// Reports whether an entry exists under the type-prefixed key.
        /// </summary>
        bool Exists(string key);
    }
}
