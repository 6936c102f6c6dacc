/*
 * Builds project statistics reports from a search request. The request is forced to page 1 with an
 * unlimited size, and runs of whitespace in the keyword are collapsed. Matching project ids are
 * then resolved through the MediatR sender, and report rows are loaded for those ids. Results come
 * back as JSON or as an Excel download. The email variant only counts the matches and then hands
 * the request to the actor service as a background command. The refresh endpoints post commands to
 * the actor service and return without waiting.
 */
using System.Text.RegularExpressions;
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers
{
    [OpenApiTag("报表服务")]
    [Route("api/report")]
    [Authorize]
    public class ProjectReportController : ApiController
    {
        /// <summary>
        /// Runs long report work in the background; each Send here is fire-and-forget.
        /// </summary>
        private readonly INorvoRixActorService _actor;
        /// <summary>
        /// Runs the search, count and report queries and awaits their results.
        /// </summary>
        private readonly ISender _sender;

        public ProjectReportController(INorvoRixActorService actor, ISender sender)
        {
            _actor = actor;
            _sender = sender;
        }

        /// <summary>
        /// 刷新报表
        /// </summary>
        /// <param name="cmd"></param>
        [HttpGet("refresh")]
        public void RefreshReport([FromQuery] RefreshProjectReportCommand cmd)
        {
            // Posted without awaiting, so the request ends before the refresh runs.
            _actor.Send(cmd);
        }

        /// <summary>
        /// 获取报表信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet("projects-json")]
        public async Task<IEnumerable<ProjectReport>> GetReportInfo([FromQuery] SearchProjectsRequest query)
        {
            // The caller's id is set on the request before the search, so results are computed for
            // that user.
            query.CurrentUserId = CurrentUserId;
            var projects = await GetReportProjects(query);
            return projects;
        }

        /// <summary>
        /// 下载报表
        /// </summary>
        /// <param name="query"></param>
        /// <param name="currentUser"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [HttpGet("projects/email")]
        public async Task<IActionResult> GetEmailReportFile([FromQuery] SearchProjectsRequest query,
            [FromServices] ICurrentUserService currentUser, [FromQuery] string fileName = "项目统计报表")
        {
            // Same normalisation as GetReportProjects, repeated here because this path only counts
            // matches. Example: "  a \t b " becomes "a b".
            query.Page = 1;
            query.Limit = int.MaxValue;
            if (query.Q != null) query.Q = Regex.Replace(query.Q, @"\s+", " ").Trim();
            query.CurrentUserId = currentUser.UserId;
            // Only the number of matches is checked here. Building and mailing the report is left
            // to whatever handles EmailReportCommand.
            var count = await _sender.Send(query.MapTo<SearchProjectReportsCountQuery>());
            if (count > 0)
            {
                // The normalised request object itself travels in the command, so the background
                // job searches with the same filters.
                _actor.Send(new EmailReportCommand { CurrentUserId = currentUser.UserId, Request = query, FileName = fileName });
                return Ok(new { message = "下载任务已启动" });
            }
            else
            {
                throw new PreconditionException("没有找到匹配的项目");
            }
        }

        /// <summary>
        /// 下载报表
        /// </summary>
        /// <param name="query"></param>
        /// <param name="currentUser"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [HttpGet("projects")]
        public async Task<IActionResult> GetReportFile([FromQuery] SearchProjectsRequest query,
            [FromServices] ICurrentUserService currentUser, [FromQuery] string fileName = "项目统计报表")
        {
            query.CurrentUserId = currentUser.UserId;
            // Throws a PreconditionException when nothing matches, so no empty workbook is
            // produced.
            var projects = await GetReportProjects(query);
            return WriteExcel(projects, fileName);
        }

        /// <summary>
        /// 刷新归档项目报表
        /// </summary>
        /// <param name="actor"></param>
        /// <returns></returns>
        [HttpGet("refresh-closed-projects-report")]
        public IActionResult RefreshClosedReportReport([FromServices] INorvoRixActorService actor)
        {
            // Uses the actor service injected into the action rather than the field; both post the
            // command without waiting.
            actor.Send(new RefreshClosedProjectReportsCommand());
            return Ok("初始化任务已启动");
        }

        /// <summary>
        /// Shared by the JSON and Excel endpoints. The caller must set CurrentUserId before
        /// calling.
        /// </summary>
        private async Task<IEnumerable<ProjectReport>> GetReportProjects(SearchProjectsRequest query)
        {
            query.Page = 1;
            // int.MaxValue as the page size returns every match in one page.
            query.Limit = int.MaxValue;
            if (query.Q != null) query.Q = Regex.Replace(query.Q, @"\s+", " ").Trim();
            var ids = await _sender.Send(query.MapTo<SearchProjectReportsQuery>());
            // Only an empty list is rejected. A null id result passes through, and
            // GetProjectReportQuery then receives null Ids.
            if (ids != null && !ids.Any()) throw new PreconditionException("没有找到匹配的项目");
            var projects = await _sender.Send(
                new GetProjectReportQuery { Ids = ids?.ToArray(), Order = query.Order, IsDefaultQuery = query.IsDefault() });
            // A null report set is reported as "no matching projects", the same as an empty id
            // list.
            if (projects == null) throw new PreconditionException("没有找到匹配的项目");
            return projects;
        }

        private IActionResult WriteExcel(IEnumerable<ProjectReport> projects, string filename)
        {
            // The helper builds the workbook stream for the current user. FileStreamResult writes
            // it to the response and disposes it afterwards.
            var memory = ReportHelper.GetReportExcelStream(projects, CurrentUserId);
            return new FileStreamResult(memory, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
            {
                FileDownloadName = filename.IsNullOrWhiteSpace()
                    ? $"项目报表-{DateTime.Now:yyyyMMddHHmmssfff}.xlsx"
                    : filename
            };
        }
    }
}
