/*
 * Marks members that the diff handlers leave out of comparison and reporting.
 */
using System;

namespace NorvoRix.Diffs
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class DifferIgnoreAttribute : Attribute
    {
        public DifferIgnoreAttribute() : base()
        {
        }
    }
}
