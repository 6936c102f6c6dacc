/*
 * Changes a user's own password after checking the old one. Both the identity-service user and the
 * UserAccount row must exist. The old password is verified against the stored hash, and only then
 * is the new hash stored with ShouldChangePassword cleared.
 */
using Microsoft.AspNetCore.Identity;
using MediatR;
using Dapper.Smoothie;
using DrabeVex.Domain;
using DrabeVex.Application;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands.Handlers
{
    public class ChangePasswordHandler : IRequestHandler<ChangePasswordCommand, CommandResult>
    {
        private readonly IDbContext _db;
        private readonly IIdentityService _identityService;
        private readonly IPasswordHasher<UserAccount> _passwordHasher;
        private readonly IDateTime _time;

        public ChangePasswordHandler(IDbContext db, IPasswordHasher<UserAccount> passwordHasher, IDateTime time, IIdentityService identityService)
        {
            _db = db;
            _time = time;
            _passwordHasher = passwordHasher;
            _identityService = identityService;
        }

        public async Task<CommandResult> Handle(ChangePasswordCommand request, CancellationToken cancellationToken)
        {
            var userId = request.UserId;
            var user = await _identityService.GetUserAsync(userId);
            if (user == default)
            {
                return CommandResult.Failure("账号不存在");
            }

            // A user known to the identity service may still have no login account, and that case
            // returns the same failure as an unknown user.
            var userInfo = await _db.GetConnection("Default").Where<UserAccount>(account => account.UserId == userId).FirstOrDefaultAsync();
            if (userInfo == default)
            {
                return CommandResult.Failure("账号不存在");
            }

            // Only Failed is rejected. SuccessRehashNeeded counts as a match, and the hash is
            // rewritten below anyway.
            var result = _passwordHasher.VerifyHashedPassword(userInfo, userInfo.Password, request.OldPassword);
            if (result == PasswordVerificationResult.Failed)
            {
                return CommandResult.Failure("当前密码不正确.");
            }

            var hashedPassword = _passwordHasher.HashPassword(userInfo, request.Password);
            userInfo.Password = hashedPassword;
            userInfo.ModifiedOn = _time.Now;
            // Clearing the flag undoes the true value that the admin reset path sets by default.
            userInfo.ShouldChangePassword = false;
            await _db.GetConnection("Default").UpdateAsync(userInfo);
            return CommandResult.SuccessResult;
        }
    }
}
