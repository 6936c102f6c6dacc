/*
 * Manages page content entries under /api/cms through Mediator. The class-level Authorize requires
 * an authenticated user for every action except the page listing, which AllowAnonymous opens to
 * any caller.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Controllers;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using Newtonsoft.Json;

namespace DrabeVex.Web.Controllers;

[Authorize]
[Route("/api/cms")]
[OpenApiTag("系统帮助模块")]
public class PageContentController : ApiController
{
    [AllowAnonymous]
    [HttpGet("pages")]
    [OpenApiOperation("页面信息列表", "获取所有页面相关配置信息")]
    public async Task<IEnumerable<PageContentInfo>> GetPageContents([FromQuery] GetPageInfosQuery cmd)
    {
        var res = await Mediator.Send(cmd);
        return res;
    }

    [HttpPost("pages")]
    [OpenApiOperation("更新页面信息", "根据 Key 更新相关页面配置信息")]
    public async Task UpdatePageContent()
    {
        // The body is read as raw text and deserialized with Newtonsoft.Json instead of model
        // binding, so the command's shape follows Newtonsoft's rules.
        var sr = new StreamReader(Request.Body);
        var body = await sr.ReadToEndAsync();
        var cmd = JsonConvert.DeserializeObject<UpdatePageContentCommand>(body);
        await Mediator.Send(cmd);
    }

    [HttpDelete("pages/{key}")]
    [OpenApiOperation("删除指定页面配置", "移除 Key 相关页面配置")]
    public async Task DeletePageContent([FromRoute] DeletePageContentCommand cmd)
    {
        await Mediator.Send(cmd);
    }
}
