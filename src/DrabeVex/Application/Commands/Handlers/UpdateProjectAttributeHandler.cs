/*
 * Updates a stored project attribute from a mediator command. It loads the attribute by Id, maps
 * the request values onto it and stamps the modification time and user. It then saves through the
 * repository, overwrites the cache entry and awaits a log command through the mediator before
 * returning a success result.
 */
using MediatR;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Interfaces;
using DrabeVex.Repositories;
using DrabeVex.Data;
using NorvoRix.Cache;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands.Handlers;

public class UpdateProjectAttributeHandler : IRequestHandler<UpdateProjectAttributeCommand, CommandResult>
{

    private readonly IProjectRepository _repo;
    private readonly ICurrentUserService _currentUserService;
    private readonly IDateTime _time;
    private readonly INorvoRixCache<ProjectAttribute> _cache;
    private readonly ISender _sender;

    public UpdateProjectAttributeHandler(IProjectRepository repo, IDateTime time, ICurrentUserService currentUserService, INorvoRixCache<ProjectAttribute> cache, ISender sender)
    {
        _repo = repo;
        _time = time;
        _currentUserService = currentUserService;
        _cache = cache;
        _sender = sender;
    }

    public async Task<CommandResult> Handle(UpdateProjectAttributeCommand request, CancellationToken cancellationToken)
    {
        var attribute = await _repo.GetProjectAttributeAsync(request.Id);
        // Request values are mapped onto the stored entity, then the cache entry under the
        // resulting Type and Code is overwritten with it.
        request.MapTo(attribute);

        attribute.ModifiedOn = _time.Now;
        attribute.ModifiedBy = _currentUserService.UserId;

        await _repo.UpdateAsync(attribute);

        // The key uses Type and Code as they are after mapping. If either changed, any entry under
        // the old key is left as it is here.
        var key = ProjectAttribute.CacheKey(attribute.Type, attribute.Code);

        // 更新缓存
        _cache.Set(key, attribute);

        // This send is awaited after both the repository update and the cache write. A failed log
        // send therefore reaches the caller with those changes already applied.
        await _sender.Send(new CreateUserLogCommand
        {
            UserId = request.CurrentUserId,
            Type = UserLogType.ConfigUpdate,
            DataKey = request.Id.ToString(),
            Desc = "更新项目配置",
            Remark = attribute.ToJson()
        }, cancellationToken);

        return CommandResult.SuccessResult;
    }
}
