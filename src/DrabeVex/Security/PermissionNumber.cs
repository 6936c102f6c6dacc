/*
 * Bit-mask helpers for a flag enum T. For each T, the static class caches the PermissionKind from
 * T's attribute and a sorted map from each member's integer value to its Description text, falling
 * back to the member name. Permissions are bits of an Int32: membership is a bitwise AND test,
 * adding is OR and removing is AND with the complement. The static state is built once per T on
 * first use and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace DrabeVex.Security
{
    public static class PermissionNumber<T> where T : struct, IConvertible
    {
        static PermissionNumber()
        {
            // Skips a member named None and maps every other enum member's value to its label.
            // Members of Read=1 and Write=2, with a Description on Write only, give 1→"Read" and
            // 2→that description.
            PermissionItems = typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public)
                .Where(w => w.Name != "None")
                .Select(s => new KeyValuePair<int, string>(
                    Convert.ToInt32(System.Enum.Parse(typeof(T), s.Name)),
                   (s.GetCustomAttributes().FirstOrDefault(f => f is DescriptionAttribute) as DescriptionAttribute)?.Description ?? s.GetValue(null).ToString()))
                .OrderBy(o => o.Key)
                .ToSortedDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// _kindAttr is set by a field initializer, which runs before the static constructor body
        /// even though the field is declared last. It is null when T has no
        /// PermissionKindAttribute.
        /// </summary>
        public static PermissionKind PermissionKind => _kindAttr.Kind;

        public static SortedDictionary<int, string> PermissionItems { get; }

        public static Int32 GetPermissionNumber(T permission)
        {
            return Convert.ToInt32(permission);
        }

        public static Int32 GetPermissionNumber(IEnumerable<T> permissions)
        {
            // Aggregate has no seed, so an empty sequence throws InvalidOperationException; values
            // 1 and 4 give 5.
            return permissions.Select(p => GetPermissionNumber(p)).Aggregate((p1, p2) => p1 | p2);
        }

        /// <summary>
        /// The listed permissions that the number grants (any of their bits set, as HasPermission checks).
        /// </summary>
        public static IEnumerable<T> GetPermissions(Int32 num)
            => PermissionItems.Keys.Where(k => (k & num) != 0).Select(k => (T)Enum.ToObject(typeof(T), k)).ToArray();

        public static Boolean HasPermission(Int32 num, T permission)
        {
            var permissionNum = GetPermissionNumber(permission);
            // True when any of the permission's bits is set in num, so a member valued 3 passes
            // when only 1 is granted.
            return (permissionNum & num) != 0;
        }

        public static Int32 AddPermission(Int32 permission_num, T permission)
        {
            var perNum = GetPermissionNumber(permission);

            // A mask of 1 with a permission valued 4 becomes 5, and adding a bit that is already
            // set leaves the mask unchanged.
            return perNum | permission_num;
        }

        /// <summary>
        /// Seeded with the current mask, so an empty list returns it unchanged.
        /// </summary>
        public static Int32 AddPermissions(Int32 permission_num, IEnumerable<T> permissions)
            => permissions.Select(p => GetPermissionNumber(p)).Aggregate(permission_num, (p1, p2) => p1 | p2);

        /// <summary>
        /// Clears the permission's bits: 7 with 2 removed gives 5, and removing an absent bit
        /// changes nothing.
        /// </summary>
        public static Int32 RemovePermission(Int32 permission_num, T permission)
             => ~GetPermissionNumber(permission) & permission_num;

        /// <summary>
        /// Folds each complement into the mask: 7 with 1 and 4 removed gives 2, and empty input
        /// returns the mask as is.
        /// </summary>
        public static Int32 RemovePermissions(Int32 permission_num, IEnumerable<T> permissions)
            => permissions.Select(p => ~GetPermissionNumber(p)).Aggregate(permission_num, (p1, p2) => p1 & p2);

        /// 获取权限标识
        private readonly static PermissionKindAttribute _kindAttr
            = typeof(T).GetCustomAttributes().FirstOrDefault(a => a is PermissionKindAttribute) as PermissionKindAttribute;
    }
}
