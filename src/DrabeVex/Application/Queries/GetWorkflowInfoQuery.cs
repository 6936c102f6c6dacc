/*
 * Loads one workflow by id, works out the actions open to the current user, and fills in display
 * names and organization details from the identity service. The handler throws
 * PreconditionException when no record matches the id. Name lookups happen only after the actions
 * have been set up.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Models;
using MediatR;
using NSwag.Annotations;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 获取指定 ID 的工作流记录，通过 CurrentUserId 计算 Actions
    /// </summary>
    public class GetWorkflowInfoQuery : IRequest<AuditModel>, ICurrentUserId
    {
        public string Id { get; set; }
        [OpenApiIgnore]
        public string CurrentUserId { get; set; }
    }

    public class GetWorkflowInfoQueryHandler : IRequestHandler<GetWorkflowInfoQuery, AuditModel>
    {
        private readonly IDbContext _db;
        private readonly IIdentityService _identityService;

        public GetWorkflowInfoQueryHandler(IDbContext db, IIdentityService identityService)
        {
            _db = db;
            _identityService = identityService;
        }

        public async Task< AuditModel > Handle(GetWorkflowInfoQuery request, CancellationToken cancellationToken)
        { 
             var result = await _db.GetConnection("Default").GetAsync<AuditModel>(request.Id);
            if (result is null)
            {
                throw new PreconditionException("流程 " + request.Id + " 不存在");
            }
            // Actions are computed from the stored record before any names are added.
            result.InitActions(request.CurrentUserId);

            //补全流程发起人与责任人的中文名及所属组织
            var responsibleUser = await _identityService.GetUserAsync(result.ResponsiblePerson);
            // If the responsible person can't be resolved, all three fields stay null instead of
            // the request failing.
            result.ResponsiblePersonName = responsibleUser?.Name;
            result.ResponsiblePersonOrgNumber = responsibleUser?.OrgNumber;
            result.ResponsiblePersonOrgFullPath = responsibleUser?.OrgFullPath;
            // The creator gets only a name, looked up separately by CreatedBy.
            result.CreatedByName = await _identityService.GetUserNameAsync(result.CreatedBy);
            return result;
        }
    }
}
