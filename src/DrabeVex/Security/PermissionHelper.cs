/*
 * Builds a new default permission map that grants mask 1 to six kinds, among them Home and
 * Project. Each call returns a separate dictionary, so changing one does not affect later calls.
 */
using System;
using System.Collections.Generic;

namespace DrabeVex.Security
{
    public static class PermissionHelper
    {
        public static Dictionary<PermissionKind, Int32> DefaultPermissionDictionary() => new()
        {
            [PermissionKind.Home] = 1,
            [PermissionKind.Project] = 1,
            [PermissionKind.WorkCenter] = 1,
            [PermissionKind.ProjectReport] = 1,
            [PermissionKind.HelpDocument] = 1,
            [PermissionKind.ArchiveProject] = 1,
        };
    }
}
