using DrabeVex.Application.Queries;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Domain;

public static class ThridPartyUserExtensions
{
    /// <summary>
    /// The user's account on the given outside platform (its thrid_party_user row of that source),
    /// or null when the user is unknown or has none.
    /// </summary>
    public static async Task<ThridPartyUser> GetByThridPartyAsync(this IUserInfo user, ThridPartyUserType type, IServiceProvider provider)
    {
        if (user == null) return null;
        return await provider.GetRequiredService<ISender>().Send(new GetThridPartyUserQuery
        {
            UserId = user.UserId,
            FromSource = type.GetDescription()
        });
    }
}
