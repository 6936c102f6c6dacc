/*
 * Lists the puids, from a given set, for which the current user may not hand a project's receipt
 * over to someone else. Handle checks the puids one by one with CheckCanTurnReceiptAsync and keeps
 * those that fail. The check requires a user id and a project that is not being changed. The
 * project must exist, must not be deleted, must have a status allowed by IsCanTurnReceiptStatus
 * and must need a receipt. It then accepts an admin or a user holding the receipt-turn power for
 * that project.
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
    /// 检查项目是否不允许转交处理
    /// </summary>
    public class CheckProjectsCannotTurnReceiptQuery : IRequest<IEnumerable<string>>, ICurrentUserId
    {
        /// <summary>
        /// The params puids are stored as ProjectPuids. CurrentUserId stays unset until assigned.
        /// </summary>
        public CheckProjectsCannotTurnReceiptQuery(params string[] puids)
        {
            ProjectPuids = puids;
        }

        public IEnumerable<string> ProjectPuids { get; set; }

        public string CurrentUserId { get; set; }
    }

    /// <summary>
    /// 检查项目是否不允许转交处理
    /// </summary>
    public class CheckProjectsCannotTurnReceiptHandler : IRequestHandler<CheckProjectsCannotTurnReceiptQuery, IEnumerable<string>>
    {
        private readonly IProjectReadOnlyRepository _projectRepo;
        private readonly IMediator _mediator;
        private readonly IHelperRepository _helperRepo;

        public CheckProjectsCannotTurnReceiptHandler(
            IProjectReadOnlyRepository projectRepo,
            IMediator mediator,
            IHelperRepository helperRepository)
        {
            _projectRepo = projectRepo;
            _mediator = mediator;
            _helperRepo = helperRepository;
        }

        public async Task<IEnumerable<string>> Handle(CheckProjectsCannotTurnReceiptQuery request, CancellationToken cancellationToken)
        {
            var cannotTurnProjectPuidList = new List<string>();

            // Checks run in order, one at a time. The output keeps the input order, including any
            // repeated puid.
            foreach (var puid in request.ProjectPuids)
            {
                if (await CheckCanTurnReceiptAsync(puid, request.CurrentUserId) == false)
                {
                    cannotTurnProjectPuidList.Add(puid);
                }
            }

            return cannotTurnProjectPuidList;
        }

        /// <summary>
        /// 检查申请人是否允许发起项目转交处理
        /// </summary>
        /// <param name="puid"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        private async Task<bool> CheckCanTurnReceiptAsync(string puid, string userId)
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
            // This rule is the reverse of the add and change checks: IsNeedReceipt must be true
            // here. A project that needs no receipt is refused, because there is no receipt to
            // hand over. A null project counts as deleted via ?? true, and || stops before Status
            // is read.
            if ((project?.IsDeleted ?? true) || !project.Status.IsCanTurnReceiptStatus() || !project.IsNeedReceipt)
            {
                return false;
            }

            // 管理员可以变更
            if (await _helperRepo.IsInRole(userId, "admin"))
            {
                return true;
            }

            // 变更角色
            if (await _helperRepo.HasProjectReceiptTurnPower(puid, userId))
            {
                return true;
            }

            return false;
        }
    }
}
