/*
 * Deletes a project together with its sub-projects. If the project is missing or already marked
 * deleted, the handler instead purges project_search and project_report_search of rows with no
 * matching undeleted project. Otherwise sub-projects are deleted deepest level first, then the
 * project itself. Each deletion removes the project's search rows, logically deletes it through
 * the repository and publishes ProjectRemovedNotify. The deleting user is the command's
 * CurrentUserId, or the current user service when that is null.
 */
using System.Data;
using MediatR;
using Dapper;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Notifications;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Commands.Handlers;

public class DeleteProjectHandler : IRequestHandler<DeleteProjectCommand, CommandResult> {
    private readonly IProjectRepository _repo;
    private readonly ICurrentUserService _currentUser;
    private readonly IPublisher _publisher;
    private readonly IDbContext _db;

    public DeleteProjectHandler(IProjectRepository repo, ICurrentUserService currentUserService, IPublisher publisher, IDbContext db) {
        _repo = repo;
        _currentUser = currentUserService;
        _publisher = publisher;
        _db = db;
    }

    public async Task<CommandResult> Handle(DeleteProjectCommand request, CancellationToken cancellationToken) {
        var project = await _repo.GetProjectAsync(request.Id);
        //检查是否有子项目，如果有一起删除
        var sql = string.Empty;
        //检查是否删除的是已删除项目，是则删除project_search就行
        if (project?.IsDeleted ?? true) {
            using var conn = _db.GetConnection();
            sql = $"delete from project_search ps " +
                  "where not exists(select id from project p where p.is_deleted=false and ps.id=p.id)";
            await conn.ExecuteAsync(sql);
            sql = $"delete from project_report_search ps " +
                  $"where not exists(select id from project p where p.is_deleted=false and ps.id=p.id)";
            await conn.ExecuteAsync(sql);
            return CommandResult.SuccessResult;
        }

        // Null entries are dropped. Sorting by IdLevel descending removes children before their
        // parents (level 3 before level 2), and Id breaks ties so the order is stable.
        var subs = (await _repo.GetSubProjectsAsync(request.Id)).Where(p=>p != null).OrderByDescending(p => p.IdLevel)
            .ThenBy(p=>p.Id);
        foreach (var sp in subs) {
            await DeleteProjectDataAsync(sp, request.CurrentUserId ?? _currentUser.UserId, cancellationToken);
        }

        await DeleteProjectDataAsync(project, request.CurrentUserId ?? _currentUser.UserId, cancellationToken);

        return CommandResult.SuccessResult;
    }

    private async Task DeleteProjectDataAsync(Project project, string userId, CancellationToken cancellationToken) {
        // The finally block disposes the connection even if the repository call or the publish
        // throws.
        var conn = _db.GetConnection();
        try {
            await conn.ExecuteAsync("delete from project_search where id=@id", new { id = project.Id });
            await conn.ExecuteAsync("delete from project_report_search where id=@id", new { id = project.Id });

            await _repo.DeleteProjectAsync(project.Id, userId); //逻辑删除      
            await _publisher.Publish(new ProjectRemovedNotify(project.Id, project.Puid, userId), cancellationToken);
        }
        finally {
            conn?.Dispose();
        }
    }
}
