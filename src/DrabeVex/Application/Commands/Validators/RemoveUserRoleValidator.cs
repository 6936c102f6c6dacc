/*
 * Checks a remove-role command: a user and a role are required, and the caller cannot name
 * themselves as the target.
 */
namespace DrabeVex.Application.Commands.Validators;

public class RemoveUserRoleValidator : AbstractValidator<RemoveUserRoleCommand>
{
    public RemoveUserRoleValidator(IDbContext db)
    {
        RuleFor(x => x.UserId)
            .NotEmpty()
            .WithMessage("必须指定用户");
        RuleFor(x => x)
            .Must(x => x.UserId != x.CurrentUserId)
            .WithMessage("系统管理员不能删除自己");
        RuleFor(x => x.Role)
            .NotEmpty()
            .WithMessage("必须指定角色");
        // For the admin role only, this passes when more than one user holds admin: a count of 2
        // allows the removal and a count of 1 blocks it.
        _ = RuleFor(x => x)
            .MustAsync(async (cmd, ctx, token) =>
            {
                using var conn = db.GetConnection();
                var c = await conn.ExecuteScalarAsync<int>(
                    "select count(user_id) from user_info where @Role=ANY(roles)",
                    new { Role = "admin" });
                return c > 1;
            })
            .When(x => x.Role == "admin", ApplyConditionTo.AllValidators);
    }
}
