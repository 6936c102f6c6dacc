/*
 * Finds which of the given projects the current user may not edit all tasks for, returning their
 * puids. Handle sends each puid in order through CheckCanChangeAsync, which here checks scheduling
 * rights, and collects the failures. Unlike the other project checks, this handler has no mediator
 * and does not ask whether the project is being changed. It goes straight from the user id check
 * to loading the project. After that come the status rules, then the admin role, then
 * HasProjectSchedulePower.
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
    /// 检查项目是否不允许编辑全部任务
    /// </summary>
    public class CheckProjectsCannotScheduleQuery : IRequest<IEnumerable<string>>, ICurrentUserId
    {
        /// <summary>
        /// The puids passed here become ProjectPuids. CurrentUserId is assigned separately, and
        /// while it is null or empty every puid ends up in the result.
        /// </summary>
        public CheckProjectsCannotScheduleQuery(params string[] puids)
        {
            ProjectPuids = puids;
        }

        public IEnumerable<string> ProjectPuids { get; set; }
        public string CurrentUserId { get; set; }
    }

    /// <summary>
    /// 检查项目是否不允许编辑全部任务处理者
    /// </summary>
    public class CheckProjectsCannotCreateScheduleHandler : IRequestHandler<CheckProjectsCannotScheduleQuery, IEnumerable<string>>
    {
        private readonly IProjectReadOnlyRepository _projectRepo;
        private readonly IHelperRepository _helperRepo;

        public CheckProjectsCannotCreateScheduleHandler(
            IProjectReadOnlyRepository projectRepo,
            IHelperRepository helperRepo)
        {
            _projectRepo = projectRepo;
            _helperRepo = helperRepo;
        }

        public async Task<IEnumerable<string>> Handle(CheckProjectsCannotScheduleQuery request, CancellationToken cancellationToken)
        {
            var cannotChangeProjectPuidList = new List<string>();

            // A failing check adds the puid. A passing one adds nothing, so an empty result means
            // every puid may be edited.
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
        /// 检查项目是否允许编辑全部任务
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

            // 项目是否存在
            var project = await _projectRepo.GetProjectByPuidAsync(puid);

            // Any one of five conditions refuses the project: it is null or deleted, its Status is
            // a cannot-schedule status, its ShowStatus is Completed or DelayCompleted, or its
            // Status fails IsCanChangeStatus. For example, a project with ShowStatus
            // DelayCompleted is refused even when its Status passes both status checks. The
            // short-circuit keeps project from being read when it is null.
            if ((project?.IsDeleted ?? true) || project.Status.IsCannotScheduleStatus() || project.ShowStatus == ProjectShowStatus.Completed ||
                project.ShowStatus == ProjectShowStatus.DelayCompleted || !project.Status.IsCanChangeStatus())
            {
                return false;
            }

            // 管理员可以编辑
            if (await _helperRepo.IsInRole(userId, "admin"))
            {
                return true;
            }

            if (await _helperRepo.HasProjectSchedulePower(puid, userId))
            {
                return true;
            }

            return false;
        }
    }
}
