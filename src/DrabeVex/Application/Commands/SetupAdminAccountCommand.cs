using FluentValidation;
using MediatR;

using DrabeVex;
using DrabeVex.Application;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 创建管理员账户命令
    /// </summary>
    public class SetupAdminAccountCommand : IRequest
    {
        /// <summary>
        /// 用户序列号
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 用户账户
        /// </summary>
        public string OrgNumber { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string OrgName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }
    }

}
