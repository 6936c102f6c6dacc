using System;
using System.ComponentModel;

namespace DrabeVex.Security
{
    /// <summary>
    /// 权限显示名称: the name a permission option shows; it is also its description, so
    /// PermissionNumber lists it by this name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class PermissionDisplayAttribute : DescriptionAttribute
    {
        public PermissionDisplayAttribute(string name) : base(name)
        {
        }

        public string Name => Description;
    }
}
