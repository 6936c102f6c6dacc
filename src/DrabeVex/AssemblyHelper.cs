/*
 * Finds a loaded assembly by simple name: null if none, and throws if several match.
 */
using System;
using System.Linq;
using System.Reflection;

namespace DrabeVex
{
    public static class AssemblyHelper
    {
        public static Assembly? GetAssemblyByName(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(assembly => assembly.GetName().Name == name);
        }
    }
}
