/*
 * Handles project issue and change requests that arrive as actor messages. OnApply routes an
 * IssueProjectRequest by the request's Project.Id: a positive id goes to ChangeProjectAsync,
 * anything else to IssueProjectAsync, and a Ping is answered with Pong. Both paths load the stored
 * project by Puid and stop with a warning if it is missing. Otherwise they overwrite fields, set
 * the status to ProjectPassed, remove blank entries from OtherPersonLiableAccounts and save. After
 * saving they publish a CreateProjectReceiptEvent and request an index refresh and a light
 * refresh. Exceptions are logged and not rethrown, and no reply is sent for issue or change
 * requests.
 */
using NorvoRix.Actors;
using Proto;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Models;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Events;
using DrabeVex.Repositories;
using NodaTime;

namespace DrabeVex.Actors;

/// <summary>
/// 项目下发和变更的执行器
/// </summary>
public class IssueProjectActor : PersistActor
{
    private readonly ILogger<IssueProjectActor> _logger;
    private readonly IProjectRepository _repo;
    private readonly IEventBus _bus;
    private readonly IActorService _actorService;
    private readonly IDbContext _db;

    public IssueProjectActor(IProjectRepository repo, IActorProvider provider, IDbContext db, IEventBus bus, IActorService actorService,
        ILogger<IssueProjectActor> logger) : base(provider, logger)
    {
        _logger = logger;
        _repo = repo;
        _bus = bus;
        _db = db;
        _actorService = actorService;
        _logger.LogInformation("初始化 Project Issue Actor");
    }

    /// <summary>
    /// 下发项目
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task IssueProjectAsync(IssueProjectRequest request)
    {
        _logger.LogInformation("开始下发项目 {id}", request.Project.Puid);
        var project = request.Project;
        var origin = await _repo.GetProjectByPuidAsync(project.Puid);
        if (origin == null)
        {
            _logger.LogWarning("待下发的项目 {puid} 不存在", project.Puid);
            return;
        }
        
        // One DownTime value fills DownTime, ModifiedOn and StartOn, and StartOn keeps only its
        // date part.
        origin.DownTime = request.DownTime;
        origin.ModifiedOn = request.DownTime;
        origin.ModifiedBy = request.CurrentUserId;
        origin.Status = ProjectStatus.ProjectPassed;
        origin.StartOn = LocalDate.FromDateTime(request.DownTime);
        // The filter runs only when the array has entries, so a null array stays null.
        if (origin.OtherPersonLiableAccounts?.Any() == true)
            origin.OtherPersonLiableAccounts = origin.OtherPersonLiableAccounts
                .Where(x => x.IsNotNullAndWhiteSpace()).ToArray();
        await _repo.UpdateAsync(origin);

        // Because this runs after UpdateAsync is awaited, a failed update sends no event or
        // refresh, and OnApply only logs the exception.
        await _bus.PublishAsync(new CreateProjectReceiptEvent()
        {
            ProjectPuid = project.Puid,
            IssuedByUserId = request.CurrentUserId,
            FromSourceCode = project.FromSourceCode
        });
        // Both refreshes use the stored project's Id, not the id carried in the request.
        _actorService.Send<ProjectIndexActor>(new RefreshProjectIndex { ProjectId = origin.Id });
        _actorService.RefreshProjectLight(origin.Id, true);
        _logger.LogInformation("项目 {id} 下发成功", request.Project.Puid);
    }

    /// <summary>
    /// 变更项目
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task ChangeProjectAsync(IssueProjectRequest request)
    {
        _logger.LogInformation("开始变更项目 {id}", request.Project.Puid);
        var project = request.Project;
        var origin = await _repo.GetProjectByPuidAsync(project.Puid);
        if (origin == null)
        {
            _logger.LogWarning("待变更的项目 {puid} 不存在", project.Puid);
            return;
        }

        var changeModel = project.MapTo<ProjectChangeModel>();
        // This must run before changeModel.MapTo(origin), because it compares the incoming
        // PersonLiableId with the value still held by origin.
        var isShouldSendReceiceTodo = await ShouldSendReceiveTodoAsync(changeModel, origin);
        changeModel.MapTo(origin);
        origin.ModifiedOn = request.DownTime;
        origin.ModifiedBy = request.CurrentUserId;
        origin.ChangedBy = request.CurrentUserId;
        // Unlike the issue path, a change does not reset DownTime or StartOn.
        origin.IsChanged = true;
        origin.Status = ProjectStatus.ProjectPassed;
        if (origin.OtherPersonLiableAccounts?.Any() == true)
            origin.OtherPersonLiableAccounts = origin.OtherPersonLiableAccounts
                .Where(x => x.IsNotNullAndWhiteSpace()).ToArray();
        await _repo.UpdateAsync(origin);

        // Only the change path sets ShouldSendReceiceTodo, so the issue path's event leaves it at
        // its default.
        await _bus.PublishAsync(new CreateProjectReceiptEvent
        {
            ProjectPuid = project.Puid,
            IssuedByUserId = request.CurrentUserId,
            FromSourceCode = project.FromSourceCode,
            ShouldSendReceiceTodo = isShouldSendReceiceTodo
        });
        _actorService.Send<ProjectIndexActor>(new RefreshProjectIndex { ProjectId = origin.Id });
        _actorService.RefreshProjectLight(origin.Id, true);
        _logger.LogInformation("项目 {id} 变更成功", request.Project.Puid);
    }

    public override async Task OnApply(object message, IContext context)
    {
        switch (message)
        {
            case IssueProjectRequest isr:
                try
                {
                    // A positive Id marks a project that already exists; 0 or a negative Id is
                    // treated as a first issue.
                    if (isr.Project.Id > 0)
                    {
                        _logger.LogInformation("{actor} 开始处理项目变更 {@message}", ActorId, message);
                        await ChangeProjectAsync(isr);
                    }
                    else
                    {
                        _logger.LogInformation("{actor} 开始处理项目下发 {@message}", ActorId, message);
                        await IssueProjectAsync(isr);
                    }
                }
                catch (Exception ex)
                {
                    var msg = isr.Project.Id > 0 ? "项目变更异常" : "项目下发异常";
                    _logger.LogError("{msg}: {@ex}", msg, ex);
                }

                break;
            // Any other message type is ignored, but the completion line below is still logged.
            case Ping:
                context.Respond(new Pong());
                break;
        }

        _logger.LogInformation("{actor} 完成项目处理", ActorId);
    }

    /// <summary>
    /// 是否需要补发 OA 待办
    /// </summary>
    private async Task<bool> ShouldSendReceiveTodoAsync(ProjectChangeModel changeModel, Project origin)
    {
        // The query runs only when the liable person differs, because && short-circuits. For
        // example, stored "u1" and incoming "u2" with responsible_person "u1" gives true, while
        // responsible_person "u3" gives false.
        if (changeModel.PersonLiableId != origin.PersonLiableId
            && await _db.GetConnection().ExecuteScalarAsync<string>(
                "select responsible_person from audit_info where id = @ReceiptWorkflowId",
                new { origin.ReceiptWorkflowId }) == origin.PersonLiableId) return true;
        return false;
    }
}
