/*
 * Wraps the WeWork open API. It caches an access token, resolves a sign-in code to a user profile,
 * lists departments and their users, builds the sign-in URLs, and sends or recalls text-card
 * messages. Each method that calls the API first calls GetAccessTokenAsync, so all callers of the
 * singleton share the cached token. The message methods send through RequestAsync, which turns
 * failures into error results; the read methods map unsuccessful responses to null or an empty
 * sequence.
 */
using System.Net.Http.Headers;
using Flurl;
using Flurl.Http;
using DrabeVex.WeWork.Models;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Retry;

namespace DrabeVex.WeWork.Services;

/// <summary>
/// 企业微信服务
/// </summary>
public class WeWorkService : IWeWorkService
{
    private readonly WeWorkOptions _option;

    /// <summary>
    /// Cached token and its absolute expiry. It is null until the first successful fetch and is
    /// replaced only by a later successful fetch.
    /// </summary>
    private AccessTokenModel _accessToken = default!;

    private readonly ILogger<WeWorkService> _logger;
    
    public WeWorkService(WeWorkOptions option, ILogger<WeWorkService> logger)
    {
        _option = option;
        _logger = logger;
    }

    private const int RETRY_COUNT = 3;

    /// <summary>
    /// 获取调用接口凭证。实际应用中应采用持久化存储，存储到数据库或小文件中
    /// </summary>
    /// <returns></returns>
    public async Task<string> GetAccessTokenAsync()
    {
        // The cached token is reused only while more than 60 seconds remain. For example, a token
        // with ExpiresIn 7200 fetched at time t is reused until about t + 7140 seconds.
        if (_accessToken is not null && _accessToken.Expire > DateTime.Now.AddSeconds(60))
        {
            _logger.LogInformation("使用缓存的 access_token, 过期时间: {expire}", _accessToken.Expire);
            return _accessToken.Token;
        }

        // Only Flurl HTTP and timeout exceptions are retried, not an unsuccessful response body.
        // Waits are 10, 20 and 30 seconds, and the exception propagates after the last retry.
        var policy = Policy.Handle<FlurlHttpTimeoutException>()
            .Or<FlurlHttpException>()
            .WaitAndRetryAsync(RETRY_COUNT, retryAttempt => TimeSpan.FromSeconds(retryAttempt * 10));
        return await policy.ExecuteAsync(async () =>
        {
            var accessTokenResult = await $"{_option.ApiUrl}/cgi-bin/gettoken"
                .SetQueryParam("corpid", _option.CorpId, NullValueHandling.Remove)
                .SetQueryParam("corpsecret", _option.AgentSecret, NullValueHandling.Remove)
                .GetJsonAsync<WeWorkAccessTokenResult>();

            // A failed response is logged and yields an empty string without touching the cache.
            if (accessTokenResult.IsSuccessful())
            {
                _accessToken = new AccessTokenModel(DateTime.Now.AddSeconds(accessTokenResult.ExpiresIn),
                    accessTokenResult.AccessToken);
                return accessTokenResult.AccessToken;
            }

            _logger.LogWarning("AccessToken 获取异常: {@resp}", accessTokenResult);
            return string.Empty;
        });
    }

