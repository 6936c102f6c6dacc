/*
 * Calls the FeiShu open platform over HTTP: it gets app, tenant and user access tokens, keeps each
 * in an instance field until it is close to expiry, and sends it as a bearer token. The tenant
 * token is used for interactive card messages (send and update), for paged department and user
 * lookups in the contact directory, and for single-user lookups. The app token is used for the
 * sign-in flow: a browser is sent to the URL from GetAuthUrl, and the returned code is exchanged
 * in GetUserInfoAsync, which also stores the user and refresh tokens that GetUserAccessTokenAsync
 * later renews. Most requests pass through RequestAsync, which retries on Flurl exceptions or
 * result code 230020 and returns an exception's message as text instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using DrabeVex.FeiShu.Models;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Retry;

namespace DrabeVex.FeiShu.Services
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    ///     飞书（FeiShu）服务
    /// </summary>
    public class FeiShuService : IFeiShuService
    {
        /// <summary>
        ///     飞书（FeiShu）配置
        /// </summary>
        private readonly FeiShuClientOptions _options;

        /// <summary>
        /// Cached app token with its absolute expiry. It is written only inside
        /// GetAppAccessTokenAsync after a successful response. No lock guards any of these fields,
        /// so two concurrent calls that both find a stale token each request a new one, and the
        /// later write wins.
        /// </summary>
        private AccessTokenModel _appAccessToken;

        /// <summary>
        /// Cached tenant token. Every messaging and contact call reads it through
        /// GetTenantAccessTokenAsync, so one token serves all of them until it nears expiry.
        /// </summary>
        private AccessTokenModel _tenantAccessToken;

        /// <summary>
        /// Signed-in user's token, set by GetUserInfoAsync and replaced by GetUserAccessTokenAsync
        /// whenever it refreshes.
        /// </summary>
        private AccessTokenModel _userAccessToken;

        /// <summary>
        /// Refresh token from the latest code exchange or refresh. Only its Token is read; its
        /// Expire is stored but never checked.
        /// </summary>
        private AccessTokenModel _refreshAccessToken;

        /// <summary>
        /// Number of retries after the first attempt, so a request runs at most four times.
        /// </summary>
        private const int RETRY_COUNT = 3;

        private readonly ILogger<FeiShuService> _logger;

        /// <summary>
        ///     飞书（FeiShu）服务构造
        /// </summary>
        /// <param name="options">飞书（FeiShu）配置</param>
        /// <param name="logger"></param>
        public FeiShuService(FeiShuClientOptions options, ILogger<FeiShuService> logger)
        {
            // Both dependencies are stored as given. ApiUrl, AppId and AppSecret are read on every
            // request rather than here, so they only need to be set before the first call.
            _options = options;
            _logger = logger;
        }

        /// <summary>
        ///     获取飞书应用AccessToken
        /// </summary>
        /// <returns>飞书应用AccessToken</returns>
        public async Task<string> GetAppAccessTokenAsync()
        {
            // Reuses the cached token only while more than 60 seconds remain. A token that expires
            // within the next minute is fetched again, so a caller never gets one that runs out in
            // flight.
            if (_appAccessToken != null && _appAccessToken.Expire > DateTime.Now.AddSeconds(60))
            {
                _logger.LogInformation("使用缓存的 access_token, 过期时间: {expire}", _appAccessToken.Expire);
                return _appAccessToken.Token;
            }

            // The lambda both returns and caches the token. Callers get the token, an empty string
            // when the service answers without success, or an exception message when every attempt
            // threw.
            return await RequestAsync(async () =>
            {
                // ReceiveJson throws a FlurlHttpException on a non-success HTTP status, and
                // RequestAsync retries on it.
                var accessTokenResult =
                        await $"{_options.ApiUrl}/open-apis/auth/v3/app_access_token/internal"
                               .PostJsonAsync(new { app_id = _options.AppId, app_secret = _options.AppSecret }).ReceiveJson<FeiShuAppAccessTokenResult>()
                    ;

                if (accessTokenResult.IsSuccessful())
                {
                    // Expire is a lifetime in seconds, turned into a local timestamp. For example,
                    // 7200 received at 10:00:00 gives 12:00:00, and the cache is reused until
                    // 11:59:00.
                    _appAccessToken = new AccessTokenModel(DateTime.Now.AddSeconds(accessTokenResult.Expire), accessTokenResult.AppAccessToken);
                    return accessTokenResult.AppAccessToken;
                }

                // A failed answer is not cached, so the next call asks again.
                _logger.LogWarning("AccessToken 获取异常: {@resp}", accessTokenResult);
                return string.Empty;
            });
        }

        /// <summary>
        ///     获取飞书企业AccessToken
        /// </summary>
        /// <returns>飞书企业AccessToken</returns>
        public async Task<string> GetTenantAccessTokenAsync()
        {
            // Same 60-second margin as the app token.
            if (_tenantAccessToken != null && _tenantAccessToken.Expire > DateTime.Now.AddSeconds(60))
            {
                _logger.LogInformation("使用缓存的 tenant_access_token, 过期时间: {expire}", _tenantAccessToken.Expire);
                return _tenantAccessToken.Token;
            }

            return await RequestAsync(async () =>
            {
                var accessTokenResult = await $"{_options.ApiUrl}/open-apis/auth/v3/tenant_access_token/internal"
                                               .PostJsonAsync(new { app_id = _options.AppId, app_secret = _options.AppSecret })
                                               .ReceiveJson<FeiShuTenantAccessTokenResult>()
                    ;

                if (accessTokenResult.IsSuccessful())
                {
                    // Only a successful response overwrites the cache. A failed one leaves any
                    // older entry in place, and that entry is already within a minute of expiry or
                    // past it.
                    _tenantAccessToken = new AccessTokenModel(DateTime.Now.AddSeconds(accessTokenResult.Expire), accessTokenResult.TenantAccessToken);

                    return accessTokenResult.TenantAccessToken;
                }

                _logger.LogWarning("TenantAccessToken 获取异常: {@resp}", accessTokenResult);
                return string.Empty;
            });
        }

        /// <summary>
        ///     获取授权用户AccessToken
        /// </summary>
        /// <returns>授权用户AccessToken</returns>
        public async Task<string> GetUserAccessTokenAsync()
        {
            // A cached user token is returned without contacting the service, as long as it has
            // more than a minute left.
            if (_userAccessToken != null && _userAccessToken.Expire > DateTime.Now.AddSeconds(60))
            {
                _logger.LogInformation("使用缓存的 user_access_token, 过期时间: {expire}", _userAccessToken.Expire);
                return _userAccessToken.Token;
            }

            // Only a user who has signed in (GetUserInfoAsync) leaves a refresh token.
            if (_refreshAccessToken == null)
            {
                return string.Empty;
            }

            // The refresh call is authorised with the app token. That token may itself be fetched
            // here, so one call can make two requests.
            var appAccessToken = await GetAppAccessTokenAsync();
            return await RequestAsync(async () =>
            {
                // The stored refresh token is exchanged for a new user token and a new refresh
                // token.
                var accessTokenResult = await
                        $"{_options.ApiUrl}/open-apis/authen/v1/refresh_access_token"
                       .WithHeader("Authorization", $"Bearer {appAccessToken}")
                       .PostJsonAsync(new { grant_type = "refresh_token", refresh_token = _refreshAccessToken.Token })
                       .ReceiveJson<FeiShuResult<FeiShuUserModel>>()
                    ;

                if (accessTokenResult.IsSuccessful())
                {
                    // Both caches are replaced together, so the next refresh uses the refresh
                    // token that was just issued.
                    _userAccessToken = new AccessTokenModel(DateTime.Now.AddSeconds(accessTokenResult.Data.ExpiresIn), accessTokenResult.Data.AccessToken);
                    _refreshAccessToken = new AccessTokenModel(DateTime.Now.AddSeconds(accessTokenResult.Data.RefreshExpiresIn), accessTokenResult.Data.RefreshToken);
                    return accessTokenResult.Data.AccessToken;
                }

                // A failed refresh leaves both fields unchanged. Later calls keep retrying with
                // the same refresh token.
                _logger.LogWarning("AccessToken 获取异常: {@resp}", accessTokenResult);
                return string.Empty;
            });
        }

        /// <summary>
        ///     获取授权用户信息
        /// </summary>
        /// <param name="code">飞书登录CODE</param>
        /// <returns>授权用户信息</returns>
        public async Task<FeiShuUserModel> GetUserInfoAsync(string code)
        {
            // The code exchange needs a valid app token first. It comes from the cache or a new
            // request.
            var accessToken = await GetAppAccessTokenAsync();

            // The app token is sent both as a bearer header and as an access_token query
            // parameter. The body is read as raw text, so RequestAsync can test it for code 230020
            // before it is parsed.
            var data = await RequestAsync(() => $"{_options.ApiUrl}/open-apis/authen/v1/access_token"
                                               .WithHeader("Authorization", $"Bearer {accessToken}")
                                               .SetQueryParam("access_token", accessToken)
                                               .PostJsonAsync(new { grant_type = "authorization_code", code })
                                               .ReceiveString()
            );

            // To can give null, for example when RequestAsync returned an exception message; the
            // null-conditional checks below handle that case.
            var result = data.To<FeiShuResult<FeiShuUserModel>>();
            _logger.LogInformation("获取授权用户信息: {code} {msg}", result?.Code, result?.Msg);
            if (result?.IsSuccessful() == true)
            {
                // A successful exchange starts the cache for GetUserAccessTokenAsync, which
                // returns an empty string until this line has run.
                _userAccessToken = new AccessTokenModel(DateTime.Now.AddSeconds(result.Data.ExpiresIn), result.Data.AccessToken);
                _refreshAccessToken = new AccessTokenModel(DateTime.Now.AddSeconds(result.Data.RefreshExpiresIn), result.Data.RefreshToken);
            }
            else
            {
                _logger.LogWarning("飞书用户授权信息获取失败: {msg}", result?.Msg);
            }

            // Returns null when parsing failed. On an unsuccessful answer it returns whatever Data
            // the parser produced.
            return result?.Data;
        }

        /// <summary>
        ///     获取授权URL
        /// </summary>
        /// <param name="callbackUrl">授权回调URL</param>
        /// <param name="state">状态值</param>
        /// <returns>授权URL</returns>
        public string GetAuthUrl(string callbackUrl, string state = "drabevex")
        {
            // Flurl encodes the callback URL and state as query values, and the string conversion
            // gives back the finished URL. No request is made. When no state is passed, the
            // default value is used.
            return $"{_options.ApiUrl}/open-apis/authen/v1/index"
                  .SetQueryParam("redirect_uri", callbackUrl)
                  .SetQueryParam("state", state)
                  .SetQueryParam("app_id", _options.AppId);
        }

        /// <summary>
        ///     发送消息
        /// </summary>
        /// <param name="message"></param>
        public async Task<string> SendMessageAsync(FeiShuMessageModel message)
        {
            // The tenant token is fetched before the card is built, so a token request comes first
            // on a cold cache.
            var tenantAccessToken = await GetTenantAccessTokenAsync();
            // The card is serialised by ToJson into a string and placed in the content field, so
            // content is a JSON string inside the JSON body rather than a nested object.
            var data = new
            {
                receive_id = message.UserId,
                msg_type = "interactive",
                content = new
                          {
                              config = new { wide_screen_mode = true },
                              header = new
                                       {
                                           template = "orange",
                                           title = new
                                                   {
                                                       content = message.Title
                                                     , tag = "plain_text"
                                                   },
                                       },
                              elements = new object[]
                                         {
                                             new
                                             {
                                                 // First element: the message body as a div with
                                                 // lark_md text.
                                                 tag = "div",
                                                 text = new
                                                        {
                                                            content = message.Content
                                                          , tag = "lark_md",
                                                        },
                                             },
                                             new
                                             {
                                                 actions = new[]
                                                           {
                                                               new
                                                               {
                                                                   // Second element: a single primary button whose link
                                                                   // comes from GetFeiShuAppLink.
                                                                   tag = "button",
                                                                   text = new
                                                                          {
                                                                              content = "查看详情"
                                                                            , tag = "plain_text",
                                                                          },
                                                                   type = "primary",
                                                                   url = GetFeiShuAppLink(message.Url),
                                                               },
                                                           },
                                                 tag = "action",
                                             },
                                         },
                          }.ToJson(),
                uuid = message.MessageId,
            };

            // The whole request body, including the recipient, is written to the information log.
            _logger.LogInformation("开始发送飞书消息: {@msg}\n {@data}", message, data);
            // receive_id_type=user_id makes the service read message.UserId as a user_id.
            // AllowAnyHttpStatus keeps error statuses from throwing, so their bodies come back as
            // the result and the 230020 check can see them.
            var result = await RequestAsync(() => $"{_options.ApiUrl}/open-apis/im/v1/messages"
                                                 .SetQueryParam("receive_id_type", "user_id").AllowAnyHttpStatus()
                                                 .WithHeader("Authorization", $"Bearer {tenantAccessToken}")
                                                 .PostJsonAsync(data)
                                                 .ReceiveString()
            );
            // The raw response text is returned without parsing. Callers must read the outcome,
            // and any id of the created message, from it themselves.
            _logger.LogInformation("飞书消息发送结果: {result}", result);
            return result;
        }

        /// <summary>
        /// Rewrites an existing card: the header turns green, the title gets a handled prefix, and
        /// the body and button match the sent card. messageId is placed straight into the path.
        /// </summary>
        public async Task<string> UpdateMessageAsync(string messageId, FeiShuMessageModel message)
        {
            // Same tenant-token step as SendMessageAsync, so the update is authorised with the
            // cached tenant token.
            var tenantAccessToken = await GetTenantAccessTokenAsync();
            // Only content is sent. The recipient and message type stay as they were at send time.
            var data = new
            {
                content = new
                          {
                              config = new { wide_screen_mode = true },
                              header = new
                                       {
                                           template = "green",
                                           title = new
                                                   {
                                                       content = "【已处理】" + message.Title
                                                     , tag = "plain_text"
                                                   },
                                       },
                              elements = new object[]
                                         {
                                             new
                                             {
                                                 // Body element, built the same way as in
                                                 // SendMessageAsync.
                                                 tag = "div",
                                                 text = new
                                                        {
                                                            content = message.Content
                                                          , tag = "lark_md",
                                                        },
                                             },
                                             new
                                             {
                                                 actions = new[]
                                                           {
                                                               new
                                                               {
                                                                   tag = "button",
                                                                   text = new
                                                                          {
                                                                              content = "查看详情"
                                                                            , tag = "plain_text",
                                                                          },
                                                                   type = "primary",
                                                                   url = GetFeiShuAppLink(message.Url),
                                                               },
                                                           },
                                                 tag = "action",
                                             },
                                         },
                          }.ToJson(),
            };

            // Logs the update request the same way the send path logs its body.
            _logger.LogInformation("开始更新飞书消息: {@msg} \n {@data}", message, data);
            // Without AllowAnyHttpStatus, an error status throws a FlurlHttpException.
            // RequestAsync retries it and, once retries run out, returns the exception message.
            var result = await RequestAsync(() => $"{_options.ApiUrl}/open-apis/im/v1/messages/{messageId}"
                                                 .WithHeader("Authorization", $"Bearer {tenantAccessToken}")
                                                 .PatchJsonAsync(data)
                                                 .ReceiveString()
            );
            _logger.LogInformation("飞书消息更新结果: {result}", result);
            return result;
        }

        /// <summary>
        ///     根据部门ID查询下级部门
        /// </summary>
        /// <param name="orgNumber">部门ID</param>
        /// <param name="pageToken">分页列表标记</param>
        /// <param name="cascade">递归获取</param>
        /// <returns>飞书部门列表</returns>
        public async Task<FeiShuPageResult<FeiShuOrgModel>> GetPagedSubOrgsAsync(string orgNumber = "0", string pageToken = "", bool cascade = false)
        {
            // One page per call. GetSubOrgInfosAsync loops over pages and passes pageToken along.
            _logger.LogInformation("飞书组织列表请求参数: rootOrgId: {orgId}, pageToken: {token}", orgNumber, pageToken);

            // The tenant token is read on every page, but the cache means only the first page of a
            // cold run requests one.
            var tenantAccessToken = await GetTenantAccessTokenAsync();
            // department_id_type=department_id makes orgNumber a department_id, and the default
            // "0" asks for the children of the root. A page holds at most 50 departments, and
            // fetch_child carries the cascade flag.
            var result = await RequestAsync(() => $"{_options.ApiUrl}/open-apis/contact/v3/departments/{orgNumber}/children"
                                                 .WithHeader("Authorization", $"Bearer {tenantAccessToken}")
                                                 .SetQueryParam("department_id", orgNumber)
                                                 .SetQueryParam("page_size", 50)
                                                 .SetQueryParam("department_id_type", "department_id")
                                                 .SetQueryParam("user_id_type", "user_id")
                                                 .SetQueryParam("fetch_child", cascade)
                                                 .SetQueryParam("page_token", pageToken)
                                                 .GetStringAsync()
            );
            // Logs the raw page text before parsing, including any exception message from
            // RequestAsync.
            _logger.LogInformation("飞书通讯录组织列表获取结果: {result}", result);
            // On a failed request, result holds an exception message, which parses to no page
            // (null).
            var ret = result.To<FeiShuPageResult<FeiShuOrgModel>>();
            // The caller reads IsSuccessful, HasMore and PageToken from the result to decide
            // whether to ask for more.
            return ret;
        }

        /// <summary>
        ///     发送请求（带重试）
        /// </summary>
        /// <param name="send"></param>
        private async Task<string> RequestAsync(Func<Task<string>> send)
        {
            // Stays empty only when send returns an empty string.
            var result = string.Empty;

            // The policy is rebuilt on every call, so retry counts are never shared between
            // requests.
            try
            {
                // Handles both exception types and also a result that parses to code 230020. Waits
                // are attempt × 10 seconds: 10, 20 and 30, up to a minute of waiting before the
                // fourth and last attempt.
                AsyncRetryPolicy<string> policy = Policy.Handle<FlurlHttpTimeoutException>()
                                                        .Or<FlurlHttpException>()
                                                        .OrResult<string>(t =>
                                                                          {
                                                                              // Every returned string is parsed as a FeiShuResult
                                                                              // only to read Code. A string that does not parse
                                                                              // gives null, and then no retry happens.
                                                                              var ret = t.To<FeiShuResult>();
                                                                              // Only code 230020 causes a result-based retry. Any
                                                                              // other error code is returned at once.
                                                                              return ret?.Code == 230020;
                                                                          })
                                                        .WaitAndRetryAsync(RETRY_COUNT, retryAttempt => TimeSpan.FromSeconds(retryAttempt * 10),
                                                                           (ex, time, retryAttempt) =>
                                                                           {
                                                                               // Logs a warning before each wait.
                                                                               _logger.LogWarning("数据发送超时, 开始第{retry}次重试...", retryAttempt.Count);
                                                                           });

                // If the last attempt still returns 230020, that body is returned as a normal
                // result rather than raised.
                result = await policy.ExecuteAsync(send);
                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError("数据发送请求异常: {@ex}", ex);
                // Once retries run out, or on any other exception, the message text is returned
                // where a response body would be. Callers that parse it usually get null.
                return ex.Message;
            }
        }

        /// <summary>
        /// Wraps a web URL in the client app-link address. The url value is encoded as a query
        /// parameter, and model=window is added.
        /// </summary>
        private string GetFeiShuAppLink(string url)
        {
            // Uses the configured AppLink when it is not null, and otherwise the built-in app-link
            // address.
            return (_options.AppLink ?? "https://applink.feishu.cn/client/web_url/open")
                  .SetQueryParam("model", "window")
                  .SetQueryParam("url", url);
        }

        /// <summary>
        ///     获取飞书部门列表
        /// </summary>
        /// <param name="orgNumber">飞书部门标识</param>
        /// <param name="cascade"></param>
        /// <returns></returns>
        public async Task<IEnumerable<FeiShuOrgModel>> GetOrgInfosAsync(string orgNumber = "0", bool cascade = false)
        {
            // Public entry point. All the paging and root handling happens in GetSubOrgInfosAsync.
            return await GetSubOrgInfosAsync(orgNumber, cascade);
        }

        /// <summary>
        ///     获取飞书部门列表
        /// </summary>
        /// <param name="orgNumber"></param>
        /// <param name="cascade"></param>
        /// <returns></returns>
        private async Task<IEnumerable<FeiShuOrgModel>> GetSubOrgInfosAsync(string orgNumber = "0", bool cascade = false)
        {
            // This token is used only for the tenant query at the root. The paged calls fetch
            // their own.
            var tenantAccessToken = await GetTenantAccessTokenAsync();
            // Every page passes cascade through (fetch_child), the first one too: with a single page
            // it is the only one asked for.
            var data = await GetPagedSubOrgsAsync(orgNumber, "", cascade);
            // A failed first page ends the call with an empty list, so the caller cannot tell a
            // failure from having no departments except through the log.
            if (data?.IsSuccessful() != true)
            {
                _logger.LogWarning("通讯录部门列表接口访问异常: {result}", data?.Msg);
                return Enumerable.Empty<FeiShuOrgModel>();
            }

            // result grows by lazy Concat, so the items are combined only when the caller
            // enumerates them.
            var result = data.Data.Items;
            var hasMore = data.Data.HasMore;
            var pageToken = data.Data.PageToken;
            // Follows PageToken until HasMore is false. For example, 120 departments come as pages
            // of 50, 50 and 20 over three requests.
            while (hasMore)
            {
                var pageResult = await GetPagedSubOrgsAsync(orgNumber, pageToken, cascade);
                // A failed page stops the loop and adds nothing. Whatever was gathered before it
                // is still returned.
                hasMore = pageResult?.IsSuccessful() == true && pageResult.Data.HasMore;
                pageToken = pageResult?.Data?.PageToken;
                // A missing page or missing Items adds an empty sequence, so the Concat chain
                // never gets null from a page.
                result = result.Concat(pageResult?.Data?.Items ?? Enumerable.Empty<FeiShuOrgModel>());
            }

            // Only a root request adds a synthetic root entry, because the children endpoint does
            // not return the root itself.
            if (orgNumber == "0")
            {
                // Reads the tenant record, whose name labels the root entry.
                var tenantResult = await RequestAsync(() => $"{_options.ApiUrl}/open-apis/tenant/v2/tenant/query"
                                                           .WithHeader("Authorization", $"Bearer {tenantAccessToken}")
                                                           .GetStringAsync()
                );
                _logger.LogInformation("获取飞书企业信息: {@tenant}", tenantResult);
                // The tenant answer is parsed from raw text, the same way as the department pages.
                var tenantInfo = tenantResult.To<FeiShuTenantResult>();
                // If the tenant query fails, the departments already fetched are dropped and an
                // empty list is returned.
                if (!tenantInfo.IsSuccessful())
                {
                    _logger.LogWarning("请开启企业信息访问权限");
                    return Enumerable.Empty<FeiShuOrgModel>();
                }

                // The root entry has OrgNumber "0", the same id that was passed in, and the
                // tenant's name.
                var rootOrg = new FeiShuOrgModel { OrgName = tenantInfo.Data.Tenant.Name, OrgNumber = "0" };
                // The root comes first, followed by the fetched departments in page order.
                return result.Prepend(rootOrg);
            }

            return result;
        }

        /// <summary>
        ///     获取飞书组织租户列表
        /// </summary>
        /// <param name="orgNumber">飞书部门标识</param>
        /// <returns></returns>
        private async Task<FeiShuPageResult<FeiShuUserModel>> GetOrgUsersAsync(string orgNumber, string pageToken = "")
        {
            // Returns one page of at most 50 users directly under orgNumber. GetUserInfosAsync
            // pages through them.
            _logger.LogInformation("飞书租住用户列表请求参数: orgNumber: {orgId}, pageToken: {token}", orgNumber, pageToken);

            var tenantAccessToken = await GetTenantAccessTokenAsync();
            // AllowAnyHttpStatus returns error bodies as text instead of throwing, so FeiShu error
            // codes, 230020 included, reach the parser and the retry check.
            var result = await RequestAsync(() => $"{_options.ApiUrl}/open-apis/contact/v3/users/find_by_department"
                                                 .WithHeader("Authorization", $"Bearer {tenantAccessToken}")
                                                 .AllowAnyHttpStatus()
                                                 .SetQueryParam("department_id", orgNumber)
                                                 .SetQueryParam("page_size", 50)
                                                 .SetQueryParam("department_id_type", "department_id")
                                                 .SetQueryParam("user_id_type", "user_id")
                                                 .SetQueryParam("page_token", pageToken)
                                                 .GetStringAsync()
            );
            // Logs the raw user page before parsing.
            _logger.LogInformation("飞书通讯录组织列表获取结果: {result}", result);
            // Null when the text does not parse, such as an exception message from RequestAsync.
            var data = result.To<FeiShuPageResult<FeiShuUserModel>>();
            return data;
        }

        /// <summary>
        ///     获取飞书组织租户列表
        /// </summary>
        /// <param name="orgNumber">飞书部门标识</param>
        /// <returns></returns>
        public async Task<IEnumerable<FeiShuUserModel>> GetUserInfosAsync(string orgNumber)
        {
            // The first page has an empty page token.
            var data = await GetOrgUsersAsync(orgNumber);
            // A failed first page gives an empty list, and the warning carries the service message
            // if there is one.
            if (data?.IsSuccessful() != true)
            {
                _logger.LogWarning("通讯录部门列表接口访问异常: {result}", data?.Msg);
                return Enumerable.Empty<FeiShuUserModel>();
            }

            var result = data.Data.Items;
            var hasMore = data.Data.HasMore;
            var pageToken = data.Data.PageToken;
            // The paging loop works as in GetSubOrgInfosAsync. A failed later page ends it, and
            // the earlier pages are kept.
            while (hasMore)
            {
                var pageResult = await GetOrgUsersAsync(orgNumber, pageToken);
                hasMore = pageResult?.IsSuccessful() == true && pageResult.Data.HasMore;
                pageToken = pageResult?.Data?.PageToken;
                result = result.Concat(pageResult?.Data?.Items ?? Enumerable.Empty<FeiShuUserModel>());
            }

            return result;
        }

        /// <summary>
        /// Does not go through RequestAsync, so there is no retry, and network or timeout
        /// exceptions reach the caller. HTTP error statuses do not throw, because of
        /// AllowAnyHttpStatus.
        /// </summary>
        public async Task<FeiShuUserInfo> GetUserInfoByUserIdAsync(string userId)
        {
            var tenantAccessToken = await GetTenantAccessTokenAsync();

            // userId is expected in user_id form, as the user_id_type parameter states.
            var userResult = await $"{_options.ApiUrl}/open-apis/contact/v3/users/{userId}"
                                           .AllowAnyHttpStatus()
                                           .WithHeader("Authorization", $"Bearer {tenantAccessToken}")
                                           .SetQueryParam("user_id_type", "user_id")
                                           .SetQueryParam("department_id_type", "department_id")
                                           .GetStringAsync();

            _logger.LogInformation("根据用户 ID({id}) 获取飞书用户详情: {details}", userId, userResult);

            // Gives null when the body does not parse or has no Data or User.
            var userDetails = userResult.To<FeiShuResult<FeiShuUserDetailModel>>();
            return userDetails?.Data?.User;
        }
        /// <summary>
        /// Looks up a user_id from a mobile number and/or email, without retry. Exceptions from the
        /// request or from ReceiveJson reach the caller.
        /// </summary>
        public async Task<string> GetUserIdByMobileOrEmailAsync(string mobile, string email)
        {
            var tenantAccessToken = await GetTenantAccessTokenAsync();
            // A value for which IsNullOrWhiteSpace is true is sent as an empty array, so one
            // request can search by either value or both.
            var userResult = await $"{_options.ApiUrl}/open-apis/contact/v3/users/batch_get_id"
                                            .AllowAnyHttpStatus()
                                            .WithHeader("Authorization", $"Bearer {tenantAccessToken}")
                                            .SetQueryParam("user_id_type", "user_id")
                                            .PostJsonAsync(new
                                            {
                                                mobiles = mobile.IsNullOrWhiteSpace() ? [] : new[] { mobile },
                                                emails = email.IsNullOrWhiteSpace() ? [] : new[] { email },
                                            })
                                            .ReceiveJson<FeiShuBatchUserIdResult>();
            // When several users match, only the first entry's UserId is returned.
            if (userResult.IsSuccessful() && userResult.Data?.UserList?.Count > 0)
                return userResult.Data.UserList.Select(t => t.UserId).FirstOrDefault();

            // An empty string means the request failed or nothing matched.
            return string.Empty;
        }
    }
}
