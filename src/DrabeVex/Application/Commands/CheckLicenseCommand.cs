using System.Text.Json.Serialization;

using FluentValidation;
using MediatR;

using DrabeVex.Application;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 授权检查命令
    /// </summary>
    public class CheckLicenseCommand : IRequest<LicenseCheckResult>
    {

    }

    /// <summary>
    /// 授权用户限制检查命令
    /// </summary>
    public class CheckLicenseUserLimitCommand : IRequest<CheckAddUserResultModel>
    {
        /// <summary>
        /// 当前用户数
        /// </summary>
        public int UserCount { get; set; }
    }

    /// <summary>
    /// 授权用户限制检查命令
    /// </summary>
    public class CheckAddUserCountCommand : IRequest<CheckAddUserResultModel>
    {
        /// <summary>
        /// 增加用户人数
        /// </summary>
        public int AddUserCount { get; set; } = 1;
    }

    /// <summary>
    /// 用户数量检查结果
    /// </summary>
    /// <param name="IsOk">是否成功</param>
    /// <param name="Message">错误消息</param>
    /// <param name="UserCountCurrent">当前用户数</param>
    /// <param name="UserCountLimit">用户限制数</param>
    public record CheckAddUserResultModel(bool IsOk, string Message, int UserCountCurrent, int? UserCountLimit = null);

}
