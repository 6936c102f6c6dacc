    /*
     * Carries the exception caught during authentication to AuthenticationFailed; a callback that
     * sets Result on this context replaces the rethrow with that result.
     */
    using System;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace AspNetCore.AuthLess.Events
{
    public class AuthLessFailedContext : ResultContext<AuthLessOptions>
    {
        public AuthLessFailedContext(HttpContext context, AuthenticationScheme scheme, AuthLessOptions options) : base(context, scheme, options)
        {
        }

        public Exception Exception { get; set; }
    }
}
