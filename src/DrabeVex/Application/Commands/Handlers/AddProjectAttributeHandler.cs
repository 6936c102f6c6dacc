/*
 * Creates a project attribute from a mediator command. The request is mapped onto a new
 * ProjectAttribute and stamped with the creation time and user. It is then inserted through the
 * repository, and a log command carrying the new Id and the entity as JSON is sent through the
 * mediator.
 */
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class AddProjectAttributeHandler : IRequestHandler<AddProjectAttributeCommand, ProjectAttribute>
{
    private readonly IProjectRepository _repo;
    private readonly ICurrentUserService _currentUserService;
    private readonly IDateTime _time;
    private readonly ISender _sender;

    public AddProjectAttributeHandler(IProjectRepository repo, ICurrentUserService currentUserService, IDateTime time, ISender sender)
    {
        _repo = repo;
        _currentUserService = currentUserService;
        _time = time;
        _sender = sender;
    }

    /// <summary>
    /// The row is inserted first so that the generated Id is available for the audit log key.
    /// </summary>
    public async Task<ProjectAttribute> Handle(AddProjectAttributeCommand request, CancellationToken cancellationToken)
    {
        // The creation fields are set after mapping, so values copied from the request cannot
        // override them.
        var newAttribute = request.FastMapTo<AddProjectAttributeCommand, ProjectAttribute>();
        newAttribute.CreatedOn = _time.Now;
        newAttribute.CreatedBy = _currentUserService.UserId;

        await _repo.InsertAsync(newAttribute);

        // This send is awaited after the insert, so a failure here reaches the caller with the row
        // already saved. The log's UserId comes from the request, not from the current-user
        // service.
        await _sender.Send(new CreateUserLogCommand
        {
            UserId = request.CurrentUserId,
            Type = UserLogType.ConfigAdd,
            DataKey = newAttribute.Id.ToString(),
            Desc = "新增项目配置",
            Remark = newAttribute.ToJson()
        }, cancellationToken);

        return newAttribute;
    }
}//end AddProjectAttributeHandler
