// Stand-in for the NuGet package Dapper.Smoothie, which is not served on this machine's NuGet.
// It holds only the members the project calls. This file: how an entity type maps to its table
// and columns, the PostgreSQL dialect check, and how values are turned into parameter values.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Dapper.Smoothie
{
    /// <summary>
    /// Table and column mapping of one entity type, built once per type by reflection.
    /// Table: [Table("name")], else the class name in snake_case. Columns: property names in
    /// snake_case (CreatedOn -> created_on), always double-quoted in SQL ("order" is a keyword).
    /// Keys: [Key] (database-generated) and [ExplicitKey] (set by code). A class with neither uses a
    /// property marked System.ComponentModel.DataAnnotations.Key, else a property named Id, as an
    /// explicit key (written on insert, used in WHERE).
    /// </summary>
    internal sealed class SmoothieEntityMap
    {
        private static readonly ConcurrentDictionary<Type, SmoothieEntityMap> Cache =
            new ConcurrentDictionary<Type, SmoothieEntityMap>();

        public Type Type { get; private set; }

        /// <summary>Quoted table name, ready for SQL.</summary>
        public string Table { get; private set; }

        /// <summary>The database-generated key ([Key]), or null.</summary>
        public PropertyInfo GeneratedKey { get; private set; }

        /// <summary>Every key property: the [Key] one and the explicit ones.</summary>
        public IReadOnlyList<PropertyInfo> Keys { get; private set; }

        /// <summary>Properties written by INSERT: readable, not [Key], not [Write(false)], not
        /// [Computed]. Getter-only properties are written too.</summary>
        public IReadOnlyList<PropertyInfo> Insertable { get; private set; }

        /// <summary>Properties written by UPDATE: the insertable ones that are not keys.</summary>
        public IReadOnlyList<PropertyInfo> Updatable { get; private set; }

        public static SmoothieEntityMap For(Type type)
        {
            return Cache.GetOrAdd(type, t => new SmoothieEntityMap(t));
        }

        private SmoothieEntityMap(Type type)
        {
            Type = type;

            var tableAttr = (TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute), true);
            Table = QuoteName(tableAttr != null && !string.IsNullOrWhiteSpace(tableAttr.Name)
                ? tableAttr.Name
                : ToSnakeCase(type.Name));

            // Public instance properties with a public getter and no index parameters; a property
            // hidden with 'new' in a derived class is taken once (the most derived one comes first).
            var props = new List<PropertyInfo>();
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length != 0 || p.GetGetMethod() == null) continue;
                if (!seen.Add(p.Name)) continue;
                props.Add(p);
            }

            var generated = props.Where(p => Attribute.IsDefined(p, typeof(KeyAttribute), true)).ToList();
            if (generated.Count > 1)
            {
                throw new NotSupportedException(
                    $"{type.FullName} has more than one [Key] property; only one database-generated key is supported.");
            }
            GeneratedKey = generated.FirstOrDefault();

            var explicitKeys = props.Where(p => Attribute.IsDefined(p, typeof(ExplicitKeyAttribute), true)).ToList();

            if (GeneratedKey == null && explicitKeys.Count == 0)
            {
                var annotated = props.Where(p =>
                    Attribute.IsDefined(p, typeof(System.ComponentModel.DataAnnotations.KeyAttribute), true)).ToList();
                if (annotated.Count > 0)
                {
                    explicitKeys = annotated;
                }
                else
                {
                    var id = props.FirstOrDefault(p => string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase));
                    if (id != null) explicitKeys.Add(id);
                }
            }

            var keys = new List<PropertyInfo>();
            if (GeneratedKey != null) keys.Add(GeneratedKey);
            keys.AddRange(explicitKeys);
            Keys = keys;

            Insertable = props.Where(p =>
                p != GeneratedKey
                && !Attribute.IsDefined(p, typeof(ComputedAttribute), true)
                && !IsWriteFalse(p)).ToList();

            Updatable = Insertable.Where(p => !explicitKeys.Contains(p)).ToList();
        }

        private static bool IsWriteFalse(PropertyInfo p)
        {
            var write = (WriteAttribute)Attribute.GetCustomAttribute(p, typeof(WriteAttribute), true);
            return write != null && !write.Write;
        }

        /// <summary>Quoted column name of a property name.</summary>
        public static string Column(string propertyName)
        {
            return QuoteName(ToSnakeCase(propertyName));
        }

        /// <summary>CreatedOn -> created_on, IdLevel -> id_level, OAUrl -> oa_url.</summary>
        public static string ToSnakeCase(string name)
        {
            var sb = new StringBuilder(name.Length + 8);
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (char.IsUpper(c))
                {
                    if (i > 0)
                    {
                        char prev = name[i - 1];
                        bool nextIsLower = i + 1 < name.Length && char.IsLower(name[i + 1]);
                        if (char.IsLower(prev) || char.IsDigit(prev) || (char.IsUpper(prev) && nextIsLower))
                        {
                            sb.Append('_');
                        }
                    }
                    sb.Append(char.ToLowerInvariant(c));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>Double-quotes each dot-separated part of a name ("schema"."table").</summary>
        public static string QuoteName(string name)
        {
            return string.Join(".", name.Split('.').Select(part => "\"" + part.Replace("\"", "\"\"") + "\""));
        }

        /// <summary>
        /// Checks that the connection is PostgreSQL, the only database this stand-in writes SQL for.
        /// The name comes from SqlMapperExtensions.GetDatabaseType, else the connection's type name,
        /// in lower case ("npgsqlconnection").
        /// </summary>
        public static void RequirePostgres(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            var getName = SqlMapperExtensions.GetDatabaseType;
            var name = (getName != null ? getName(connection) : connection.GetType().Name) ?? string.Empty;
            if (!string.Equals(name.ToLowerInvariant(), "npgsqlconnection", StringComparison.Ordinal))
            {
                throw new NotSupportedException(
                    $"Dapper.Smoothie (stand-in) only supports PostgreSQL (\"npgsqlconnection\"); the connection is \"{name}\".");
            }
        }

        /// <summary>
        /// Value as it goes into a parameter: an enum as its integer value, a collection of enums as
        /// an array of integers; anything else unchanged (Dapper and its type handlers take it from
        /// there).
        /// </summary>
        public static object ToParameterValue(object value)
        {
            if (value == null) return null;
            var type = value.GetType();
            if (type.IsEnum) return Convert.ChangeType(value, Enum.GetUnderlyingType(type));
            if (value is IEnumerable && !(value is string) && !(value is byte[]))
            {
                var elementType = ElementTypeOf(type);
                if (elementType != null)
                {
                    var underlying = Nullable.GetUnderlyingType(elementType) ?? elementType;
                    if (underlying.IsEnum) return ToArray((IEnumerable)value, elementType);
                }
            }
            return value;
        }

        /// <summary>A collection as a typed array, for "col = ANY(@p)"; enum elements become their
        /// integer values.</summary>
        public static Array ToArray(IEnumerable values, Type elementType)
        {
            var items = values == null ? new List<object>() : values.Cast<object>().ToList();
            elementType = elementType ?? typeof(object);
            var underlying = Nullable.GetUnderlyingType(elementType) ?? elementType;
            Type arrayType = elementType;
            if (underlying.IsEnum)
            {
                var intType = Enum.GetUnderlyingType(underlying);
                arrayType = Nullable.GetUnderlyingType(elementType) != null
                    ? typeof(Nullable<>).MakeGenericType(intType)
                    : intType;
            }
            var array = Array.CreateInstance(arrayType, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item != null && item.GetType().IsEnum)
                {
                    item = Convert.ChangeType(item, Enum.GetUnderlyingType(item.GetType()));
                }
                array.SetValue(item, i);
            }
            return array;
        }

        /// <summary>T of the first IEnumerable&lt;T&gt; the type implements, or null.</summary>
        public static Type ElementTypeOf(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                return type.GetGenericArguments()[0];
            }
            var enumerable = type.GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }
    }
}
