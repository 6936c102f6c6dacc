/*
 * Base class for authorized API controllers routed under api/ plus the controller name. The
 * mediator and current-user service are resolved from the request's services on first use and then
 * cached for the controller instance.
 */
using DrabeVex.Application.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Controllers
{
    [ApiController]
    [Authorize]
    [Route("api/[controller]")]
    public abstract class ApiController: Controller
    {
        private IMediator _mediator;
        protected IMediator Mediator => _mediator ??= HttpContext.RequestServices.GetService<IMediator>();

        private ICurrentUserService _currentUser;
        /// <summary>
        /// CurrentUserId and IsAdmin share one cached ICurrentUserService, so whichever is read
        /// first resolves it.
        /// </summary>
        public string CurrentUserId => (_currentUser  ??= HttpContext.RequestServices.GetService<ICurrentUserService>()).UserId;
        public bool IsAdmin => (_currentUser  ??= HttpContext.RequestServices.GetService<ICurrentUserService>()).IsAdmin;
    }
}
