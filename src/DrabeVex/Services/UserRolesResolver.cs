/*
 * Returns the roles of the user named by the request's X-UserId header, looking the user up
 * through the identity service. An unknown user gets an empty role list instead of an error.
 */
using AspNetCore.AuthLess;
using AspNetCore.AuthLess.Events;
using DrabeVex.Application;

namespace DrabeVex.Services;

public class UserRolesResolver : IUserRolesResolver
{
    private readonly IIdentityService _identityService;

    public UserRolesResolver(IIdentityService identityService)
    {
        _identityService = identityService;
    }

    public async Task<IEnumerable<string>> GetUserRolesAsync(AuthLessContext context)
    {
        var userId = context.Request.Headers["X-UserId"];
        var user = await _identityService.GetUserAsync(userId);
        if (user is null)
            return Array.Empty<string>();
        return user.Roles;
    }
}
