using NorvoRix.License;

namespace DrabeVex.Licenses;

/// <summary>
/// 授权服务
/// </summary>
public interface IAppLicenseService
{
    /// <summary>
    /// 验证授权
    /// </summary>
    /// <param name="key">公钥</param>
    /// <param name="content">授权证书</param>
    LicenseCheckResult ValidateLicense(string key, string content);
}
