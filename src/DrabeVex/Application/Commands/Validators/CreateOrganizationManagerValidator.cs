/*
 * Checks a create-organization-manager command: the included rules cover its user id list, then
 * the organisation number must be non-empty and must match a stored organisation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Validators;

public class CreateOrganizationManagerValidator
    : AbstractValidator<CreateOrganizationManagerCommand>
{
    private readonly IDbContext _db;

    public CreateOrganizationManagerValidator(IDbContext db, ISender sender)
    {
        _db = db;
        Include(new IUserIdListValidator(sender));
        RuleFor(x => x.OrgNumber)
            .NotEmpty()
            .WithMessage("请选择组织");
        // Runs on the whole command rather than on OrgNumber so that the failure message can embed
        // the requested organisation number.
        RuleFor(x => x)
            .MustAsync(OrgNumberExistingAsync)
            .WithMessage(cmd => $"编码为{cmd.OrgNumber}的组织不存在");
    }

    private Task<bool> OrgNumberExistingAsync(
        CreateOrganizationManagerCommand cmd,
        CancellationToken _)
    {
        return _db.GetConnection("Default")
            .Where<OrganizationInfo>(w => w.OrgNumber == cmd.OrgNumber)
            .ExistsAsync();
    }
}
