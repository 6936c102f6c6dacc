/*
 * Declares FluentValidation rules for user commands. UpsertUserValidator holds the field rules
 * shared by adding and updating a user, including a blacklist lookup through the mediator and an
 * organization lookup in the database. AddUserCommandValidator and UpdateUserCommandValidator
 * include it and add existence checks that run in opposite directions. The remaining validators
 * check the user id lists for resigning and disabling, and who may change an avatar.
 */
using Dapper.Smoothie;
using FluentValidation;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using System;
using System.Linq;

namespace DrabeVex.Application.Commands.Validators;

public class UpsertUserValidator : AbstractValidator<IUpsertUserModel>
{
    /// <summary>
    /// 用户校验
    /// </summary>
    public UpsertUserValidator(IDbContext db, ISender sender)
    {
        RuleFor(x => x.UserId).NotEmpty().WithMessage("用户账号不能为空");
        RuleFor(x => x.UserId).Must(x => x.IsValidNo()).WithMessage("用户账号格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_)");
        RuleFor(x => x.UserId).MinimumLength(2).WithMessage("账号必须两位字符以上");
        // The blacklist is fetched on each validation and compared with the lower-cased id. The
        // When guard skips this rule for blank or malformed ids, which the rules above already
        // report.
        RuleFor(x => x.UserId).MustAsync(async (x, y, z, cancellationToken) =>
        {
            var blacklist = await sender.Send(new GetUserIdBlacklistQuery(), cancellationToken);
            return !blacklist.Contains(x.UserId.ToLower());
        }).When(x => x.UserId.IsNotNullAndWhiteSpace() && x.UserId.IsValidNo()).WithMessage("当前账号不允许使用，请选择其他账号");
        RuleFor(x => x.Name).NotEmpty().WithMessage("用户姓名不能为空");
        RuleFor(x => x.Email).Must(x => x.IsEmail()).WithMessage("邮箱格式不正确").When(x => x.Email.IsNotNullAndWhiteSpace());
        RuleFor(x => x.OrgNumber).NotEmpty().WithMessage("部门编码不能为空");
        RuleFor(x => x.OrgNumber).Must(x => x.IsValidNo()).WithMessage("部门编码格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_)");
        RuleFor(x => x.OrgName).NotEmpty().WithMessage("部门名称不能为空");
        RuleFor(x => x.Mobile).Must(x => x.IsPhoneNumber()).WithMessage("手机号格式不正确").When(x => x.Mobile.IsNotNullAndWhiteSpace());
        // Failures are added under the name org_number instead of the property's default name.
        // Only organizations of type Default may hold users, and a missing organization and a
        // wrong type give different messages. This rule runs only when UserId is non-blank.
        RuleFor(x => x.OrgNumber).CustomAsync(async (orgNumber, context, token) =>
        {
            var org = await db.GetConnection().GetAsync<OrganizationInfo>(orgNumber);
            if (org is null)
            {
                context.AddFailure("org_number", "用户所在部门不存在");
            }
            else if (org.Type is not OrgType.Default)
            {
                context.AddFailure("org_number", $"当前组织的类型「{org.Type.GetDescription()}」，不允许添加人员, 请重新选择");
            }

        }).When(x => x.UserId.IsNotNullAndWhiteSpace());
        // Password may be omitted, but when given it must be 6 to 30 characters long.
        RuleFor(x => x.Password).Length(6, 30).WithMessage("密码长度最少6位，最长30位").When(x => x.Password.IsNotNullAndWhiteSpace());
    }
}

public class AddUserCommandValidator : AbstractValidator<AddUserCommand>
{
    public AddUserCommandValidator(IDbContext db, ISender sender)
    {
        Include(new UpsertUserValidator(db, sender));

        // Adding requires that no UserInfo exists with this id, while updating requires that one
        // does.
        RuleFor(x => x.UserId).MustAsync(async (x, y, z) =>
        {
            var info = await db.GetConnection().GetAsync<UserInfo>(x.UserId);
            return info is null;
        }).WithMessage("用户账号已存在").When(x => x.UserId.IsNotNullAndWhiteSpace());
    }
}

public class UpdateUserCommandValidator : AbstractValidator<UpdateUserCommand>
{
    public UpdateUserCommandValidator(IDbContext db, ISender sender)
    {
        Include(new UpsertUserValidator(db, sender));

        RuleFor(x => x.UserId).MustAsync(async (x, y, z) =>
        {
            var info = await db.GetConnection().GetAsync<UserInfo>(x.UserId);
            return info is not null;
        }).WithMessage("待更新用户不存在").When(x => x.UserId.IsNotNullAndWhiteSpace());
        // The "drabevex" account is refused here even if every other rule passes.
        RuleFor(x => x.UserId).Must(x => x != "drabevex").WithMessage("管理员账号禁止修改");
    }
}

public class ResignUsersCommandValidator : AbstractValidator<ResignUsersCommand>
{
    public ResignUsersCommandValidator()
    {
        RuleFor(x => x.UserIds).NotNull().WithMessage("用户账号不能为空");
        // An empty array passes NotNull, so this rule is what catches it.
        RuleFor(x => x.UserIds).Must(x => x is { Length: > 0 }).WithMessage("用户账号不能为空");
    }
}

public class DisabledUsersCommandValidator : AbstractValidator<DisabledUsersCommand>
{
    public DisabledUsersCommandValidator()
    {
        RuleFor(x => x.UserIds).NotNull().WithMessage("用户账号不能为空");
        RuleFor(x => x.UserIds).Must(x => x is { Length: > 0 }).WithMessage("用户账号不能为空");
        // The rule checks the whole command so it can compare the list with CurrentUserId. A null
        // list passes here because the NotNull rule already reports it.
        RuleFor(x => x).Must(x => x.UserIds is null || !x.UserIds.Contains(x.CurrentUserId)).WithMessage("危险操作，当前登录用户不能禁用自己的账号");
    }
}

public class UpdateUserAvatarCommandValidator : AbstractValidator<UpdateUserAvatarCommand>
{
    public UpdateUserAvatarCommandValidator(IIdentityService identityService)
    {
        RuleFor(x => x.UserId).NotEmpty().WithMessage("用户账号不能为空");
        RuleFor(x => x.Avatar).NotEmpty().WithMessage("用户头像不能为空");
        // An admin check is needed only when someone changes another user's avatar. It is skipped
        // while the current user is blank: MVC validates the bound command before the controller
        // sets it, and the mediator validates the command again with it set.
        RuleFor(x => x).MustAsync(async (cmd, ctx, token) =>
        {
            var userInfo = await identityService.GetUserAsync(cmd.CurrentUserId);
            // An unknown current user yields null, which counts as not being an admin.
            return userInfo?.IsAdmin() ?? false;
        }).WithMessage("权限不足").When(x => x.UserId != x.CurrentUserId && x.CurrentUserId.IsNotNullAndEmpty());
    }
}
