/*
 * Decides, for each given project puid, whether the current user may submit a handler for it, and
 * returns the puids that are refused. Handle walks the puids in order and awaits CheckCanAddAsync
 * for one puid at a time. CheckCanAddAsync runs its checks in a fixed order: the user id, whether
 * the project is being changed, the project's existence and status, and then the user's rights.
 * The first check that fails returns false. An admin role or the per-project add power returns
 * true.
 */
using DrabeVex;
using DrabeVex.Application.Interfaces;
using DrabeVex.Repositories;
using MediatR;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 检查项目是否不允许提交处理者
    /// </summary>
    public class CheckProjectsCannotAddQuery : IRequest<IEnumerable<string>>, ICurrentUserId
    {
        /// <summary>
        /// The params array becomes ProjectPuids as it is, so a call with no arguments gives an
        /// empty list and an empty result. CurrentUserId is not set here; if it stays null or
        /// empty, the first check refuses every project.
        /// </summary>
        public CheckProjectsCannotAddQuery(params string[] puids)
        {
            ProjectPuids = puids;
        }

        public IEnumerable<string> ProjectPuids { get; set; }
        public string CurrentUserId { get; set; }
    }

    /// <summary>
    /// 检查项目是否不允许提交处理者
    /// </summary>
    public class CheckProjectsCannotAddHandler : IRequestHandler<CheckProjectsCannotAddQuery, IEnumerable<string>>
    {
        private readonly IProjectReadOnlyRepository _projectRepo;
        private readonly IMediator _mediator;
        private readonly IHelperRepository _helperRepo;

        public CheckProjectsCannotAddHandler(
            IProjectReadOnlyRepository projectRepo,
            IMediator mediator,
            IHelperRepository helperRepository)
        {
            _projectRepo = projectRepo;
            _mediator = mediator;
            _helperRepo = helperRepository;
        }

        public async Task<IEnumerable<string>> Handle(CheckProjectsCannotAddQuery request, CancellationToken cancellationToken)
        {
            var cannotAddProjectPuidList = new List<string>();

            // Checks run one after another, not in parallel. The result keeps the input order, and
            // a puid given twice is checked and listed twice.
            foreach (var puid in request.ProjectPuids)
            {
                if (await CheckCanAddAsync(puid, request.CurrentUserId) == false)
                {
                    cannotAddProjectPuidList.Add(puid);
                }
            }

            return cannotAddProjectPuidList;
        }

        /// <summary>
        /// 检查申请人是否允许发起项目处理者提交
        /// </summary>
        /// <param name="puid"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        private async Task<bool> CheckCanAddAsync(string puid, string userId)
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
            // A null project makes project?.IsDeleted null, and ?? true turns that into true, so a
            // missing project is refused like a deleted one. Because || short-circuits,
            // project.Status is never read when project is null.
            if ((project?.IsDeleted ?? true) || !project.Status.IsCanAddStatus())
            {
                return false;
            }

            // 已终止项目时且需作废流转，不允许变更
            if (project.Status == ProjectStatus.Completed &&
                project.IsNeedReceipt)
            {
                return false;
            }
         
            // 管理员可以变更
            if (await _helperRepo.IsInRole(userId, "admin"))
            {
                return true;
            }

            // 提交角色
            if (await _helperRepo.HasProjectAddPower(puid, userId))
            {
                return true;
            }

            return false;
        }
    }
}
