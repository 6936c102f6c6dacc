/*
 * Validates adding an organisation. It applies the shared upsert rules, restricts the organisation
 * type while SSO is enabled, and checks the number and short name against stored organisations.
 */
using DrabeVex.Application.Commands;
namespace DrabeVex.Application.Organizations.Validators;

public class AddOrgCommandValidator : AbstractValidator<AddOrgCommand>
{
    public AddOrgCommandValidator(IDbContext db)
    {
        // The shared rules for number, name and manager are included before the add-specific
        // rules.
        Include(new UpsertOrgValidator(db));
        // While SSO sync is enabled, only ProjectOrg type organisations may be added here.
        RuleFor(x => x.Type)
            .Must(x => x == OrgType.ProjectOrg)
            .When(x => SystemSetup.IsSSOEnabled, ApplyConditionTo.AllValidators)
            .WithMessage($"系统当前已启用组织数据同步功能，只能添加{OrgType.ProjectOrg.GetDescription()}类型的组织");
        // Skipped for blank numbers. A stored organisation with this number always fails the
        // command, and a second failure may be added under the same org_number key.
        RuleFor(x => x.OrgNumber)
            .CustomAsync(async (orgNumber, context, token) =>
            {
                var conn = db.GetConnection();
                var org = await conn.GetAsync<OrganizationInfo>(orgNumber);
                if (org != null)
                {
                    context.AddFailure("org_number", $"部门编码 {orgNumber} 已存在");
                    if (org.ParentOrgNumber.IsNotNullAndWhiteSpace())
                    {
                        var parentOrg = await conn.GetAsync<OrganizationInfo>(org.ParentOrgNumber);
                        // Compares the stored organisation's type with its stored parent's type,
                        // not with the type in the command.
                        if (parentOrg is not null && parentOrg.Type != org.Type)
                        {
                            context.AddFailure("org_number", $"当前组织类型{org.Type.GetDescription()}与父组织{parentOrg.Type.GetDescription()}不一致，请重新选择");
                        }
                    }
                }
            })
            .When(x => x.OrgNumber.IsNotNullAndWhiteSpace());
        // Counts other organisations, excluding rows with the command's number, that already use
        // this short name; any count above zero fails.
        RuleFor(x => x.OrgShortName)
            .MustAsync(async (x, y, z) =>
            {
                var c = await db.GetConnection()
                    .Where<OrganizationInfo>(o => o.OrgNumber != x.OrgNumber)
                    .And(o => o.OrgShortName == x.OrgShortName)
                    .CountAsync();
                return c == 0;
            })
            .WithMessage("部门简称已存在")
            .When(x => x.OrgShortName.IsNotNullAndWhiteSpace());
    }
}
