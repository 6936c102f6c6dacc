/*
 * Authenticates a request from its headers. When a trust code is set, the X-Less header must equal
 * it exactly. An empty X-UserId gives no result. Otherwise an AuthLessContext holding the user id
 * goes to the events' ValidatePrincipal, and its result decides success, failure or no result. Any
 * exception raised along the way goes to AuthenticationFailed, which may supply a result; without
 * one, the exception is rethrown.
 */
using System;
using System.Threading.Tasks;
using AspNetCore.AuthLess.Events;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Text.Encodings.Web;
using System.Security.Claims;

namespace AspNetCore.AuthLess
{
    internal class AuthLessHandler : AuthenticationHandler<AuthLessOptions>
    {
        public AuthLessHandler(
            IOptionsMonitor<AuthLessOptions> options,
            ILoggerFactory logger,
            UrlEncoder encoder,
            ISystemClock clock
            ) 
            : base(options, logger, encoder, clock)
        {
        }

        /// <summary>
        /// Typed view over the base handler's events object; the cast expects an AuthLessEvents,
        /// and CreateEventsAsync supplies a default one when none is configured.
        /// </summary>
        protected AuthLessEvents Events
        {
            get { return (AuthLessEvents)base.Events; }
            set { base.Events = value; }
        }

        protected override Task<object> CreateEventsAsync() => Task.FromResult<object>(new AuthLessEvents());

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            //校验请求头中可信字段的值
            if(!string.IsNullOrEmpty(Options.TrustCode) && (string)Request.Headers["X-Less"] != Options.TrustCode)
            {
                // A missing X-Less header converts to null, so it fails here too whenever a trust
                // code is set.
                Logger.LogWarning("The value of X-Less header is not equal TrustCode");
                return AuthenticateResult.Fail("Not a trusted request!");
            }

            try
            {

                //没有用户Id则认为是匿名用户
                string userId = (string)Request.Headers["X-UserId"];
                if (string.IsNullOrEmpty(userId))
                {
                    return AuthenticateResult.NoResult();
                }
                // The context starts without a result. ValidatePrincipal must call Success or Fail
                // on it, or the handler falls through to NoResult.
                var validateCredentialsContext = new AuthLessContext(Context, Scheme, Options)
                {
                    UserId = userId
                };
                await Events.ValidatePrincipal(validateCredentialsContext);
                if (validateCredentialsContext.Result != null && validateCredentialsContext.Result.Succeeded)
                {
                    // The ticket takes the principal that ValidatePrincipal placed on the context,
                    // under this scheme's name.
                    return AuthenticateResult.Success(new AuthenticationTicket(validateCredentialsContext.Principal, Scheme.Name));
                }
                else if (validateCredentialsContext.Result != null && validateCredentialsContext.Result.Failure != null)
                {
                    return AuthenticateResult.Fail(validateCredentialsContext.Result.Failure);
                }

                // No success or failure result on the validate credentials context is ok, same as cookie
                return AuthenticateResult.NoResult();
            }
            catch (Exception ex)
            {
                var authenticationFailedContext = new AuthLessFailedContext(Context, Scheme, Options)
                {
                    Exception = ex
                };
                await Events.AuthenticationFailed(authenticationFailedContext);
                if (authenticationFailedContext.Result != null)
                {
                    return authenticationFailedContext.Result;
                }

                // A bare throw keeps the original stack trace for callers further up the pipeline.
                throw;
            }
        }
    }
}
