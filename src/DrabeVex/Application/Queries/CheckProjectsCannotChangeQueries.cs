/*
 * Returns the puids, out of a given list, for which the current user may not submit a status
 * change. Handle checks each puid in turn with CheckCanChangeAsync and collects those that get
 * false. CheckCanChangeAsync first requires a user id. It then refuses a project that
 * GetProjectIsChangingQuery reports as changing, a missing or deleted project, a status that fails
 * IsCanChangeStatus, and a Completed project that still needs a receipt. Only after that does it
 * accept an admin or a user with change power on that project.
 */
using DrabeVex;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Repositories;
using MediatR;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 检查项目是否不允许本次变更
    /// </summary>
    public class CheckProjectsCannotChangeQuery : IRequest<IEnumerable<string>>, ICurrentUserId
    {
        /// <summary>
        /// Calling with no puids gives an empty ProjectPuids and therefore an empty result.
        /// CurrentUserId has to be set separately after construction.
        /// </summary>
        public CheckProjectsCannotChangeQuery(params string[] puids)
        {
            ProjectPuids = puids;
        }

        public IEnumerable<string> ProjectPuids { get; set; }
        public string CurrentUserId { get; set; }
    }

    /// <summary>
    /// 检查项目是否不允许提交状态变更处理者
    /// </summary>
    public class CheckProjectsCannotChangeHandler : IRequestHandler<CheckProjectsCannotChangeQuery, IEnumerable<string>>
    {
        private readonly IProjectReadOnlyRepository _projectRepo;
        private readonly IMediator _mediator;
        private readonly IHelperRepository _helperRepo;

        public CheckProjectsCannotChangeHandler(
            IProjectReadOnlyRepository projectRepo,
            IMediator mediator,
            IHelperRepository helperRepo)
        {
            _projectRepo = projectRepo;
            _mediator = mediator;
            _helperRepo = helperRepo;
        }

        public async Task<IEnumerable<string>> Handle(CheckProjectsCannotChangeQuery request, CancellationToken cancellationToken)
        {
            var cannotChangeProjectPuidList = new List<string>();

            // Each puid costs several awaited lookups, run one after another. A duplicate puid is
            // checked again and appears twice in the result.
            foreach (var puid in request.ProjectPuids)
            {
                if (await CheckCanChangeAsync(puid, request.CurrentUserId) == false)
                {
                    cannotChangeProjectPuidList.Add(puid);
                }
            }

            return cannotChangeProjectPuidList;
        }

        /// <summary>
        /// 检查项目是否允许提交状态变更处理者
        /// </summary>
        /// <param name="puid"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        private async Task<bool> CheckCanChangeAsync(string puid, string userId)
        {
            // 未登录禁止
            if (userId.IsNullOrEmpty())
            {
                return false;
            }

            // 项目正在被变更
            if (await _mediator.Send(new GetProjectIsChangingQuery(puid)))
            {
                return false;
            }

            // 项目是否存在
            var project = await _projectRepo.GetProjectByPuidAsync(puid);
            // Both a null project and IsDeleted true lead to false. The || short-circuit keeps a
            // null project from reaching the Status check.
            if ((project?.IsDeleted ?? true) || !project.Status.IsCanChangeStatus())
            {
                return false;
            }

            //  已终止项目时且需作废流转，不允许变更
            if (project.Status == ProjectStatus.Completed && project.IsNeedReceipt)
            {
                return false;
            }

            // 管理员可以变更
            if (await _helperRepo.IsInRole(userId, "admin"))
            {
                return true;
            }

            // 变更角色
            if (await _helperRepo.HasProjectChangePower(puid, userId))
            {
                return true;
            }

            return false;
        }
    }
}
