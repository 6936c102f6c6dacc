// Stand-in for the NuGet package Dapper.Smoothie, which is not served on this machine's NuGet.
// It holds only the members the project calls. This file: the mapping attributes put on entity
// classes ([Table], [Key], [ExplicitKey], [Write(false)], [Computed]).
using System;

namespace Dapper.Smoothie
{
    /// <summary>Names the table (or view) the class maps to. Without it the class name in
    /// snake_case is used.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string tableName)
        {
            Name = tableName;
        }

        public string Name { get; }
    }

    /// <summary>A key whose value the database generates (identity/serial). It is left out of
    /// INSERT, and the new value is read back with RETURNING and set on the entity.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
    }

    /// <summary>A key whose value the code sets. It is written by INSERT and used in the WHERE of
    /// Get, Update and Delete. Several properties may carry it (composite key).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExplicitKeyAttribute : Attribute
    {
    }

    /// <summary>[Write(false)]: the property is never written by INSERT or UPDATE.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WriteAttribute : Attribute
    {
        public WriteAttribute(bool write)
        {
            Write = write;
        }

        public bool Write { get; }
    }

    /// <summary>The column is computed by the database: it is read, never written.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ComputedAttribute : Attribute
    {
    }
}
