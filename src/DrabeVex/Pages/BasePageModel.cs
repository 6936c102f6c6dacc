/*
 * Base for authorized Razor pages. On first use it resolves the mediator, the current user service
 * and an SSO flag from the request's services, then keeps each for the page instance.
 */
using DrabeVex.Application.Interfaces;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;

namespace DrabeVex.Pages;

[Authorize]
public class BasePageModel : PageModel
{
    private IMediator _mediator;

    protected IMediator Mediator
    {
        get { return _mediator ??= HttpContext.RequestServices.GetService<IMediator>(); }
    }

    private ICurrentUserService _currentUser;

    public bool IsSystemAdmin
    {
        // IsSystemAdmin and CurrentUserId share one cached user service, so whichever property is
        // read first does the lookup.
        get { return (_currentUser ??= HttpContext.RequestServices.GetService<ICurrentUserService>()).IsAdmin; }
    }

    public string CurrentUserId
    {
        get { return (_currentUser ??= HttpContext.RequestServices.GetService<ICurrentUserService>()).UserId; }
    }

    /// <summary>
    /// A nullable bool lets a false result be cached too, so the configuration is read only once.
    /// </summary>
    private bool? _isSSOEnabled;
    public bool IsSSOEnabled => _isSSOEnabled ??= HttpContext.RequestServices.GetService<IConfiguration>().IsSSOEnabled();
}
