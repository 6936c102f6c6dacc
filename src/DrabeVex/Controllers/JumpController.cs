using Dapper.Smoothie;
using Flurl;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Database;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[OpenApiTag("地址跳转模块")]
public class JumpController : ApiController
{
    #region [ Fields ]

    private readonly IActorService _actor;
    private readonly IDbContext _db;
    private readonly ILogger<JumpController> _logger;
    #endregion

    #region [ CTor ]

    public JumpController(
        IActorService actor,
        IDbContext db,
        ILogger<JumpController> logger)
    {
        _actor = actor;
        _db = db;
        _logger = logger;
    }
    #endregion
    #region [ Actions ]

    [HttpGet("/jumps/{id}/go")]
    [AllowAnonymous]
    [OpenApiOperation("三方待办链接跳转", "三方待办链接跳转")]
    public async Task<IActionResult> TodoView([FromRoute] string id)
    {
        using (var conn = _db.GetConnection("Default"))
        {
            // Looked up by primary key; null means no row, which drives the fallback below.
            var item = await conn.GetAsync<JumpUrl>(id);
            if (item == null)
            {
                _logger.LogInformation("未记录的跳转记录 {id}", id);
                // 尝试以 id 直接按 todo 兜底
                var todo = await conn.GetAsync<TodoInfo>(id);
                if (todo != null)
                {
                    _logger.LogInformation("未找到跳转记录 {id} ，使用 todo 链接 {url} 兜底", id, todo.Url);

                    return Redirect(GetRedirectUrl(todo.Url, todo.Id));
                }
                ViewBag.Code = 404;
                return View("Error");
            }

            // 发送跳转行为消息
            _actor.Send(new VisitJumpUrlCommand
            {
                Id = id,
            });

            return Redirect(GetRedirectUrl(item.TargetUrl, item.Id));
        }

    }

    #endregion


    private string GetRedirectUrl(string url, string todoId)
    {
        var isMobile = Request.IsMobile();
        if (!isMobile)
        {
            return url;
        }


        return $"/mobile/#/{url.SetQueryParam("tid", todoId)}";

    }
}
