using System;
using System.Collections.Generic;

namespace NorvoRix.License;

/// <summary>
/// Reports problems through the returned result, with IsValid and Errors, rather than by throwing.
/// </summary>
public interface INorvoRixLicense
{
    /// <summary>
    /// 校验授权信息有效性
    /// </summary>
    /// <param name="key">公钥</param>
    /// <param name="content">授权文件</param>
    /// <param name="customValidation">自定义校验规则</param>
    /// <returns></returns>
    LicenseCheckResult Validate(string key, string content, Func<NorvoRixCustomer, IDictionary<string, string>, IDictionary<string, string>, bool>? customValidation = null);
}
