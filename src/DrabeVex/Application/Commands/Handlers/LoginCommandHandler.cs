/*
 * Checks login credentials. It rejects blank input, loads the account by its account name, refuses
 * disabled accounts, confirms that a linked user exists, and then verifies the password against
 * the stored hash. The handler returns only a success or failure result.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class LoginCommandHandler : IRequestHandler<LoginCommand, CommandResult>
{
    private readonly IDbContext _db;
    private readonly IIdentityService _identityService;
    private readonly IPasswordHasher<UserAccount> _passwordHasher;
    private readonly ILogger<LoginCommandHandler> _logger;

    public LoginCommandHandler(IDbContext db,
        IIdentityService identityService,
        IPasswordHasher<UserAccount> passwordHasher,
        ILogger<LoginCommandHandler> logger)
    {
        _db = db;
        _identityService = identityService;
        _passwordHasher = passwordHasher;
        _logger = logger;
    }

    public async Task<CommandResult> Handle(LoginCommand request, CancellationToken cancellationToken)
    {
        if (request.Account.IsNullOrWhiteSpace() || request.Password.IsNullOrWhiteSpace())
        {
            _logger.LogInformation("LoginCommandHandler:账号或密码不能为空");
            // Blank input, a missing account, a missing user and a wrong password all return the
            // same message, with the actual cause written only to the log; a disabled account is
            // the only case with its own message.
            return CommandResult.Failure("账号或密码不正确");
        }

        var account = await _db
            .GetConnection()
            .GetAsync<UserAccount>(request.Account)
            .ConfigureAwait(false);

        if (account == null)
        {
            _logger.LogInformation("LoginCommandHandler:账号不存在");
            return CommandResult.Failure("账号或密码不正确");
        }

        if (account.IsDisabled)
        {
            return CommandResult.Failure("当前账号已禁用，请联系系统管理员");
        }

        // The disabled check comes before password verification, so a disabled account is reported
        // even when the password is wrong.
        var user = await _identityService.GetUserAsync(account.UserId)
            .ConfigureAwait(false);

        if (user == null)
        {
            _logger.LogInformation("LoginCommandHandler:用户不存在");
            return CommandResult.Failure("账号或密码不正确");
        }

        var passwordVerifyResult = _passwordHasher.VerifyHashedPassword(account, account.Password, request.Password);
        // Only Failed is rejected, so SuccessRehashNeeded also counts as a successful login.
        if (passwordVerifyResult == PasswordVerificationResult.Failed)
        {
            _logger.LogInformation("LoginCommandHandler:用户名和密码不正确");
            return CommandResult.Failure("账号或密码不正确");
        }

        return CommandResult.SuccessResult;
    }
}
