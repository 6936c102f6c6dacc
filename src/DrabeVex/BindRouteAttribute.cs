using System;

namespace DrabeVex
{
    /// <summary>
    /// Attribute for SearchCondition class to support finding route field with name or providing
    /// default name for translated route field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class BindRouteAttribute : Attribute
    {
        /// <summary>
        /// Route field name to bind from.
        /// </summary>
        public string? From { get; set; }

        /// <summary>
        /// Translated field name to bind to.
        /// </summary>
        public string? To { get; set; }

        /// <summary>
        /// From names the route field to read; To names the translated field it is bound to.
        /// </summary>
        public BindRouteAttribute(string from, string to)
        {
            From = from;
            To = to;
        }

        /// <summary>
        /// Leaves both names null so they can be set as named attribute arguments.
        /// </summary>
        public BindRouteAttribute()
        {
        }
    }
}