    /// <summary>
    /// Resolves an OAuth code in three calls. The code gives a user ID and an optional ticket, the
    /// ID gives the basic profile, and the ticket gives private fields. The method returns null if
    /// either of the first two steps fails.
    /// </summary>
    public async Task<WeWorkUserModel?> GetUserDetailsAsync(string code)
    {
        var accessToken = await GetAccessTokenAsync();
        //1. 获取用户 openID 
        var userIdResult = await $"{_option.ApiUrl}/cgi-bin/auth/getuserinfo"
            .SetQueryParam("access_token", accessToken, NullValueHandling.Remove)
            .SetQueryParam("code", code, NullValueHandling.Remove)
            .GetJsonAsync<WeWorkUserIdResult>();
        _logger.LogInformation("获取授权用户 ID 信息: {@id}", userIdResult);

        if (!userIdResult.IsSuccessful())
        {
            _logger.LogWarning("授权用户 ID 信息获取失败");
            return null;
        }

        //2. 获取用户基础信息
        var userInfo = await GetUserDetailByUserIdAsync(userIdResult.Userid!);
        _logger.LogInformation("获取授权用户基础信息: {@id}", userInfo);

        if (userInfo == null)
        {
            _logger.LogWarning("授权用户基础信息获取失败");
            return null;
        }

        //3. 获取用户保密信息
        if (!string.IsNullOrEmpty(userIdResult.UserTicket))
        {
            // This step runs only when a user ticket came back. The ticket is posted in a JSON
            // body, while the token stays in the query string.
            var userDetails = await $"{_option.ApiUrl}/cgi-bin/auth/getuserdetail"
                .SetQueryParam("access_token", accessToken, NullValueHandling.Remove)
                .PostJsonAsync(new { user_ticket = userIdResult.UserTicket })
                .ReceiveJson<UserDetailModel>();
            _logger.LogInformation("获取授权用户保密信息: {@id}", userDetails);

            if (userDetails.IsSuccessful())
            {
                // Identity and organisation fields come from the basic profile and contact fields
                // from the private details. BizMail is used over Email when it is not null.
                return new WeWorkUserModel
                {
                    UserId = userDetails.Userid!,
                    Name = userInfo.Name,
                    Position = userInfo.Position,
                    OpenUserId = userInfo.OpenUserId,
                    OrgNumber = userInfo.OrgNumber,
                    ManagerUserId = userInfo.ManagerUserId,
                    Status = userInfo.Status,
                    Avatar = userDetails.Avatar,
                    Email = userDetails.BizMail ?? userDetails.Email,
                    Mobile = userDetails.Mobile,
                    QrCode = userDetails.QrCode,
                    Gender = userDetails.Gender,
                };
            }
        }

		// This is the fallback when there was no ticket or the private-detail call was
		// unsuccessful. Only the basic fields are copied, so avatar, email, mobile, QR code and
		// gender stay unset.
		_logger.LogInformation("授权用户保密信息获取失败");
		return new WeWorkUserModel
		{
			UserId = userInfo.UserId!,
			Name = userInfo.Name,
			Position = userInfo.Position,
			OpenUserId = userInfo.OpenUserId,
			OrgNumber = userInfo.OrgNumber,
			ManagerUserId = userInfo.ManagerUserId,
			Status = userInfo.Status,
		};
    }


	public async Task<IEnumerable<WeWorkOrgModel>> GetOrgInfosAsync()
	{
		var accessToken = await GetAccessTokenAsync();

        var orgsResult = await $"{_option.ApiUrl}/cgi-bin/department/list"
            .SetQueryParam("access_token", accessToken, NullValueHandling.Remove)
            .GetJsonAsync<WeWorkOrgListResult>();
        _logger.LogInformation("获取授权企业组织列表信息: {@orgs}", orgsResult);

		if (orgsResult.IsSuccessful())
		{
			// The projection is deferred and runs on each enumeration. A Parentid of 0 gives a
			// null ParentOrgNumber, while a Parentid of 5 gives "5".
			return orgsResult.Department.Select(d => new WeWorkOrgModel
			{
				OrgNumber = d.Id.ToString(),
				OrgName = d.Name!,
				OrgNameEn = d.NameEn,
				Order = d.Order,
				ParentOrgNumber = d.Parentid > 0 ? d.Parentid.ToString() : null
			});
		}

		return Enumerable.Empty<WeWorkOrgModel>();
	}


