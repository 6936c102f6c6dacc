/*
 * Creates a login account for an existing user. The account name is lower-cased and must be
 * unused, the acting user must be an admin, and the target user must exist. Then a creation log is
 * sent, the password is hashed into a new UserAccount row, and a welcome email is sent when the
 * user has an email address. Failures are reported through ErrorMessage on the result rather than
 * by exceptions.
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
    public class CreateAccountHandler : IRequestHandler<CreateAccountCommand, CreateAccountResult>
    {
        private readonly IDbContext _db;
        private readonly IIdentityService _identityService;
        private readonly IDateTime _time;
        private readonly ISender _sender;
        private readonly IPasswordHasher<UserAccount> _passwordHasher;

        public CreateAccountHandler(IDbContext db, IIdentityService identityService, ISender sender, IPasswordHasher<UserAccount> passwordHasher, IDateTime time)
        {
            _db = db;
            _time = time;
            _identityService = identityService;
            _sender = sender;
            _passwordHasher = passwordHasher;
        }

        public async Task<CreateAccountResult> Handle(CreateAccountCommand request, CancellationToken cancellationToken)
        {
            var result = new CreateAccountResult();
            // Lower-casing before both the lookup and the insert makes account names
            // case-insensitive, so "ABC" and "abc" collide.
            request.Account = request.Account.ToLower();
            // GetAsync looks up by key, so Account serves as the key of UserAccount here.
            var userAccountData = await _db.GetConnection("Default").GetAsync<UserAccount>(request.Account);
            if (userAccountData != default)
            {
                result.ErrorMessage = "账号已存在";
                return result;
            }
            // A caller may pass UserInfo to skip the lookup. Otherwise the user is fetched and
            // stored back on the request.
            var userInfo = request.UserInfo ?? (request.UserInfo = await _identityService.GetUserAsync(request.UserId));
            var currentUser = await _identityService.GetUserAsync(request.CurrentProcessPersonId);
            if(!currentUser.IsAdmin())
            {
                result.ErrorMessage = "非管理员账户禁止创建账号";
                return result;
            }
            
            // This check comes after the admin check, so a non-admin gets the admin error even for
            // an unknown user.
            if (userInfo == null)
            {
                result.ErrorMessage = $"用户 {request.UserId} 不存在";
                return result;
            }
            userAccountData = new UserAccount
            {
                CreatedOn = _time.Now,
                UserId = request.UserId,
                Account = request.Account,
                IsDisabled = request.IsDisabled,
                ShouldChangePassword = request.ShouldChangePassword.GetValueOrDefault()
            };
            // The log is sent before Password is set, so Remark holds the account JSON without the
            // hash.
            await _sender.Send(new CreateUserLogCommand
            {
                UserId = currentUser.UserId,
                DataKey = userAccountData.Account,
                Desc = $"创建账号 {userAccountData.Account}",
                Type = UserLogType.AdminCreateAccount,
                Remark = userAccountData.ToJson()
            }, cancellationToken);
            userAccountData.Password = _passwordHasher.HashPassword(userAccountData, request.Password);
            await _db.GetConnection("Default").InsertAsync(userAccountData);
            // In the interpolated string, the quadrupled braces produce the literal {{WEB_HOST}}
            // placeholder in the email body.
            if (userInfo.Email.IsNotNullAndWhiteSpace())
            {
                    await _sender.Send( new SendEmailCommand(userInfo.UserId, string.Empty, "欢迎使用 DrabeVex", $"您的账号 {userAccountData.Account} 已创建成功，请使用账号 <b>{userAccountData.Account}</b> 和密码 <b>{request.Password}</b> 登录 <a href=\"{{{{WEB_HOST}}}}\">DrabeVex</a>。登录成功后，请及时修改登录密码。感谢您的支持!"), cancellationToken);

            }
            // IsValid is set only on this path. Every earlier return leaves it at its default.
            result.UserId = userInfo.UserId;
            result.IsValid = true;
            return result;
        }
    }
}
