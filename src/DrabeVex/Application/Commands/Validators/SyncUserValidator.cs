/*
 * Validates user sync commands solely by the rules of the included user-info validator.
 */
namespace DrabeVex.Application.Commands.Validators;

/// <summary>
/// 同步用户
/// </summary>
public class SyncUserValidator : AbstractValidator<SyncUserCommand>
{
    public SyncUserValidator()
    {
        Include(new Domain.IUserInfoValidator());
    }
}