	/// <summary>
	/// Uses the simple list, so only the ID, open user ID, name and first department are filled. An
	/// unsuccessful call gives an empty sequence.
	/// </summary>
	public async Task<IEnumerable<WeWorkUserModel>> GetUserInfosAsync(long orgId)
	{
        var accessToken = await GetAccessTokenAsync();

        var usersResult = await $"{_option.ApiUrl}/cgi-bin/user/simplelist"
            .SetQueryParam("access_token", accessToken, NullValueHandling.Remove)
            .SetQueryParam("department_id", orgId, NullValueHandling.Remove)
            .GetJsonAsync<WeWorkUserListResult>();
        _logger.LogInformation("获取授权企业组织 {org} 下的用户信息: {@users}", orgId, usersResult);

		if (usersResult.IsSuccessful())
		{
			return usersResult.Userlist.Select(user => new WeWorkUserModel
			{
				UserId = user.Userid!,
				OpenUserId = user.OpenUserId,
				Name = user.Name!,
				OrgNumber = user.Department?.FirstOrDefault()
			});
		}

		return Enumerable.Empty<WeWorkUserModel>();
	}

	/// <summary>
	/// 获取网页授权地址
	/// </summary>
	/// <param name="callbackUrl"></param>
	/// <param name="state"></param>
	/// <returns></returns>
	public string GetAuthUrl(string callbackUrl, string @state = "drabevex")
	{
		// NullValueHandling.Remove drops any parameter whose value is null, such as an unset
		// CorpId. The #wechat_redirect fragment is appended after the query string.
		return
            $"{_option.AuthUrl}/connect/oauth2/authorize"
                .SetQueryParam("appid", _option.CorpId, NullValueHandling.Remove)
                .SetQueryParam("redirect_uri", callbackUrl, NullValueHandling.Remove)
                .SetQueryParam("response_type", "code", NullValueHandling.Remove)
                .SetQueryParam("state", state, NullValueHandling.Remove)
                .SetQueryParam("agentid", _option.AgentId, NullValueHandling.Remove)
                .SetQueryParam("scope", "snsapi_privateinfo", NullValueHandling.Remove)
                + "#wechat_redirect";
    }

	/// <summary>
	/// 获取扫码登录授权地址
	/// </summary>
	/// <param name="callbackUrl"></param>
	/// <param name="state"></param>
	/// <returns></returns>
	public string GetQrCodeAuthUrl(string callbackUrl, string @state = "drabevex")
	{
		// Follows the same pattern for browser QR-code sign-in, but without response_type, scope
		// or a fragment.
		return
            $"{_option.QrCodeAuthUrl}/wwopen/sso/qrConnect"
                .SetQueryParam("appid", _option.CorpId, NullValueHandling.Remove)
                .SetQueryParam("redirect_uri", callbackUrl, NullValueHandling.Remove)
                .SetQueryParam("state", state, NullValueHandling.Remove)
                .SetQueryParam("agentid", _option.AgentId, NullValueHandling.Remove);
	}

	/// <summary>
	/// 推送文本卡片模式消息
	/// </summary>
	/// <param name="message"></param>
	/// <returns></returns>
	public async Task<WeWorkMessageResult> SendMessageAsync(WeWorkMessageModel message)
	{
		// The token is fetched once, outside RequestAsync, so every retry of the send reuses it.
		var accessToken = await GetAccessTokenAsync();
		_logger.LogInformation("推送企业微信消息: {@msg}", message);
		
		return await RequestAsync(async () =>
		{
            // Recipient IDs are joined with "|" into a single touser string. The response is read
            // as raw text so that it can be kept in Details as well as parsed.
            var resultTxt = await $"{_option.ApiUrl}/cgi-bin/message/send"
                .SetQueryParam("access_token", accessToken, NullValueHandling.Remove)
                .PostJsonAsync(new
                {
                    touser = message.UserIds.Join("|"),
                    msgtype = "textcard",
                    agentid = _option.AgentId,
                    textcard = new
                    {
                        title = message.Title,
                        description = message.Content,
                        url = message.Url,
                        btntxt = message.ButtonText
                    },
                    enable_id_trans = true
                }).ReceiveString();
            _logger.LogInformation("企业微信响应结果: {@result}", resultTxt);

			// To returns null when the text is empty or cannot be parsed.
			var result = resultTxt.To<WeWorkMessageResult>();

			return new WeWorkMessageResult
			{
				Errcode = result.Errcode,
				Errmsg = result.Errmsg,
				Details = resultTxt,
				Msgid = result.Msgid
			};
		});
    }

