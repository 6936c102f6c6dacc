/*
 * Treats a Dictionary from PermissionKind to an int bit mask as a user's permission set.
 * ToDictionary builds that dictionary from permission entries. The generic methods get the key
 * from the PermissionKindAttribute on the flag enum T through PermissionNumber<T>, read that
 * kind's mask (0 when the key is missing) and hand the bit work to PermissionNumber and its Int32
 * extensions. AddPermission and RemovePermission write the new mask back into the same dictionary
 * and return that dictionary, so calls can be chained. IsPermissionTypeWith reports whether a type
 * carries the attribute for a given kind.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Linq;

namespace DrabeVex.Security
{
    public static class PermissionEntryExtensions
    {
        public static Dictionary<PermissionKind, int> ToDictionary(this IEnumerable<IPermissionEntry> permissionEntries)
        {
            var permissionDic = new Dictionary<PermissionKind, int>();

            foreach (var permissionEntry in permissionEntries)
            {
                // Add throws ArgumentException when two entries share a Kind, so each kind may
                // appear only once in the input.
                permissionDic.Add(permissionEntry.Kind, permissionEntry.Value);
            }

            return permissionDic;
        }

        /// <param name="permissionDic">传入的权限 Dictionary 数据结构表示，需要有 Kind（权限类型） 和 Value （权限数值） 两个数据点</param>
        /// <param name="permission">将要检查的权限</param>
        public static bool HasPermission<T>(this Dictionary<PermissionKind, int> permissionDic, T permission)
             where T : struct, IConvertible
        {
            // T must carry PermissionKindAttribute. Otherwise the attribute lookup yields null and
            // reading PermissionKind throws NullReferenceException.
            var kind = PermissionNumber<T>.PermissionKind;
            // A kind missing from the dictionary counts as mask 0, which grants nothing.
            var permissionNum = permissionDic.ContainsKey(kind) ? permissionDic[kind] : 0;

            return PermissionNumber<T>.HasPermission(permissionNum, permission);
        }

        public static bool HasAnyPermission<T>(this Dictionary<PermissionKind, int> permissionDic, params T[] permissions)
             where T : struct, IConvertible
        {
            var kind = PermissionNumber<T>.PermissionKind;
            var permissionNum = permissionDic.ContainsKey(kind) ? permissionDic[kind] : 0;

            // An empty permissions array returns false, because Any over no items is false.
            return permissionNum.HaveAnyPermission(permissions);
        }

        /// <summary>
        ///  用户不拥有任意一个权限
        /// </summary>
        public static bool NotHasAnyPermission<T>(this Dictionary<PermissionKind, int> permissionDic, params T[] permissions)
             where T : struct, IConvertible
        {
            var kind = PermissionNumber<T>.PermissionKind;
            var permissionNum = permissionDic.ContainsKey(kind) ? permissionDic[kind] : 0;

            // The opposite of HaveAnyPermission, so an empty permissions array returns true.
            return permissionNum.NotHasAnyPermission(permissions);
        }

        /// <summary>
        /// 给权限字典附加权限
        ///
        /// 目前支持 整数枚举值类型（Int32、Int16、byte 等的枚举值）
        /// </summary>
        /// <param name="permissionDic">传入的权限 Dictionary 数据结构表示</param>
        /// <param name="permissions">将要添加的权限</param>
        public static Dictionary<PermissionKind, int> AddPermission<T>(this Dictionary<PermissionKind, int> permissionDic, params T[] permissions)
             where T : struct, IConvertible
        {
            var kind = PermissionNumber<T>.PermissionKind;
            var permissionNum = permissionDic.ContainsKey(kind) ? permissionDic[kind] : 0;
            // For example, a stored mask of 1 plus a permission valued 4 becomes 5.
            permissionNum = permissionNum.AddPermissions(permissions);

            // The indexer setter inserts the kind when it is absent, so unlike Add in ToDictionary
            // it does not throw for a new kind.
            permissionDic[kind] = permissionNum;

            return permissionDic;
        }

        /// <summary>
        /// 从权限字典中移除指定权限
        /// 目前支持 整数枚举值类型（Int32、Int16、byte 等的枚举值）
        /// </summary>
        /// <param name="permissionDic">传入的权限 Dictionary 数据结构表示</param>
        /// <param name="permissions">将要移除的权限</param>
        public static Dictionary<PermissionKind, int> RemovePermission<T>(this Dictionary<PermissionKind, int> permissionDic, params T[] permissions)
             where T : struct, IConvertible
        {
            var kind = PermissionNumber<T>.PermissionKind;
            var permissionNum = permissionDic.ContainsKey(kind) ? permissionDic[kind] : 0;
            // For example, a mask of 7 with the permission valued 2 removed becomes 5.
            permissionNum = permissionNum.RemovePermissions(permissions);

            // The kind stays in the dictionary even when its mask drops to 0.
            permissionDic[kind] = permissionNum;

            return permissionDic;
        }

        /// 是否是权限类别类型
        public static (bool, string) IsPermissionTypeWith(this Type type, PermissionKind kind)
        {
            // Only the first match is used; AttributeUsage allows just one per enum.
            var attr = type.GetCustomAttributes().FirstOrDefault(a => a is PermissionKindAttribute);
            if (attr is not PermissionKindAttribute permissionAttr)
            {
                // An untagged type gives false and an empty name.
                return (false, string.Empty);
            }

            // A type tagged with a different kind gives false together with its own Name.
            return (permissionAttr.Kind == kind, permissionAttr.Name);
        }
    }
}
