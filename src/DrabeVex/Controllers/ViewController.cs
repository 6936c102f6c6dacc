/*
 * Base class for authorized view controllers routed by controller name alone. The mediator and
 * current-user service are resolved from request services on first use and then cached per
 * controller instance.
 */
using DrabeVex.Application.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Controllers
{
    [Route("[controller]")]
    [Authorize]
    public abstract class ViewController: Controller
    {
        private IMediator _mediator;
        protected IMediator Mediator => _mediator ??= HttpContext.RequestServices.GetService<IMediator>();

        private ICurrentUserService _currentUser;
        public string CurrentUserId => (_currentUser  ??= HttpContext.RequestServices.GetService<ICurrentUserService>()).UserId;

        /// <summary>
        /// IsSystemAdmin reads the IsAdmin flag through the same cached service that CurrentUserId
        /// uses.
        /// </summary>
        public bool IsSystemAdmin => (_currentUser  ??= HttpContext.RequestServices.GetService<ICurrentUserService>()).IsAdmin;
    }
}
