/*
 * Copies an object's properties, as listed by TypeDescriptor, into an ExpandoObject keyed by
 * property name, and returns it either as dynamic or as a string-to-object dictionary. Property
 * values are read once, at call time.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.ComponentModel;

namespace DrabeVex.Infrastructure.Converters
{
    public static class ObjectToDynamicConverter
    {
        public static dynamic ToDynamic(this object value)
        {
            IDictionary<string, object> expando = new ExpandoObject();

            // A null value throws NullReferenceException at value.GetType().
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value.GetType()))
                expando.Add(property.Name, property.GetValue(value));

            return expando as ExpandoObject;
        }

        public static IDictionary<string, object> ToDictionary(this object value)
        {
            IDictionary<string, object> expando = new ExpandoObject();

            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value.GetType()))
                expando.Add(property.Name, property.GetValue(value));

            return expando;
        }
    }
}
