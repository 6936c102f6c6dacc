/*
 * Keeps per-user "recently used" lists of users and organizations under /api/lately. Reads send
 * raw SQL as a SqlQuery through the mediator, filtered on belong_to equal to the caller's id. They
 * return the newest ten by latest_used_on. Writes send add commands through the mediator, either
 * bound from the body or built from a route id. None of the add actions set an owner id here; the
 * controller passes only what the request supplies.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database.Application;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers
{
    [OpenApiTag("最近使用模块")]
    [Authorize]
    public class LatelyController : ApiController
    {
        /// <summary>
        /// Source of the caller's id, used as the belong_to filter in both list queries.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;

        public LatelyController(ICurrentUserService currentUserService)
        {
            _currentUserService = currentUserService;
        }


        /// <summary>
        /// 获取最近使用用户列表
        /// </summary>
        [SwaggerResponse(typeof(IEnumerable<IUserInfo>))]
        [HttpGet("/api/lately/users")]
        [OpenApiOperation("获取最近使用用户列表", "获取最近使用用户列表")]
        public async Task<object> GetLatelyUsersAsync()
        {
            // Joins the caller's lately_user rows to user info and drops disabled users before
            // ordering. Sorting descending then taking ten keeps the ten most recent. If twelve
            // rows exist, the two oldest are left out.
            var result = await Mediator.Send(new SqlQuery(@"select ui.* from vw_user_info ui
                                                      inner join lately_user lu on ui.user_id=lu.user_id
                                                      where lu.belong_to=@belong_to and ui.is_disabled=false
                                                      order by lu.latest_used_on desc
                                                      limit 10", new {belong_to = _currentUserService.UserId}, false));
            return result;
        }
        /// <summary>
        /// 获取最近使用组织列表
        /// </summary>
        [SwaggerResponse(typeof(IEnumerable<OrganizationInfo>))]
        [HttpGet("/api/lately/organizations")]
        [OpenApiOperation("获取最近使用组织列表", "获取最近使用组织列表")]
        public async Task<object> GetLatelyOrganizationsAsync()
        {
            // Same shape as the user list, but only organizations whose status equals
            // OrgStatus.Normal are kept. The status is passed as a parameter rather than written
            // into the SQL.
            var result = await Mediator.Send(new SqlQuery(@"select oi.* from organization_info oi
                                                      inner join lately_organization lo on oi.org_number=lo.org_number
                                                      where lo.belong_to=@belong_to and oi.org_status=@orgStatus
                                                      order by lo.latest_used_on desc
                                                      limit 10",
                new {belong_to = _currentUserService.UserId,orgStatus=OrgStatus.Normal}, false));
            return result;
        }

        /// <summary>
        /// 添加最近使用用户列表
        /// </summary>
        [HttpPost("/api/lately/users")]
        [OpenApiOperation("添加最近使用用户列表", "添加最近使用用户列表")]
        public async Task<CommandResult> AddLatelyUserAsync([FromBody]AddLatelyUserCommand cmd)
        {
            // The bound command is forwarded unchanged.
            var result = await Mediator.Send(cmd);
            return result;
        }

        /// <summary>
        /// 添加最近使用用户列表
        /// </summary>
        [HttpPost("/api/lately/users/{userId}")]
        [OpenApiOperation("添加最近使用用户列表", "添加最近使用用户列表")]
        public async Task<CommandResult> AddLatelyUserByIdAsync(string userId)
        {
            // The route form builds a command with only UserId set, so every other property keeps
            // its default.
            var result = await Mediator.Send(new AddLatelyUserCommand(){UserId = userId});
            return result;
        }
        /// <summary>
        /// 添加最近使用组织列表
        /// </summary>
        [HttpPost("/api/lately/organizations")]
        [OpenApiOperation("添加最近使用组织列表", "添加最近使用组织列表")]
        public async Task<CommandResult> AddLatelyOrganizationAsync([FromBody]AddLatelyOrganizationCommand cmd)
        {
            var result = await Mediator.Send(cmd);
            return result;
        }
        /// <summary>
        /// 添加最近使用组织列表
        /// </summary>
        [HttpPost("/api/lately/organizations/{orgNumber}")]
        [OpenApiOperation("添加最近使用组织列表", "添加最近使用组织列表")]
        public async Task<CommandResult> AddLatelyOrganizationByIdAsync(string orgNumber)
        {
            // Like the user route form, only OrgNumber is set on the new command.
            var result = await Mediator.Send(new AddLatelyOrganizationCommand(){OrgNumber = orgNumber});
            return result;
        }
    }
}
