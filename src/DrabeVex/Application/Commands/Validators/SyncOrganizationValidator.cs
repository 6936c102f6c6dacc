/*
 * Validates organisation sync commands solely by the rules of the included organisation-info
 * validator.
 */
namespace DrabeVex.Application.Commands.Validators;


/// <summary>
/// 同步组织
/// </summary>
public class SyncOrganizationValidator : AbstractValidator<SyncOrganizationCommand>
{
    public SyncOrganizationValidator()
    {
        Include(new Domain.IOrganizationInfoValidator());
    }
}
