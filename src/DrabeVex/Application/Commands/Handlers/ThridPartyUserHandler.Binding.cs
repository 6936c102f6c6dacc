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
    /// Gives a user who comes without a local account id the account it is bound to, else the
    /// program user it matches by e-mail or mobile (AutoBindThridPartyUserCommand), else a new one
    /// (NewUserIdCommand: from the e-mail, else from the name's pinyin, made unique). A new account
    /// is active, so the licence's user count must allow one more: when it doesn't, the user gets
    /// no account and false comes back.
    /// </summary>
    private async Task<bool> AssignUserIdAsync(ThridPartyUser user, string mobile)
    {
        if (user.UserId.IsNotNullAndWhiteSpace()) return true;

        user.UserId = (await _mediator.Send(new AutoBindThridPartyUserCommand
        {
            Id = user.Id,
            FromSource = user.FromSource,
            Email = user.Email,
            Mobile = mobile
        })).UserId;
        if (user.UserId.IsNotNullAndWhiteSpace()) return true;

        var check = await _mediator.Send(new CheckAddUserCountCommand());
        if (!check.IsOk)
        {
            _logger.LogWarning("三方用户 {name}({id}) 未建账号: {message}", user.Name, user.Id, check.Message);
            return false;
        }

        user.UserId = await _mediator.Send(new NewUserIdCommand
        {
            Id = user.Id,
            UserName = user.Name,
            Email = user.Email
        });
        return true;
    }
}
