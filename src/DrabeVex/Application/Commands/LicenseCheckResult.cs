/*
 * Holds the outcome of a license check and reads typed values from two string maps. Features
 * supplies the user limit and the secret-project switch. Attributes supplies the expiry override,
 * check interval, URLs and IDs. Every constructor ends by syncing the secret-project entry in
 * Features with the application-wide setting. An absent or unparsable entry gives null or a
 * default, except the expiry attribute, which must parse.
 */
using System;
using System.Collections.Generic;

using MediatR;
using Dapper.Smoothie;

using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Application.Interfaces;

using NorvoRix.License;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 授权检查结果
    /// </summary>
    public class LicenseCheckResult
    {
        /// <summary>
        /// The passed features dictionary is kept by reference, so the secret-project override
        /// below adds or removes its key in the caller's dictionary too.
        /// </summary>
        public LicenseCheckResult(DateTime expiration, IDictionary<string, string> features, NorvoRixCustomer customer)
        {
            this.Customer = customer;
            this.Features = features;
            OverrideSecretProjectFeature();
            _ExpirationTime = expiration;
        }
        /// <summary>
        /// Called with no arguments, this leaves Errors as an empty array, so the result still
        /// counts as valid.
        /// </summary>
        public LicenseCheckResult(params string[] errors)
        {
            Errors = errors;
            OverrideSecretProjectFeature();
        }

        public LicenseCheckResult()
        {
            OverrideSecretProjectFeature();
        }




        /// <summary>
        /// 私密项目
        /// </summary>
        public static string SecretProjectFeatureKey = "SecretProjectFeatureEnabled";

        /// <summary>
        /// 用户数量限制
        /// </summary>
        public static string UserCountLimitFeatureKey = "UserLimit";

        /// <summary>
        /// 期限
        /// </summary>
        public static string RealEndTimeFeatureKey = "EndOn";

        /// <summary>
        /// 检查频度
        /// </summary>
        public static string RealEndTimeCheckFeatureKey = "EndOnCheck";

        /// <summary>
        /// 统计信息地址
        /// </summary>
        public static string InfoCollectUrlFeatureKey = "InfoUrl";

        /// <summary>
        /// 授权检查地址
        /// </summary>
        public static string LicCheckUrlFeatureKey = "LicUrl";

        /// <summary>
        /// 授权 ID
        /// </summary>
        public static string LicIdFeatureKey = "LicId";

        /// <summary>
        /// 产品 ID
        /// </summary>
        public static string ProductFeatureKey = "ProductId";

        /// <summary>
        /// 证书
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 是否有效
        /// </summary>
        public bool IsValid => !(Errors?.Length > 0);

        /// <summary>
        /// 证书错误信息
        /// </summary>
        public string[] Errors { get; set; } = Array.Empty<string>();

        /// <summary>
        /// 错误消息
        /// </summary>
        public string Message
        {
            get
            {
                // Gives a single fixed message for any number of errors. The individual texts stay
                // in Errors.
                return IsValid == false ? "授权证书异常" : string.Empty;
            }
        }

        /// <summary>
        /// 证书功能
        /// </summary>
        public IDictionary<string, string> Features { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 剩余有效期
        /// </summary>
        public TimeSpan? RemainingPeriod
        {
            get
            {
                // With no expiry this returns zero rather than null. A past expiry gives a
                // negative span. For example, an expiry three days from now yields about three
                // days. With DateTime.MaxValue from GetDefault, the subtraction stays in range.
                return ExpirationTime.HasValue ? ExpirationTime.Value - DateTime.Now : TimeSpan.Zero;
            }
        }

        public DateTime? _ExpirationTime { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime? ExpirationTime
        {
            get
            {
                // The EndOn attribute takes precedence over the constructor's expiration.
                // DateTime.Parse throws if the attribute is present but not a readable date.
                var ret = GetAttr(RealEndTimeFeatureKey).IsNotNullAndWhiteSpace() ? DateTime.Parse(GetAttr(RealEndTimeFeatureKey)) : _ExpirationTime;
                return ret;
            }
        }

        /// <summary>
        /// 获取用户数量限制
        /// </summary>
        public int? UserCountLimit
        {
            get
            {
                return GetUserCountLimit();
            }
        }

        /// <summary>
        /// 统计信息地址
        /// </summary>
        public string InfoUrl
        {
            get
            {
                return GetAttr(InfoCollectUrlFeatureKey);
            }
        }

        /// <summary>
        /// 授权检查间隔
        /// </summary>
        public int LicCheckDays
        {
            get
            {
                // Falls back to 3 when EndOnCheck is missing or not an integer. For example, "7"
                // gives 7, while "weekly" or a null attribute gives 3.
                return int.TryParse(GetAttr(RealEndTimeCheckFeatureKey), out var checkDays) ? checkDays : 3;
            }
        }

        /// <summary>
        /// 授权检查地址
        /// </summary>
        public string LicUrl
        {
            get
            {
                return GetAttr(LicCheckUrlFeatureKey);
            }
        }

        /// <summary>
        /// 授权 ID
        /// </summary>
        public string LicId
        {
            get
            {
                return GetAttr(LicIdFeatureKey);
            }
        }

        /// <summary>
        /// 产品 ID
        /// </summary>
        public string ProductId
        {
            get
            {
                return GetAttr(ProductFeatureKey);
            }
        }

        public NorvoRixCustomer Customer { get; set; } = null;

        private int? GetUserCountLimit()
        {
            // Reads from Features, not Attributes. A "50" entry gives 50, while a missing or
            // non-numeric entry gives null, which callers can treat as no limit.
            if (Features?.ContainsKey(UserCountLimitFeatureKey) == true && int.TryParse(Features[UserCountLimitFeatureKey], out var limit))
            {
                return limit;
            }
            return null;
        }


        private string GetAttr(string key)
        {
            // Null Attributes and a missing key both give null, so the URL and ID properties
            // return null rather than throwing.
            if (Attributes?.ContainsKey(key) == true)
            {
                return Attributes[key];
            }
            return null;
        }

        public IDictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 覆盖私密项目功能开关值
        /// </summary>
        private void OverrideSecretProjectFeature()
        {
            // Recreates Features if it was set to null, so the writes below never hit a null map.
            if (Features == null)
            {
                Features = new Dictionary<string, string>();
            }
            // The global switch wins over whatever the license dictionary contained. Enabled
            // forces "true", and disabled removes the key entirely.
            if (LeanApp.SecretProjectFeatureEnabled)
            {
                Features[SecretProjectFeatureKey] = "true";
            }
            else
            {
                Features.Remove(SecretProjectFeatureKey);
            }


        }

        /// <summary>
        /// Builds a license with no errors and DateTime.MaxValue as expiry, so it never expires. It
        /// also sets a user limit from the application's standard count and a fixed customer
        /// record. The initializer replaces Features after the constructor has run.
        /// </summary>
        public static LicenseCheckResult GetDefault()
        {
            return new LicenseCheckResult()
            {
                _ExpirationTime = DateTime.MaxValue,
                Features = new Dictionary<string, string> { { LicenseCheckResult.UserCountLimitFeatureKey, LeanApp.StandardAppUserLimitCount.ToString() } },
                Customer = new NorvoRixCustomer
                {
                    Id = "norvorix",
                    Name = "示例厂商",
                    Product = "drabevex",
                    Company = "示例软件公司"
                }
            };
        }
    }


}
