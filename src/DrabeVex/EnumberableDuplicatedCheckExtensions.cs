/*
 * Checks imported rows for duplicate keys and reports each duplicated key as an error. One
 * overload appends a single message per key to a flat list. The other files a message under the
 * row number of the key's first occurrence. Both first compare the count of distinct keys with the
 * row count, and group only when the two differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeVex.Models;

namespace DrabeVex;

public static class EnumberableDuplicatedCheckExtensions
{
    public static void CheckDuplicatedRows<T>(this IEnumerable<T> models, Func<T, string> getKey, string keyName, List<string> errors) where T : ExcelImportModel
    {
        if (models is null || !models.Any())
        {
            return;
        }
        if (models.Select(getKey).Distinct().Count() != models.Count())
        {
            var duplicates = models.Where(x => getKey.Invoke(x).IsNotNullAndEmpty())
                .GroupBy(getKey)
                .Where(x => x.Count() > 1)
                .Select(x => $"第{string.Join("、", x.Select(r => r.No))}行{keyName}重复，{keyName}不允许有重复数据")
                .ToList();
            errors.AddRange(duplicates);
        }
    }

 

    public static void CheckDuplicatedRows<T>(this IEnumerable<T> models, Func<T, string> getKey, string keyName,
        IDictionary<int, string[]> errors)
        where T : ExcelImportModel
    {
        if (models is null || !models.Any())
        {
            return;
        }
        if (models.Select(getKey).Distinct().Count() != models.Count())
        {
            var duplicates = models.Where(x => getKey.Invoke(x).IsNotNullAndEmpty())
                .GroupBy(getKey)
                .Where(x => x.Count() > 1);
            foreach (var keyGroupRows in duplicates.Select(x => x.Select(x => x)))
            {
                // The message goes under the lowest row number. For example, rows 3, 9 and 7
                // sharing a key give errors[3] "与第 7、9 行…", with the other rows sorted.
                var firstRow = keyGroupRows.Min(x => x.No);
                var sameRows = keyGroupRows.Where(i => i.No != firstRow).Select(x => x.No).OrderBy(r => r);
                var msg = $"与第 {string.Join("、", sameRows)} 行{keyName}重复，{keyName}不允许有重复数据";
                // Messages already filed for that row are kept, and the new one is appended after
                // them.
                if (errors.ContainsKey(firstRow))
                {
                    errors[firstRow] = errors[firstRow].Append(msg).ToArray();
                }
                else
                {
                    errors[firstRow] = [msg];
                }
            }
        }
    }
}
