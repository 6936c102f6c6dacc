/*
 * The view component counterpart of BasePageModel, without the SSO flag. It lazily resolves the
 * mediator and current user service from the request's services and caches them per instance.
 */
using DrabeVex.Application.Interfaces;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Pages;

public abstract class BaseViewComponent : ViewComponent
{
    private IMediator _mediator;

    protected IMediator Mediator
    {
        get { return _mediator ??= HttpContext.RequestServices.GetService<IMediator>(); }
    }

    private ICurrentUserService _currentUser;

    public bool IsSystemAdmin
    {
        // Shares its cached service with CurrentUserId, so only the first read resolves it.
        get { return (_currentUser ??= HttpContext.RequestServices.GetService<ICurrentUserService>()).IsAdmin; }
    }

    public string CurrentUserId
    {
        get { return (_currentUser ??= HttpContext.RequestServices.GetService<ICurrentUserService>()).UserId; }
    }
}
