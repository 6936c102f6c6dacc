/*
 * Marks a class with a float Order value; nothing else is stored.
 */
using System;

namespace DrabeVex
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceOrderAttribute : Attribute
    {
        public float Order { get; set; }

        public ServiceOrderAttribute(float order)
        {
            Order = order;
        }
    }
}
