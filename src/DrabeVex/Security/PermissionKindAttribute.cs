/*
 * Placed once on a permission enum to tie it to a PermissionKind and a display name, which
 * PermissionNumber and IsPermissionTypeWith read.
 */
using System;

namespace DrabeVex.Security
{
    /// <summary>
    /// 权限标识类
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class PermissionKindAttribute : Attribute
    {
        public PermissionKindAttribute(PermissionKind kind, string name)
        {
            Kind = kind;
            Name = name;
        }

        public PermissionKind Kind { get; set; }

        public string Name { get; set; }
    }
}
