/*
 * Carries the X-UserId value into ValidatePrincipal, which sets Principal on this context and then
 * calls Success or Fail.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace AspNetCore.AuthLess.Events
{
    public class AuthLessContext : ResultContext<AuthLessOptions>
    {
        public AuthLessContext(HttpContext context, AuthenticationScheme scheme, AuthLessOptions options) : base(context, scheme, options)
        {
        }

        public string UserId { get; set; }
    }
}
