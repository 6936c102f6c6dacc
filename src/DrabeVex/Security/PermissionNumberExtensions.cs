/*
 * Int32 and enum extension methods that forward to PermissionNumber<T>, so a stored mask can be
 * written as mask.HasPermission(x) or mask.AddPermission(x). T must be an enum, because
 * PermissionNumber<T>'s static setup parses member names with Enum.Parse. The add and remove
 * methods return a new Int32 and never change the caller's variable. These methods never read
 * PermissionKind, so they work even on an enum without PermissionKindAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeVex.Security
{
    public static class PermissionNumberExtensions
    {
        public static Int32 ToInt32<T>(this T permission)
             where T : struct, IConvertible
        {
            // Returns the member's integer value, for example 4 for a member declared as 4.
            return PermissionNumber<T>.GetPermissionNumber(permission);
        }

        public static IEnumerable<T> GetPermissions<T>(this Int32 permissionValue)
             where T : struct, IConvertible
        {
            // A zero mask returns an empty array directly. Mask 5 yields the listed members valued
            // 1 and 4, and bits with no listed member are dropped.
            return permissionValue != 0 ? PermissionNumber<T>.GetPermissions(permissionValue) : Array.Empty<T>();
        }

        /// <summary>
        /// 用户拥有任意一个权限
        /// </summary>
        public static bool HaveAnyPermission<T>(this Int32 permissionValue, params T[] permissions)
             where T : struct, IConvertible
            => permissions.Any(p => PermissionNumber<T>.HasPermission(permissionValue, p));

        /// <summary>
        /// 用户不拥有任意一个权限
        /// </summary>
        public static bool NotHasAnyPermission<T>(this Int32 permissionValue, params T[] permissions)
             where T : struct, IConvertible
            => !permissionValue.HaveAnyPermission(permissions);

        /// <summary>
        /// The receiver is an int passed by value, so the caller must store the returned mask.
        /// </summary>
        public static Int32 AddPermissions<T>(this Int32 permissionValue, params T[] permissions) where T : struct, IConvertible
            => PermissionNumber<T>.AddPermissions(permissionValue, permissions);

        /// <summary>
        /// Like AddPermissions, this returns the new mask and leaves the receiver unchanged.
        /// </summary>
        public static Int32 RemovePermissions<T>(this Int32 permissionValue, params T[] permissions) where T : struct, IConvertible
            => PermissionNumber<T>.RemovePermissions(permissionValue, permissions);

        /// 用户不拥有任意一个权限
        public static bool HaveNotAnyPermission(this Int32 permissionValue) => permissionValue is 0;

        /// <param name="permissionValue">权限数值</param>
        /// <param name="permission">将要检查的权限</param>
        public static Boolean HasPermission<T>(this Int32 permissionValue, T permission)
             where T : struct, IConvertible
        {
            // Matches on any shared bit, as PermissionNumber.HasPermission does.
            return PermissionNumber<T>.HasPermission(permissionValue, permission);
        }
        /// <summary>
        /// 给权限数值附加权限
        /// 目前支持 整数枚举值类型（Int32、Int16、byte 等的枚举值）
        /// </summary>
        /// <param name="permissionValue">权限数值</param>
        /// <param name="permission">将要添加的权限</param>
        public static Int32 AddPermission<T>(this Int32 permissionValue, T permission) where T : struct, IConvertible
        {
            // Returns the mask with the permission's bits set, for example 1 with 4 added gives 5.
            return PermissionNumber<T>.AddPermission(permissionValue, permission);
        }

        /// <summary>
        /// 从权限数值中移除指定权限
        /// 目前支持 整数枚举值类型（Int32、Int16、byte 等的枚举值）
        /// </summary>
        /// <param name="permissionValue">权限数值</param>
        /// <param name="permission">将要移除的权限</param>
        public static Int32 RemovePermission<T>(this Int32 permissionValue, T permission) where T : struct, IConvertible
        {
            // Returns the mask with the permission's bits cleared, for example 5 with 4 removed
            // gives 1.
            return PermissionNumber<T>.RemovePermission(permissionValue, permission);
        }
    }
}
