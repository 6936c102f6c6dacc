using System;
using System.Collections.Generic;

namespace DrabeVex.Security
{
    public static class Constants
    {
        /// <summary>
        /// Every permission area: a user's permissions hold one value for each of them.
        /// </summary>
        public static IReadOnlyList<PermissionKind> PemissionKindSets { get; } = Enum.GetValues<PermissionKind>();
    }
}