	/// <summary>
	/// 撤回消息
	/// </summary>
	/// <param name="messageId"></param>
	/// <returns></returns>
	public async Task<WeWorkMessageResult> RecallMessageAsync(string messageId)
	{
		_logger.LogInformation("撤回企业微信消息: {msg}", messageId);
		var accessToken = await GetAccessTokenAsync();

		return await RequestAsync(async () =>
		{
            var resultTxt = await $"{_option.ApiUrl}/cgi-bin/message/recall"
                .SetQueryParam("access_token", accessToken, NullValueHandling.Remove)
                .PostJsonAsync(new { msgid = messageId })
                .ReceiveString();
            _logger.LogInformation("企业微信消息撤回响应结果: {@result}", resultTxt);

			// The response is parsed as WeWorkResult, and Msgid is filled from the ID passed in
			// rather than from the response.
			var result = resultTxt.To<WeWorkResult>();

			return new WeWorkMessageResult
			{
				Errcode = result.Errcode,
				Errmsg = result.Errmsg,
				Details = resultTxt,
				Msgid = messageId
			};
		});
	}

	/// <summary>
	/// 根据用户 ID 获取用户详情
	/// </summary>
	/// <param name="userId"></param>
	/// <returns></returns>
	public async Task<WeWorkUserModel?> GetUserDetailByUserIdAsync(string userId)
	{
		// Takes the first department and first direct leader, either of which is null when its
		// list is null. Returns null when the response is unsuccessful.
		var accessToken = await GetAccessTokenAsync();

        var userInfoTxt = await $"{_option.ApiUrl}/cgi-bin/user/get"
            .SetQueryParam("access_token", accessToken, NullValueHandling.Remove)
            .SetQueryParam("userid", userId, NullValueHandling.Remove)
            .GetAsync()
            .ReceiveString();
        _logger.LogInformation("用户 {id} 详情获取: {result}", userId, userInfoTxt);

		var userInfo = userInfoTxt.To<WeWorkUserModelResult>();

		if (userInfo.IsSuccessful())
		{
			return new WeWorkUserModel
			{
				UserId = userId,
				Name = userInfo.Name,
				Email = userInfo.Email,
				Avatar = userInfo.Avatar,
				Position = userInfo.Position,
				OrgNumber = userInfo.Department?.FirstOrDefault(),
				ManagerUserId = userInfo.DirectLeader?.FirstOrDefault()
			};
		}

		return null;
	}

    /// <summary>
    /// 带重试机制的消息发送请求
    /// </summary>
    /// <param name="send"></param>
    /// <returns></returns>
    private async Task<WeWorkMessageResult> RequestAsync(Func<Task<WeWorkMessageResult>> send) 
    {
        // Each retry is logged with its attempt number. Any exception left after the retries, or
        // of another type, is returned as a result with Errcode "1" and the exception message, so
        // the send itself never throws to the caller.
        try
        {
            var policy = Policy.Handle<FlurlHttpTimeoutException>()
                .Or<FlurlHttpException>()
                .WaitAndRetryAsync(RETRY_COUNT, retryAttempt => TimeSpan.FromSeconds(retryAttempt * 10), (ex,time,attempt,context) =>
                {
                    _logger.LogWarning(ex, "数据发送超时, 开始第{retry}次重试...", attempt);
                });
            
            return await policy.ExecuteAsync(send);
        }
        catch (Exception ex)
        {
            _logger.LogError("数据发送请求异常: {@ex}", ex);

            return new WeWorkMessageResult
            {
                Errmsg = ex.Message,
                Errcode = "1",
                Details = ex.Message
            };
        }
    }
}
