/*
 * Lets an administrator set a user's password. The user must exist in the identity service. If
 * there is no UserAccount row yet, the work is handed to CreateAccountCommand with the account
 * name equal to the user id, and a creation log is written. Otherwise a password-change log is
 * sent, the new password is hashed with the ASP.NET Core password hasher, and the account row is
 * updated.
 */
using MediatR;
using Dapper.Smoothie;
using Microsoft.AspNetCore.Identity;
using DrabeVex.Domain;
using DrabeVex.Application;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands.Handlers
{
    public class AdminUpdatePasswordHandler : IRequestHandler<AdminChangePasswordCommand, CommandResult>
    {
        private readonly IDbContext _db;
        private readonly IIdentityService _identityService;
        private readonly IPasswordHasher<UserAccount> _passwordHasher;
        private readonly IDateTime _time;
        private readonly ISender _sender;

        public AdminUpdatePasswordHandler(IDbContext db, 
            IPasswordHasher<UserAccount> passwordHasher, 
            IDateTime time, 
            ISender sender,
            IIdentityService identityService)
        {
            _db = db;
            _sender = sender;
            _time = time;
            _passwordHasher = passwordHasher;
            _identityService = identityService;
        }

        public async Task<CommandResult> Handle(AdminChangePasswordCommand request, CancellationToken cancellationToken)
        {
            var userId = request.UserId;
            var user = await _identityService.GetUserAsync(userId);
            if (user == default)
            {
                return CommandResult.Failure("账号不存在");
            }

            var userInfo = await _db.GetConnection("Default").Where<UserAccount>(account => account.UserId == userId).FirstOrDefaultAsync();
            if (userInfo == default)
            {
                // The requested password goes through CreateAccountCommand, whose handler
                // lower-cases the account name and hashes the password itself.
                await _sender.Send(new CreateAccountCommand
                {
                    UserId = userId,
                    Account = userId,
                    Password = request.Password,
                    ConfirmPassword = request.ConfirmPassword,
                    CurrentProcessPersonId = request.CurrentProcessPersonId
                }, cancellationToken);

                await _sender.Send(new CreateUserLogCommand
                {
                    Type = UserLogType.AdminChangePassword,
                    DataKey = userId,
                    Desc = $"创建账号 {userId}",
                    UserId = request.CurrentProcessPersonId
                }, cancellationToken);
                return CommandResult.SuccessResult;
            }

            // This log uses the stored Account as DataKey, while the creation path above uses the
            // user id.
            await _sender.Send(new CreateUserLogCommand
            {
                Type = UserLogType.AdminChangePassword,
                DataKey = userInfo.Account,
                Desc = $"修改账号 {userInfo.Account} 密码",
                UserId = request.CurrentProcessPersonId
            }, cancellationToken);

            // The account entity is passed as the user argument, matching the
            // IPasswordHasher<UserAccount> that ChangePasswordHandler uses for verification.
            var hashedPassword = _passwordHasher.HashPassword(userInfo, request.Password);
            userInfo.Password = hashedPassword;
            userInfo.ModifiedOn = _time.Now;
            // A null ShouldChangePassword becomes true, so the flag is set unless the request
            // explicitly passes false.
            userInfo.ShouldChangePassword = request.ShouldChangePassword ?? true;
            await _db.GetConnection("Default").UpdateAsync(userInfo);
            return CommandResult.SuccessResult;
        }
    }
}
