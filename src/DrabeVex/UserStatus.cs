/*
 * Employment status: 0 means the user has left, 1 means employed.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum UserStatus
    {
        [Description("离职")]
        Disabled = 0,

        [Description("在职")]
        Normal = 1
    }
}
