/*
 * Reads configuration sections into new option objects and renders readable generic type names.
 */
using System;

using System.Linq;

using System.Collections.Generic;

using Microsoft.Extensions.Configuration;

namespace DrabeVex
{
    public static partial class Extensions
    {
        /// <summary>
        /// Binding onto a fresh instance keeps property defaults wherever the section lacks a key,
        /// including when the section is missing.
        /// </summary>
        public static TModel GetOptions<TModel>(this IConfiguration configuration, string section) where TModel : new()
        {
            var model = new TModel();

            configuration.GetSection(section).Bind(model);

            return model;
        }

        /// <summary>
        /// Strips the arity suffix and lists the arguments' short names without expanding them,
        /// e.g. Dictionary&lt;string, List&lt;int&gt;&gt; gives "Dictionary&lt;String,List`1&gt;".
        /// </summary>
        public static string GetGenericTypeName(this Type type)
        {
            if(type.IsGenericType)
            {
                var genericTypeParams = type.GetGenericArguments();
                var name = string.Join(',', genericTypeParams.Select(t => t.Name).ToArray());

                return type.Name.Remove(type.Name.IndexOf('`')) + "<" + name + ">";
            }

            return type.Name;
        }

        public static string GetGenericTypeName(this object @object) => @object.GetType().GetGenericTypeName();
    }
}
