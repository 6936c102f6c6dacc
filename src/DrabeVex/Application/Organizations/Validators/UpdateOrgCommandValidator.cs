/*
 * Validates updating an organisation: the shared upsert rules apply, the organisation must already
 * exist, and its short name must not be used by another organisation.
 */
using DrabeVex.Application.Commands;
namespace DrabeVex.Application.Organizations.Validators;

public class UpdateOrgCommandValidator : AbstractValidator<UpdateOrgCommand>
{
    public UpdateOrgCommandValidator(IDbContext db)
    {
        Include(new UpsertOrgValidator(db));
        // Skipped when the number is blank, because the included empty-number rule already reports
        // that case.
        RuleFor(x => x.OrgNumber)
            .MustAsync(async (x, y, z) =>
            {
                var org = await db.GetConnection().GetAsync<OrganizationInfo>(x.OrgNumber);
                return org != null;
            })
            .WithMessage("用户所在部门不存在")
            .When(x => x.OrgNumber.IsNotNullAndWhiteSpace());
        // Excluding the organisation's own number lets it keep its current short name on update.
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
