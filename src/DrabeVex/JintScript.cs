/*
 * Database entity for a script. It stores the script's identity, its current version number, its
 * type and a soft-delete flag.
 */
using Dapper.Smoothie;
using DrabeVex.Data;

namespace DrabeVex;

public class JintScript : EntityBase
{
    [ExplicitKey] public string Id { get; set; }

    public string Name { get; set; }

    public string? Description { get; set; }

    public int VersionId { get; set; }

    public bool IsDeleted { get; set; }

    public JintScriptType Type { get; set; }
}
