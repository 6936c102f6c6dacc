/*
 * Builds the licence check result for the running app. GetLicenseInfoAsync takes the key and
 * licence text either from the caller's array or from stored config rows, decodes the text and
 * validates it through IAppLicenseService. A validation exception becomes an error result. Handle
 * then runs its own checks on one connection: a licence-id blacklist stored as config rows, a
 * product-id match and an active-user limit. Each failed check appends a message to Errors instead
 * of replacing earlier ones.
 */
using Dapper;
using Dapper.Smoothie;
using NorvoRix.License;
using DrabeVex.Application.Commands;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Licenses;
using MediatR;
using Microsoft.Extensions.Logging;
using LicenseCheckResult = DrabeVex.Application.Commands.LicenseCheckResult;

namespace DrabeVex.Application.Queries.Handers
{
    public class GetLicenseInfoHandler : IRequestHandler<GetLicenseInfoQuery, LicenseCheckResult>
    {
        readonly IDbContext _db;
        readonly IAppLicenseService _lic;
        readonly ILogger<GetLicenseInfoHandler> _logger;
        
        public GetLicenseInfoHandler(IDbContext db, IAppLicenseService lic, ILogger<GetLicenseInfoHandler> logger)
        {
            _db = db;
            _lic = lic;
            _logger = logger;
        }

        /// <summary>
        /// Picks the stored licence row. If the SystemId row has content, only the licence row
        /// whose Key equals that content is returned, or null when none matches. Without a usable
        /// SystemId, the licence row with the latest ModifiedOn is taken, and null is returned when
        /// there are none.
        /// </summary>
        async Task<ConfigInfo> GetLicenseContentAsync()
        {
            using var conn = _db.GetConnection();
            var systemId = await conn.Where<ConfigInfo>(c => c.Type == ConfigType.SystemId).FirstOrDefaultAsync();
            var lics = await conn.Where<ConfigInfo>(c => c.Type == ConfigType.SystemLicense).QueryAsync();
            if (systemId != null && systemId.Content.IsNotNullAndWhiteSpace())
                return lics.FirstOrDefault(l => l.Key == systemId.Content);
            else if (lics.Any())
                return lics.OrderBy(c => c.ModifiedOn).Last();
            return null;
        }

        public async Task<LicenseCheckResult> Handle(GetLicenseInfoQuery request, CancellationToken cancellationToken)
        {
            var retLic = await GetLicenseInfoAsync(request.License);
            // Non-Standard builds always get the secret-project feature switched on, whatever the
            // licence grants.
            if (LeanApp.AppType != LeanAppType.Standard)
                retLic.Features[LicenseCheckResult.SecretProjectFeatureKey] = "true";

            //做黑名单检测
            using var conn = _db.GetConnection();
            // A licence is denied when a LicenseBlackList config row has the result's licence id
            // as its key.
            var deny = await conn.ExecuteScalarAsync<bool>("select exists(select 1 from config_info where type=@Type and key=@Key)",
                new { Type = ConfigType.LicenseBlackList, Key = retLic.LicId });

            if (deny) retLic.Errors = [.. retLic.Errors, "系统授权证书已失效，请更新授权证书"];

            //去除空格之后比较
            if (retLic?.ProductId.IsNotNullAndWhiteSpace() == true && LeanApp.AppId != retLic.ProductId)
                retLic.Errors = [.. retLic.Errors, "系统授权证书版本与当前版本不匹配，请更新授权证书"];

            //统计用户数量
            var userCount = await conn.ExecuteScalarAsync<int>("select count(*) from vw_user_info where is_disabled = false");
            // Only a limit below the number of enabled users fails: a limit of 50 passes with 50
            // active users and fails with 51. No limit means no check.
            if (retLic.UserCountLimit.HasValue && retLic.UserCountLimit.Value < userCount)
            {
                var localeMsg = LeanApp.GetUserLimitMessage(retLic.UserCountLimit.Value);
                retLic.Errors = [.. retLic.Errors, localeMsg];
            }

            return retLic;
        }

        public async Task<LicenseCheckResult> GetLicenseInfoAsync(string[] license)
        {
            // Standard builds skip validation and get the default result.
            if (LeanApp.AppType == LeanAppType.Standard) return LicenseCheckResult.GetDefault();

            string key, licenseContent;
            if (license?.Any() == true)
            {
                // Blank entries are dropped, the first remaining entry is the key and the last is
                // the encoded content, so a one-entry array uses the same string for both.
                var licenses = license.Where(l => l.IsNotNullAndWhiteSpace()).ToArray();
                key = licenses.First();
                // Text decoded with the key is Base64-decoded once more only if it looks like
                // Base64, and is used as is otherwise; the stored-row branch does the same.
                var licStr = licenses.LastOrDefault().DecodeLicenseContent(key);
                licenseContent = licStr.IsBase64String() ? licStr.DecodeBase64() : licStr;
            }
            else
            {
                //获取系统中的证书
                var config = await this.GetLicenseContentAsync();
                if (config == null) 
                    return new LicenseCheckResult("系统授权证书异常，请重新配置系统授权证书");
                //解密证书
                var licStr = config.Content.DecodeLicenseContent(config.Key);
                licenseContent = licStr.IsBase64String() ? licStr.DecodeBase64() : licStr;
                key = config.Key;
            }

            try
            {
                var result = _lic.ValidateLicense(key, licenseContent);
                // A licence without an expiration time is given DateTime.MaxValue, so it never
                // expires by date.
                return new LicenseCheckResult(result.ExpirationTime ?? DateTime.MaxValue, result.Features, result.Customer)
                {
                    Key = key,
                    Attributes = result.Attributes,
                    Errors = result.Errors
                };
            }
            catch (Exception ex)
            {
                _logger.LogWarning("证书验证异常: {@err}", ex);
                return new LicenseCheckResult("系统授权证书版本与当前系统不匹配，请更换授权证书后再试")
                {
                    Key = key,
                    Customer = new NorvoRixCustomer()
                };
            }
        }
    }
}
