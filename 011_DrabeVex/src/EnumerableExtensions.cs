using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeVex
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T>? list)
        {
            // Null or empty both give true; Any enumerates at most one element.
            return list is null || !list.Any();
        }

        public static SortedDictionary<TKey, TValue> ToSortedDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
            => new SortedDictionary<TKey, TValue>(source.ToDictionary(keySelector, valueSelector));
    }
}
