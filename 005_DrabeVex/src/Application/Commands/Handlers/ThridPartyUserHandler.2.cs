using System.Data;
using Dapper.Smoothie;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands.Handlers;

public partial class SyncThridPartyUserHandler
{
    /// <summary>
    /// Writes a new binding of a third-party user into this program's database and returns it. Handle
    /// has given the user its account already (AssignUserIdAsync), so the caller learns which account
    /// the user is bound to.
    /// </summary>
    private async Task<ThridPartyUser> InsertThirdPartyUserAsync(IDbConnection conn, ThridPartyUser user)
    {
        user.CreatedOn = _time.Now;
        await conn.InsertAsync(user);
        return user;
    }

    /// <summary>
    /// Gives a user who comes without a local account id the account it is bound to, else a new
    /// one (NewUserIdCommand: from the e-mail, else from the name's pinyin, made unique).
    /// </summary>
    private async Task AssignUserIdAsync(ThridPartyUser user)
    {
        if (user.UserId.IsNullOrWhiteSpace())
        {
            user.UserId = await _mediator.Send(new NewUserIdCommand
            {
                Id = user.Id,
                UserName = user.Name,
                Email = user.Email
            });
        }
    }
}
