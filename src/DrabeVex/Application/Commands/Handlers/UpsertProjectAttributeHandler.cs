/*
 * Inserts or updates project attributes, one at a time or in batches, keeping the cache and the
 * user log in step. Each handler first queries the attributes of the relevant type and treats a
 * code found among them as in use. UpsertAsync then finds the target by id or by type and code,
 * inserts it when absent and updates it otherwise. Type and code may change only when the code is
 * not in use. Log commands go through the actor service and are not awaited.
 */
using DrabeVex.Application.Mappings;
using DrabeVex.Data;
using DrabeVex.Repositories;
using MediatR;
using NorvoRix.Actors;
using NorvoRix.Cache;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;

namespace DrabeVex.Application.Commands.Handlers;

public class UpsertProjectAttributeHandler : IRequestHandler<UpsertProjectAttributeCommand>, IRequestHandler<BatchUpsertProjectAttributesCommand>
{
    private readonly IProjectRepository _repo;
    private readonly IDateTime _time;
    private readonly INorvoRixActorService _actor;
    private readonly ISender _sender;
    private readonly INorvoRixCache<ProjectAttribute> _cache;

    public UpsertProjectAttributeHandler(IProjectRepository repo, IDateTime time, INorvoRixCache<ProjectAttribute> cache, INorvoRixActorService actor, ISender sender)
    {
        _repo = repo;
        _time = time;
        _sender = sender;
        _cache = cache;
        _actor = actor;
    }
    public async Task Handle(UpsertProjectAttributeCommand request, CancellationToken cancellationToken)
    {
        // For example, if the query returns codes A and B, a request for B updates only name,
        // remark, disabled and rank, while a request for C on an existing row may also change its
        // type and code.
        var allAttrs = await _sender.Send(new GetProjectAttributesQuery { AttrType = request.Type }, cancellationToken);
        var inUsingAttrCodes = allAttrs.Select(a => a.Code).ToHashSet();

        await UpsertAsync(request, inUsingAttrCodes.Contains(request.Code));
    }


    public async Task Handle(BatchUpsertProjectAttributesCommand request, CancellationToken cancellationToken)
    {
        if (request.Attributes?.Any() ?? false)
        {
            // The in-use set is built from the first attribute's type and reused for every item in
            // the batch.
            var allAttrs = await _sender.Send(new GetProjectAttributesQuery { AttrType = request.Attributes.First().Type }, cancellationToken);
            var inUsingCodes = allAttrs.Select(a => a.Code).ToHashSet();

            foreach (var item in request.Attributes!)
            {
                // Each item becomes a single-upsert command that carries the batch's current user.
                var req = item.MapTo<UpsertProjectAttributeCommand>();
                req.CurrentUserId = request.CurrentUserId;

                await UpsertAsync(req, inUsingCodes.Contains(req.Code));
            }
        }
    }

    /// <summary>
    /// 更新或新增项目属性
    /// </summary>
    /// <param name="request"></param>
    /// <param name="isInUsing">是否已经使用过该项目属性</param>
    private async Task UpsertAsync(UpsertProjectAttributeCommand request, bool isInUsing = true)
    {
        ProjectAttribute target;
        // An Id that is null, zero or negative means there is no row id, so the lookup falls back
        // to type plus code; an already stored code is then updated rather than inserted again.
        if (request.Id is null or <= 0)
        {
            target = await _repo.GetProjectAttributeAsync(request.Type, request.Code);
        }
        else
        {// 有ID则是本来有的数据
            target = await _repo.GetProjectAttributeAsync(request.Id.Value);
        }

        if (target == null)
        {
            target = request.MapTo<ProjectAttribute>();
            target.CreatedBy = request.CurrentUserId;
            target.CreatedOn = _time.Now;

            // New rows are not cached here; only the update path sets the cache.
            await _repo.InsertAsync(target);
            _actor.Send(new CreateUserLogCommand
            {
                UserId = request.CurrentUserId,
                Type = UserLogType.ConfigAdd,
                DataKey = target.Id.ToString(),
                Desc = "新增项目配置",
                Remark = target.ToJson()
            });
        }
        else
        {
            target.Name = request.Name;
            target.Remark = request.Remark;
            target.IsDisabled = request.IsDisabled;
            target.Rank = request.Rank;

            // 允许在未被使用情况下修改类型和code
            if (!isInUsing)
            {
                target.Type = request.Type;
                target.Code = request.Code;
            }

            target.ModifiedOn = _time.Now;
            target.ModifiedBy = request.CurrentUserId;
            await _repo.UpdateAsync(target);

            // The key uses the type and code after any change, and the cached entry is replaced
            // with the updated row.
            var key = ProjectAttribute.CacheKey(target.Type, target.Code);
            _cache.Set(key, target);
            _actor.Send(new CreateUserLogCommand
            {
                UserId = request.CurrentUserId,
                Type = UserLogType.ConfigUpdate,
                DataKey = target.Id.ToString(),
                Desc = "更新项目配置",
                Remark = target.ToJson()
            });
        }
    }
}
