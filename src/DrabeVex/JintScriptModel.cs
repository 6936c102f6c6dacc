/*
 * Holds the read shapes of a script and its versions. The type is mapped to the script view, and
 * `TypeName` is computed from the enum, so it is excluded from writes.
 */
using System;
using System.Collections.Generic;
using Dapper.Smoothie;

namespace DrabeVex;

[Table("vw_jint_script")]
public class JintScriptModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string? Description { get; set; }

    public JintScriptType Type { get; set; }
        
    [Write(false)]
    public string TypeName => Type.GetDescription();

    public string? Content { get; set; }

    public string? Options { get; set; }

    public string CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public int? VersionId { get; set; }

    public string? ModifiedBy { get; set; }

    public DateTime? ModifiedOn { get; set; }

    /// <summary>
    /// Starts empty so callers can add versions without a null check.
    /// </summary>
    public List<JintScriptVersionModel> Versions { get; set; } = new();
}

/// <summary>
/// One stored revision of a script's content and options. `Id` is the version number.
/// </summary>
public class JintScriptVersionModel
{
    public int Id { get; set; }

    public string? Content { get; set; }

    public string? Options { get; set; }

    public DateTime CreatedOn { get; set; }
}
