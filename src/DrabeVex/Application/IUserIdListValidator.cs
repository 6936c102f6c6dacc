/*
 * FluentValidation rules for any IUserIdListRequest. UserIds must not be empty. When it has items,
 * one async rule sends a GetUsersQuery through MediatR, then collects ids with no matching user
 * and the names of disabled users into a single message list. That list is joined with spaces into
 * the {msg} placeholder, so one failure can report both problems.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application;

public class IUserIdListValidator : AbstractValidator<IUserIdListRequest>
{
    public IUserIdListValidator(ISender sender)
    {
        RuleFor(x => x.UserIds)
            .NotEmpty().WithMessage("请选择用户");
        // The async rule runs only for a non-null list with items, so an empty list gets just the
        // "please select users" message and sends no query.
        When(x => x.UserIds?.Any() == true, () =>
        {
            RuleFor(x => x.UserIds)
                .MustAsync(async (_, userIds, context, token) =>
                {
                    var userInfoList = await sender.Send(new GetUsersQuery(userIds.ToArray()), token);
                    var errorMsg = new List<string>();
                    CheckUserIdsIsExist(userIds, errorMsg, userInfoList);
                    CheckUserIdsIsNormal(errorMsg, userInfoList);
                    // Validation passes only when neither check added a message.
                    if (errorMsg.Count <= 0) return true;
                    context.MessageFormatter.AppendArgument("msg", string.Join(' ', errorMsg));
                    return false;
                }).WithMessage("{msg}");
        });
    }

    /// <summary>
    /// 检查用户是否已存在
    /// </summary>
    private static void CheckUserIdsIsExist(IEnumerable<string> userIds, List<string> msg,
        IEnumerable<UserInfo> userInfoList)
    {
        // Only a count mismatch leads to the set difference. For example, ids [a,b,c] with users a
        // and c returned gives "账号b不存在".
        if (userIds.Count() != userInfoList.Count())
        {
            var idDiff = userIds.Except(userInfoList.Select(u => u.UserId));
            msg.Add($"账号{string.Join(',', idDiff)}不存在");
        }
    }

    /// <summary>
    /// 检查用户账号是否有异常
    /// </summary>
    private static void CheckUserIdsIsNormal(List<string> msg,
        IEnumerable<UserInfo> userInfoList)
    {
        if (userInfoList.Any(u => u.IsDisabled))
        {
            var names = userInfoList.Where(u => u.IsDisabled).Select(u => u.Name);
            msg.Add($"{string.Join(',', names)}已禁用");
        }
    }
}
