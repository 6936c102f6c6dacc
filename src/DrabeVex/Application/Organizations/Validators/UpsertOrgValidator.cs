/*
 * Holds the rules shared by the add and update organisation commands through IUpsertOrgModel: a
 * required number and name, a number format, and an optional manager that must be well formed and
 * stored.
 */
using DrabeVex.Application.Commands;
namespace DrabeVex.Application.Organizations.Validators;

public class UpsertOrgValidator : AbstractValidator<IUpsertOrgModel>
{
    public UpsertOrgValidator(IDbContext db)
    {
        RuleFor(x => x.OrgNumber)
            .NotEmpty()
            .WithMessage("部门编码不能为空");
        RuleFor(x => x.OrgNumber)
            .Must(x => x.IsValidNo())
            .WithMessage("部门编码格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_)");
        RuleFor(x => x.OrgName)
            .NotEmpty()
            .WithMessage("部门账号不能为空");
        // A blank manager is allowed, so both manager rules are skipped and no lookup happens.
        RuleFor(x => x.ManagerUserId)
            .Must(x => x.IsValidNo())
            .WithMessage("直属上级格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_)")
            .When(x => x.ManagerUserId.IsNotNullAndWhiteSpace());
        // Existence is checked by fetching UserInfo with the manager id; a null result fails the
        // rule.
        RuleFor(x => x.ManagerUserId)
            .MustAsync(async (x, y, z) =>
            {
                var user = await db.GetConnection().GetAsync<UserInfo>(x.ManagerUserId);
                return user != null;
            })
            .WithMessage("直属上级不存在")
            .When(x => x.ManagerUserId.IsNotNullAndWhiteSpace());
    }
}
