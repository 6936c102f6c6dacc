/*
 * Keeps values in a per-instance string-keyed dictionary where Set overwrites by key. Get casts
 * the stored object to T and returns FastMapTo's result, or default when the key is absent.
 */
using DrabeVex.Application.Mappings;

namespace DrabeVex.Models
{
    public class ScopeShareData
    {
        private readonly Dictionary<string, object> _dic;

        public ScopeShareData()
        {
            _dic = [];
        }

        public T? Get<T>(string key)
        {
            if (_dic.ContainsKey(key))
            {
                T value = (T)_dic[key];
                return (T)value.FastMapTo<T, T>();
            }
            return default;
        }

        public void Set<T>(string key, T value)
        {
            _dic[key] = value!;
        }

        public bool ContainsKey(string key)
        {
            return _dic.ContainsKey(key);
        }
    }
}
