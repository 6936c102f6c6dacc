/*
 * Lets admin users push server-sent events through the injected ISSEService. The three actions
 * differ only in target and payload: the caller's own user id, a group with one data line, or a
 * send with all lines.
 */
using System.Linq;
using System.Threading.Tasks;
using Lib.AspNetCore.ServerSentEvents;
using DrabeVex.Controllers;
using DrabeVex.SSE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Web.Controllers;

[Authorize(Roles = "admin")]
[Route("/api/sse")]
[OpenApiTag("系统帮助模块")]
public class SSEController : ApiController
{
    private readonly ISSEService _sse;

    public SSEController(ISSEService sse)
    {
        _sse = sse;
    }

    [HttpPost("send-user")]
    [OpenApiOperation("推送 SSE 用户消息", "推送 SSE 用户消息")]
    public async Task<IActionResult> SendUserMessageAsync([FromBody] ServerSentEvent evt)
    {
        // The target is the caller's own CurrentUserId, not a user named in the body; a null Data
        // passes null.
        await _sse.SendUserAsync(CurrentUserId, evt.Type, evt.Data?.ToArray());
        return Ok();
    }

    [HttpPost("send-group")]
    [OpenApiOperation("推送 SSE 群消息", "推送 SSE 群消息")]
    public async Task<IActionResult> SendGroupMessageAsync([FromBody] ServerSentEvent evt)
    {
        // Only the first data line is sent; an empty Data list gives null.
        await _sse.SendGroupAsync(evt.Type, evt.Data?.FirstOrDefault());
        return Ok();
    }

    [HttpPost("send")]
    [OpenApiOperation("推送 SSE 群消息", "推送 SSE 群消息")]
    public async Task<IActionResult> SendMessageAsync([FromBody] ServerSentEvent evt)
    {
        await _sse.SendAsync(evt.Type, evt.Data?.ToArray());
        return Ok();
    }
}
