/*
 * Exposes endpoints for the project search index and for searching. Refreshing one project first
 * awaits the stakeholder refresh through the mediator, then posts the index write to the actor
 * service. The stakeholder-only refresh and the full rebuild are posted to the actor service and
 * not awaited. Index removal and both searches go through the mediator and return its results
 * directly. The keyword endpoint splits text with the segmenter service.
 */
using NorvoRix.Actors;
using DrabeVex.Actors;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers
{
    [Authorize]
    [OpenApiTag("搜索服务")]
    public class SearchController : ApiController
    {
        /// <summary>
        /// 刷新项目索引
        /// </summary>
        [HttpGet("/api/search/refresh/{id}")]
        [Authorize(Roles = "admin")]
        [OpenApiOperation("刷新项目索引","刷新项目索引")]
        public async Task<IActionResult> RefreshProjectIndex([FromRoute] long id, [FromServices]INorvoRixActorService actor)
        {
            // Awaited first, so the stakeholder data is refreshed before the index write is
            // queued. If this throws, no index write is sent.
            await Mediator.Send(new RefreshProjectStackHoldersCommand(id));
            actor.Send(new WriteProjectIndexCommand { Id = id });
            return Ok("done");
        }

        /// <summary>
        /// 刷新项目干系人
        /// </summary>
        [HttpGet("/api/search/refresh/{id}/stakeholder")]
        [Authorize(Roles = "admin")]
        [OpenApiOperation("刷新项目干系人","刷新项目干系人")]
        public IActionResult RefreshProjectStakeHolders([FromRoute] long id, [FromServices]INorvoRixActorService actor)
        {
            // Same command as the single-project refresh, but posted to the actor, so "done" only
            // means the work was queued.
            actor.Send(new RefreshProjectStackHoldersCommand(id));
            return Ok("done");
        }
        
        /// <summary>
        /// 获取分词
        /// </summary>
        [HttpGet("/api/search/cut-keywords")]
        [OpenApiOperation("获取分词","获取分词")]
        public string[] RefreshAllProjectIndex([FromServices] ISegmenterService segmenter,[FromQuery]string keywords)
        {
            // Null or blank keywords return an empty array without calling the segmenter.
            if (keywords.IsNotNullAndWhiteSpace())
            {
                return segmenter.Cut(keywords, false, true).ToArray();
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// 刷新全部项目索引
        /// </summary>
        [HttpGet("/api/search/refresh-all")]
        [Authorize(Roles = "admin")]
        [OpenApiOperation("刷新全部项目索引","刷新全部项目索引")]
        public string RefreshAllProjectIndex([FromServices]INorvoRixActorService actor)
        {
            // The generic argument routes the message to ProjectSearchActor explicitly. The reply
            // comes back before the rebuild runs.
            actor.Send<ProjectSearchActor>(new RefreshAllProjectIndex());
            return "ok, begin refresh the search index of all projects";
        }

        /// <summary>
        /// 删除项目索引
        /// </summary>
        /// <param name="id">项目编号</param>
        /// <returns></returns>
        [HttpGet("/api/search/remove/{id}")]
        [OpenApiOperation("删除项目索引","删除项目索引")]
        [Authorize(Roles ="admin")]
        public Task<CommandResult> RemoveProjectIndexAsync([FromRoute] long id)
        {
            // Returns the mediator task directly, so the command's result becomes the response
            // body.
            return Mediator.Send(new RemoveProjectIndexCommand { Id = id });
        }

        /// <summary>
        /// 搜索项目
        /// </summary>
        [HttpPost("/api/search/projects")]
        [OpenApiOperation("搜索项目","搜索项目")]
        public Task<IEnumerable<long>> SearchProjectsAsync([FromBody]SearchProjectsQuery query)
        {
            // Returns matching project ids. This shares its name with the count action below; the
            // two are told apart by route and body type.
            return Mediator.Send(query);
        }

        /// <summary>
        /// 搜索项目数量
        /// </summary>
        [HttpPost("/api/search/projects-count")]
        [OpenApiOperation("搜索项目数量","搜索项目数量")]
        public Task<int> SearchProjectsAsync([FromBody]SearchProjectsCountQuery query)
        {
            // Returns only the number of matches for the same kind of search.
            return Mediator.Send(query);
        }
    }
}
