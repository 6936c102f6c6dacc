using DrabeVex.FeiShu.Models;

namespace DrabeVex.FeiShu.Services;

public interface IFeiShuService
{
    /// <summary>
    /// 生成授权登录 URL
    /// </summary>
    string GetAuthUrl(string callbackUrl, string state = "drabevex");

    /// <summary>
    /// 获取应用访问令牌
    /// </summary>
    Task<string> GetAppAccessTokenAsync();

    /// <summary>
    /// 获取租户访问令牌
    /// </summary>
    Task<string> GetTenantAccessTokenAsync();

    /// <summary>
    /// 获取用户访问令牌
    /// </summary>
    Task<string> GetUserAccessTokenAsync();


    /// <summary>
    /// 发送机器人消息
    /// </summary>
    Task<string> SendMessageAsync(FeiShuMessageModel message);

    /// <summary>
    /// 更新已发送的消息
    /// </summary>
    Task<string> UpdateMessageAsync(string messageId, FeiShuMessageModel message);

    /// <summary>
    /// 获取用户信息
    /// </summary>
    Task<FeiShuUserModel> GetUserInfoAsync(string code);

    /// <summary>
    /// Used to bind by matching user ID; a null result means there is no match.
    /// </summary>
    Task<FeiShuUserInfo> GetUserInfoByUserIdAsync(string userId);

    /// <summary>
    /// Returns an empty or blank ID when neither the mobile number nor the e-mail is found, and
    /// callers check for that.
    /// </summary>
    Task<string> GetUserIdByMobileOrEmailAsync(string mobile, string email);

    /// <summary>
    /// "0" is the default starting department for department lookups.
    /// </summary>
    Task<IEnumerable<FeiShuOrgModel>> GetOrgInfosAsync(string orgNumber = "0", bool cascade = false);

    Task<IEnumerable<FeiShuUserModel>> GetUserInfosAsync(string orgNumber);
}
