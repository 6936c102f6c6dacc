/*
 * Holds replaceable callbacks for the handler. The default validation builds claims in order: a
 * name identifier from the user id, then a name claim and role claims from the resolved services,
 * then any extra claims from an ILessClaims service. It then sets the principal and marks the
 * context successful. The default failure callback does nothing, so the handler rethrows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace AspNetCore.AuthLess.Events
{
    public class AuthLessEvents
    {
        /// <summary>
        /// Invoked if exceptions are thrown during request processing.
        /// </summary>
        public System.Func<AuthLessFailedContext, Task> OnAuthenticationFailed { get; set; } = context => Task.CompletedTask;

        /// <summary>
        /// Invoked when userId validate.
        /// add user claims when specified userId is matched
        /// </summary>
        public System.Func<AuthLessContext, Task> OnValidatePrincipal { get; set; } = async context =>
        {
            List<Claim> claims = new List<Claim>
            {
                new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier", context.UserId,"http://www.w3.org/2001/XMLSchema#string",context.Options.ClaimsIssuer)
            };
            await AddUserNameClaimAsync(context, claims);
            await AddUserRolesClaimAsync(context, claims);

            // GetService returns null when no ILessClaims is registered, so this step is skipped.
            if (context.HttpContext.RequestServices.GetService(typeof(ILessClaims)) is ILessClaims lessClaims)
            {
                await lessClaims.AppendAsync(context, claims);
            }

            // The identity's authentication type is the scheme name, so it counts as authenticated
            // even when it holds only the id claim.
            context.Principal = new ClaimsPrincipal(new ClaimsIdentity(claims, context.Scheme.Name));
            context.Success();
        };

        public virtual Task AuthenticationFailed(AuthLessFailedContext context) => OnAuthenticationFailed(context);

        public virtual Task ValidatePrincipal(AuthLessContext context) => OnValidatePrincipal(context);


        private static async Task AddUserRolesClaimAsync(AuthLessContext context, List<Claim> claims)
        {

            // Resolved from the request's services; AddLess registers DefaultUserRolesResolver
            // unless another implementation was registered first.
            var rolesResolver = context.HttpContext.RequestServices.GetService(typeof(IUserRolesResolver)) as IUserRolesResolver;

            var userRoles = await rolesResolver.GetUserRolesAsync(context).ConfigureAwait(false);
            // A null or empty list adds nothing. Each entry becomes its own role claim, including
            // the empty string that "a,,b" produces.
            if (userRoles != null && userRoles.Any())
            {
                foreach (string role in userRoles)
                {
                    claims.Add(new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", role, "http://www.w3.org/2001/XMLSchema#string", context.Options.ClaimsIssuer));
                }
            }
        }

        private static async Task AddUserNameClaimAsync(AuthLessContext context, List<Claim> claims)
        {
            var userNameResolver = context.HttpContext.RequestServices.GetService(typeof(IUserNameResolver)) as IUserNameResolver;

            string userName = await userNameResolver.GetUserNameAsync(context).ConfigureAwait(false);
            // A null or empty name adds no name claim, and the identity keeps just the id and role
            // claims.
            if (!string.IsNullOrEmpty(userName))
            {
                claims.Add(new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", userName, "http://www.w3.org/2001/XMLSchema#string", context.Options.ClaimsIssuer));
            }
        }
    }
}
