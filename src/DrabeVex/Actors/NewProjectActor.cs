/*
 * Creates a project for a NewProjectRequest and replies with a NewProjectResponse holding the new
 * id. On failure it replies with Id 0 and the exception message, and it answers Ping with Pong.
 * The new id comes from ProjectIdTree and the repository. The parent's level and NextOf value
 * limit a search for the largest existing project at the new level. The result is then either the
 * parent's first child id or the id after that largest project.
 */
using NorvoRix.Actors;
using Proto;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Mappings;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Repositories;

namespace DrabeVex.Actors;

/// <summary>
/// 新增项目执行器
/// </summary>
public class NewProjectActor : PersistActor
{
    private readonly ILogger<NewProjectActor> _logger;
    private readonly IProjectRepository _repo;
    private readonly ProjectIdTree _tree;

    public NewProjectActor(IProjectRepository repo, IActorProvider provider, ProjectIdTree tree,
        ILogger<NewProjectActor> logger) : base(provider, logger)
    {
        _logger = logger;
        _repo = repo;
        _tree = tree;
        _logger.LogInformation("初始化 Project Actor");
    }

    public override async Task OnApply(object message, IContext context)
    {
        _logger.LogInformation("{actor} 开始创建项目 {@message}", ActorId, message);
        switch (message)
        {
            case NewProjectRequest npr:
                try
                {
                    var response = await CreateProjectBaseAsync(npr);
                    context.Respond(response);
                }
                catch (Exception ex)
                {
                    _logger.LogError("创建项目时发生错误: {@ex}", ex);
                    // Id 0 is how the caller learns that creation failed.
                    context.Respond(new NewProjectResponse { Id = 0, Error = ex.Message });
                }

                break;
            case Ping:
                context.Respond(new Pong());
                break;
        }

        _logger.LogInformation("{actor} 完成创建项目", ActorId);
    }

    /// <summary>
    /// 创建项目
    /// </summary>
    /// <param name="npr"></param>
    /// <returns></returns>
    private async Task<NewProjectResponse> CreateProjectBaseAsync(NewProjectRequest npr)
    {
        _logger.LogInformation("开始插入项目 {id} ...", npr.Puid);

        // A project with ParentId 0 sits at level 1, and its search has no upper bound.
        var idLevel = 1;
        var max = long.MaxValue;
        if (npr.ParentId != 0)
        {
            // A child is one level below its parent, and the search is capped at NextOf(ParentId).
            idLevel = _tree.LevelOf(npr.ParentId) + 1;
            max = _tree.NextOf(npr.ParentId);
        }

        var target = await _repo.GetMaxProjectAsync(idLevel, npr.ParentId, max);
        long newId;
        // With no existing project in range, the first child id from MinSonOf is used; otherwise
        // the id after the current maximum is used.
        if (target == null)
            newId = _tree.MinSonOf(npr.ParentId);
        else
            newId = _tree.NextOf(target.Id);

        var project = npr.FastMapTo<NewProjectRequest, Project>();
        project.Id = newId;
        project.IdLevel = idLevel;
        if (project.ParentPuid.IsNullOrWhiteSpace()) project.ParentPuid = null;
        var ancestor = _tree.AncestorsOf(newId);
        // An empty ancestor list makes the project its own AncestorId; otherwise the first
        // returned ancestor is used.
        project.AncestorId = ancestor.Length != 0 ? ancestor[0] : newId;
        // A blank Code is replaced with a new ObjectId.
        if (project.Code.IsNullOrWhiteSpace())
            project.Code = ObjectId.NewId();

        project.ShowStatus = ProjectShowStatus.Normal;
        // The hash is computed after Id, level, ParentPuid, Code and ShowStatus are all assigned.
        var key = project.GetUniquenessHash(true);
        project.UniquenessHash = key;
        await _repo.InsertAsync(project);
        _logger.LogInformation("项目 {id} 新增成功", npr.Puid);
        return new NewProjectResponse { Id = newId };
    }
}
