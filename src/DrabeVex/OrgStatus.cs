/*
 * Organization state: disabled 0, enabled 1, and 2 for none.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum OrgStatus
    {
        [Description("禁用")]
        Disabled = 0,

        [Description("启用")]
        Normal = 1,

        /// <summary>
        /// Null is an ordinary enum value, 2, not a C# null.
        /// </summary>
        [Description("无")]
        Null = 2
    }
}
