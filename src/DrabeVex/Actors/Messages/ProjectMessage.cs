/*
 * Defines the messages for creating projects, rebuilding project indexes, refreshing an
 * organization's full path and updating project lights. Only the create and index-write messages
 * supply a hash key.
 */
using NorvoRix.Actors;
using DrabeVex.Data;
using Proto.Router;

namespace DrabeVex.Actors.Messages;

/// <summary>
/// 新建工序消息
/// </summary>
public class NewProjectRequest : Project, IActorHash
{
    public long ParentId { get; set; }

    public string HashBy()
    {
        return Puid;
    }
}

public class NewProjectResponse
{
    public long Id { get; set; }

    public string? Error { get; set; }
}

/// <summary>
/// 刷新工序索引
/// </summary>
public class RefreshAllProjectIndex
{
}

public class RefreshProjectIndex
{
    public long ProjectId { get; set; }
}


public class WriteProjectIndex : IActorHash
{
    public long ProjectId { get; set; }
    public long AncestorProjectId { get; set; }

    public string HashBy()
    {
        // An ancestor id of 42 gives the key "42", so every index write under that ancestor shares
        // one key, whatever its ProjectId.
        return AncestorProjectId.ToString();
    }
}


public class RefreshOrgFullPathMessage
{
    public string OrgNumber { get; set; } = default!;
}

public class UpdateAllProjectLightMessage
{
}

public class UpdateProjectLightMessage
{
    public long ProjectId { get; set; }
    public bool IsIncludeAncestors { get; set; }
}
