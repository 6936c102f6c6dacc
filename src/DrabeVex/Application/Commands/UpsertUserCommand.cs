/*
 * Three requests that share UpsertUserModel's fields; only AddUserCommand adds its own member, a
 * ShouldChangePassword flag.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class UpsertUserCommand : UpsertUserModel, IRequest
{
}

public class AddUserCommand : UpsertUserModel, IRequest
{
    /// <summary>
    /// 是否修改过密码
    /// </summary>
    public bool ShouldChangePassword { get; set; }
}

public class UpdateUserCommand : UpsertUserModel, IRequest
{
}
