/*
 * Computes property-level differences between two objects of one type, or between two lists whose
 * items are matched by a caller-supplied key. DiffHelper builds a DiffOptions<T> from the caller's
 * callback and passes each pair to a DiffHandler<T>. The handler asks AnyDiff for raw differences
 * and keeps only properties of T not marked DifferIgnore. It labels them with their Description
 * text where present and drops pairs whose final values compare equal.
 */
using AnyDiff;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace NorvoRix.Diffs
{
    public class DiffHelper
    {
        public static IEnumerable<DiffModel> GetObjectDiffs<T>(T current, T prev, Action<DiffOptions<T>> getOptions = null)
        {
            // The false argument makes GetKey optional here, so each DiffModel.Id is empty when no
            // GetKey is given.
            var opts = DiffOptions<T>.New(getOptions, false);

            var handler = new DiffHandler<T>();
            return handler.GetDiffs(current, prev, opts);
        }

        public static DiffModelData GetListDiffs<T>(IEnumerable<T> newList, IEnumerable<T> oldList, Action<DiffOptions<T>> getOptions)
        {
            // Passing true makes New throw ArgumentNullException when GetKey is unset, since list
            // items are matched only by key.
            var options = DiffOptions<T>.New(getOptions, true);

            var result = new DiffModelData();

            var oldDict = new Dictionary<string, T>();

            var handler = new DiffHandler<T>();

            foreach (var m in oldList)
            {
                var k = options.GetKey(m);
                // Indexer assignment means a later old item with the same key replaces the earlier
                // one instead of throwing.
                oldDict[k] = m;
            }

            foreach (var item in newList)
            {
                var key = options.GetKey(item);
                if (oldDict.ContainsKey(key))
                {
                    var old = oldDict[key];

                    result.UpdateList.AddRange(handler.GetDiffs(item, old, options));
                }
                else
                {
                    // No old item has this key, so the item is diffed against default(T) and its
                    // properties that differ land in AddList.
                    result.AddList.AddRange(handler.GetDiffs(item, default, options));
                }
            }

            // Deferred query: GetKey runs over newList again for each old item tested below.
            var newContentKeys = newList.Select(m => options.GetKey(m));
            var notExistsObs = oldList.Where(m => !newContentKeys.Contains(options.GetKey(m)));
            foreach (var m in notExistsObs)
            {
                // The removed item is passed as current, so its values appear in NewContent and
                // the default's values in OldContent.
                result.RemoveList.AddRange(handler.GetDiffs(m, default, options));
            }

            return result;
        }
    }

    /// <summary>
    /// GetListDiffs reuses one instance for all items; the constructor caches a display name for
    /// each non-ignored public property of T.
    /// </summary>
    internal class DiffHandler<T>
    {
        private readonly Dictionary<string, string> _namesDict;
        private readonly DiffOptions _options;

        public DiffHandler()
        {
            _options = new DiffOptions();
            _options.AttributeIgnoreList.Add(typeof(DifferIgnoreAttribute));

            _namesDict = new Dictionary<string, string>();
            foreach (var item in typeof(T).GetProperties())
            {
                var dd = item.GetCustomAttributes();
                if (!dd.Any(t => t.GetType() == typeof(DifferIgnoreAttribute)))
                {
                    var nameAttr = dd.FirstOrDefault(t => t.GetType() == typeof(DescriptionAttribute));
                    _namesDict.Add(item.Name, nameAttr == null ? item.Name : (nameAttr as DescriptionAttribute)?.Description);
                }
            }
        }

        public IEnumerable<DiffModel> GetDiffs(T current, T prev, DiffOptions<T> diffOpts)
        {
            var result = new List<DiffModel>();

            // Equal DiffCode values on both sides return no diffs; if either side is null the
            // pattern fails and the full comparison runs.
            if (current is IDiffCode c_dc && prev is IDiffCode p_dc)
            {
                if (c_dc != null && p_dc != null &&
                    c_dc.DiffCode == p_dc.DiffCode)
                {
                    return result;
                }
            }

            var prefix = diffOpts.GetPrefix == null ? string.Empty : diffOpts.GetPrefix(current);
            var objId = diffOpts.GetKey == null ? string.Empty : diffOpts.GetKey(current);

            var diffs = AnyDiff.AnyDiff.Diff(current, prev, 3, (ComparisonOptions)1287, _options);
            foreach (var diff in diffs)
            {
                var name = diff.Property;
                // Only differences on properties cached in _namesDict are reported, which also
                // leaves out DifferIgnore ones.
                if (_namesDict.ContainsKey(name))
                {
                    // Id and Prefix are fixed for this call, so this keeps one entry per Property.
                    if (!result.Any(p => p.Id == objId && p.Prefix == prefix && p.Property == diff.Property))
                    {
                        var namePorp = diffOpts.GetPropName == null ? _namesDict[name] : diffOpts.GetPropName(current, diff.Property);
                        // A null result from GetPropValue falls back to AnyDiff's LeftValue for
                        // current or RightValue for prev, and a blank GetPropName result falls
                        // back to the cached name.
                        result.Add(new DiffModel
                        {
                            Id = objId,
                            Prefix = prefix,
                            Property = diff.Property,
                            PropertyName = string.IsNullOrWhiteSpace(namePorp) ? _namesDict[name] : namePorp,
                            NewContent = diffOpts.GetPropValue == null || current == null ? diff.LeftValue : diffOpts.GetPropValue(current, diff.Property) ?? diff.LeftValue,
                            OldContent = diffOpts.GetPropValue == null || prev == null ? diff.RightValue : diffOpts.GetPropValue(prev, diff.Property) ?? diff.RightValue,
                        });
                    }
                }
            }

            // Drops entries whose final values are equal, for example when GetPropValue maps two
            // different raw values to the same text.
            return result.Where(item => !IsObjectEqual(item.OldContent, item.NewContent)).ToList();
        }

        private static bool IsObjectEqual(object item1, object item2)
        {
            if (item1 == null && item2 == null)
            {
                return true;
            }
            else if (item1 != null && item2 != null)
            {
                return item1.Equals(item2);
            }
            else
            {
                // Exactly one side is null here and null reads as empty, so null vs "" counts as
                // equal while null vs 0 ("" vs "0") does not.
                return GetObjectString(item1) == GetObjectString(item2);
            }
        }

        private static string GetObjectString(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            return obj.ToString();
        }
    }
}
