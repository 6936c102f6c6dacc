/*
 * Reacts to a UserInfoSyncedEvent by creating a login account for a user who has none yet. The
 * account lookup uses the user's id as its key. When no account is found, a CreateAccountCommand
 * with a generated password is sent through MediatR. When an account already exists, the event is
 * ignored and that account is left untouched.
 */
using System.Security.Cryptography;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// 同步『用户账户』信息
/// </summary>
public class SyncUserAccountHandler : IEventConsumer<UserInfoSyncedEvent>
{
    private readonly IDbContext _db;
    private readonly ISender _sender;

    public SyncUserAccountHandler(IDbContext db, ISender sender)
    {
        _db = db;
        _sender = sender;
    }

    public async Task ConsumeAsync(UserInfoSyncedEvent message, CancellationToken cancellationToken = default)
    {
        using (var conn = _db.GetConnection())
        {
            var user = message.User;
            var userAccount = await conn.GetAsync<UserAccount>(user.UserId);
            if (userAccount == null)
            {
                // The random password is 10 bytes as 20 hex characters plus a fixed suffix (29
                // characters, within the 30 that CreateAccountValidator allows). It is not
                // returned to anyone, and ShouldChangePassword is false.
                var password = Convert.ToHexString(RandomNumberGenerator.GetBytes(10)) + "@drabevex";
                
                // The account name equals the user id, and a user whose status is Disabled gets a
                // disabled account.
                var command = new CreateAccountCommand()
                {
                    UserId = user.UserId,
                    Account = user.UserId,
                    UserInfo = user,
                    Password = password,
                    ShouldChangePassword = false,
                    ConfirmPassword = password,
                    CurrentProcessPersonId = "drabevex",
                    IsDisabled = user.UserStatus == UserStatus.Disabled
                };

                await _sender.Send(command, cancellationToken);
            }
        }
    }
}
