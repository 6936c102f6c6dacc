using Dapper;
using Flurl.Http;
using DrabeVex.Domain;
using DrabeVex.Infrastructure;
using DrabeVex.WeWork.Models;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Polly;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DrabeVex.WeWork.Services
{
    /// <summary>
    /// 企业微信客户端
    /// </summary>
    public interface IWeWorkService
    {
        /// <summary>
        /// Omitting state sends the constant "drabevex" on every call. C# compiles default values
        /// into each caller, so changing this default requires rebuilding those callers.
        /// </summary>
        string GetAuthUrl(string callbackUrl, string state = "drabevex");
        /// <summary>
        /// QR-code variant with the same default state as GetAuthUrl, so when state is omitted, the
        /// two links cannot be told apart by state.
        /// </summary>
        string GetQrCodeAuthUrl(string callbackUrl, string state = "drabevex");
        /// <summary>
        /// 获取AccessToken
        /// </summary>
        /// <returns></returns>
        Task<string> GetAccessTokenAsync();
        /// <summary>
        /// 获取用户详情
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        Task<WeWorkUserModel> GetUserDetailsAsync(string code);

        /// <summary>
        /// 根据用户ID获取用户详情
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        Task<WeWorkUserModel> GetUserDetailByUserIdAsync(string userId);

        /// <summary>
        /// 获取组织机构
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<WeWorkOrgModel>> GetOrgInfosAsync();
        /// <summary>
        /// 获取成员
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns>
        Task<IEnumerable<WeWorkUserModel>> GetUserInfosAsync(long orgId);

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        Task<WeWorkMessageResult> SendMessageAsync(WeWorkMessageModel message);
        /// <summary>
        /// 撤回消息
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        Task<WeWorkMessageResult> RecallMessageAsync(string messageId);
    }
}
