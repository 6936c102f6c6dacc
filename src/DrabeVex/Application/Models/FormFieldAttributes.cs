using System;

namespace NorvoRix;

/// <summary>
/// How a form shows a field: its editor type ("date", "select-dialog", ...), read-only or
/// searchable, and the editor's extra settings as JSON.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public sealed class AttrAttribute : Attribute
{
    public string Type { get; set; }

    public bool ReadOnly { get; set; }

    public bool Searchable { get; set; }

    public string Extend { get; set; }
}

/// <summary>
/// The picker (a front-end route such as "project/user-picker") that fills the field.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class MousePickAttribute(string picker) : Attribute
{
    public string Picker { get; } = picker;
}

/// <summary>
/// Descriptions that mark how a text field is edited.
/// </summary>
public static class AttrDescriptions
{
    public const string Date = "date";

    public const string TextArea = "textarea";
}
