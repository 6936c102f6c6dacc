/*
 * Physically deletes a project attribute by id. It first evicts the cached entry keyed by type and
 * code, then writes a config-delete user log whose remark holds the deleted attribute as JSON. An
 * id with no matching row does nothing and logs nothing.
 */
using MediatR;
using Dapper.Smoothie;
using DrabeVex.Repositories;
using NorvoRix.Cache;
using DrabeVex.Data;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands.Handlers;

public class DeleteProjectAttributeHandler : IRequestHandler<DeleteProjectAttributeCommand>
{
    private readonly IDbContext _db;
    private readonly INorvoRixCache<ProjectAttribute> _cache;
    private readonly ISender _sender;

    public DeleteProjectAttributeHandler(IDbContext db, INorvoRixCache<ProjectAttribute> cache,ISender sender)
    {
        _db = db;
        _sender = sender;
        _cache = cache;
    }

    public async Task Handle(DeleteProjectAttributeCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        var attr = await conn.GetAsync<ProjectAttribute>(request.Id);
        if (attr != null)
        {
            // The key is built from the loaded row, so the row must be read before it is deleted.
            var key = ProjectAttribute.CacheKey(attr.Type, attr.Code);
            _cache.Remove(key);

            // 此处使用物理删除
            await conn.DeleteAsync(attr);

            await _sender.Send(new CreateUserLogCommand
            {
                UserId = request.CurrentUserId,
                Type = UserLogType.ConfigDelete,
                DataKey = request.Id.ToString(),
                Desc = "删除项目配置",
                Remark = attr.ToJson()
            }, cancellationToken);
        }
    }
}
