/*
 * Checks permission queries. The users query gets the paging rules and needs a Kind that is a
 * defined PermissionKind value. The permissions query needs a non-empty user id.
 */
using FluentValidation;
using DrabeVex.Repositories;
using DrabeVex.Security;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetPermissionUsersValidator : AbstractValidator<GetPermissionUsersQuery>
    {
        public GetPermissionUsersValidator() {
            Include(new PageFilterValidator());
            // Enum.IsDefined rejects values that match no named member, such as an integer cast to
            // the enum.
            RuleFor(x => x.Kind).Must(k =>
                Enum.IsDefined(typeof(PermissionKind), k)).WithMessage("请指定用户权限类型");
        }
    }
    public class GetUserPermissionsValidator : AbstractValidator<GetUserPermissionsQuery>
    {
        public GetUserPermissionsValidator()
        {
           RuleFor(x => x.UserId).NotEmpty().WithMessage("用户ID不能为空");
        }
    }
}
