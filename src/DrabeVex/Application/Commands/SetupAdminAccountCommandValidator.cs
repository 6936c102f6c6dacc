/*
 * Validates the administrator setup request, covering the account, user name, department number
 * and name, and password. It also checks the account against a blacklist that is fetched
 * asynchronously through MediatR.
 */
using FluentValidation;
using MediatR;
using DrabeVex.Application.Queries;

namespace DrabeVex.Application.Commands;

public class SetupAdminAccountCommandValidator : AbstractValidator<SetupAdminAccountCommand>
{
    public SetupAdminAccountCommandValidator(ISender sender)
    {
        RuleFor(x => x.UserId).NotEmpty().WithMessage("用户账号不能为空");
        RuleFor(x => x.UserId).Must(x => x.IsValidNo()).WithMessage("用户账号格式不正确，只能包含小写字母、数字");
        RuleFor(x => x.UserId).MustAsync(async (x, y, z, token) =>
            {
                // The blacklist is queried on every validation, and the account is lowercased
                // before lookup in a default-comparer set, so "Admin" is checked as "admin" and
                // only lowercase entries can match.
                var res = await sender.Send(new GetUserIdBlacklistQuery(), token);
                var blacklist = res.ToHashSet();
                return !blacklist.Contains(x.UserId.ToLower());
            })
            .When(x => x.UserId.IsNotNullAndWhiteSpace() && x.UserId.IsValidNo())
            .WithMessage("当前账号不允许使用，请选择其他账号");

        RuleFor(x => x.UserName).NotEmpty().WithMessage("用户姓名不能为空");
        RuleFor(x => x.OrgNumber).NotEmpty().WithMessage("部门编码不能为空");
        RuleFor(x => x.OrgNumber).Must(x => x.IsValidNo()).WithMessage("部门编码格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_)");
        RuleFor(x => x.OrgName).NotEmpty().WithMessage("部门账号不能为空");
        RuleFor(x => x.Password).NotEmpty().WithMessage("密码不允许为空");
        // The bounds are inclusive: 6 and 20 characters pass, while 5 and 21 fail.
        RuleFor(x => x.Password).Length(6, 20).WithMessage("密码长度最少6位，最长20位");
    }
}
