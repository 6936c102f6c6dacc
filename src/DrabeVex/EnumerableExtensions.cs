/*
 * Null-tolerant sequence checks, joining to text, and sorted dictionary building over any
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeVex
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Any reads at most one item, but a lazy sequence still runs up to that item.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T>? list)
        {
            return list is null || !list.Any();
        }

        public static bool IsNotNullAndEmpty<T>(this IEnumerable<T>? list) => !list.IsNullOrEmpty();

        /// <summary>
        /// The items joined by the separator; nothing gives an empty text.
        /// </summary>
        public static string Join<T>(this IEnumerable<T>? list, string separator) => string.Join(separator, list ?? Enumerable.Empty<T>());

        /// <summary>
        /// Goes through a Dictionary first, so a duplicate key throws ArgumentException before any
        /// sorting.
        /// </summary>
        public static SortedDictionary<TKey, TValue> ToSortedDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
            => new SortedDictionary<TKey, TValue>(source.ToDictionary(keySelector, valueSelector));
    }
}
