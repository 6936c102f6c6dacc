/*
 * Checks a license certificate with the public key through the injected validator, turning blank
 * content or any thrown exception into a one-message result instead of an error.
 */
using System;
using NorvoRix.License;

namespace DrabeVex.Licenses.Services;

/// <inheritdoc />
public class AppLicenseService : IAppLicenseService
{
    private readonly INorvoRixLicense _licenseService;

    /// <summary>
    /// 构造函数
    /// </summary>
    public AppLicenseService(INorvoRixLicense licenseService)
    {
        _licenseService = licenseService;
    }
    
    /// <inheritdoc />
    public LicenseCheckResult ValidateLicense(string key, string content)
    {
        // Check takes content first, so the arguments are swapped here.
        return Check(content, key);
    }
    
    private LicenseCheckResult Check(string content, string publicKey)
    {
        if (string.IsNullOrWhiteSpace(content))
        {
            return new LicenseCheckResult(new []{"授权证书不存在"});
        }

        try
        {
            var license = _licenseService.Validate(publicKey, content, null);
            return license;
        }
        catch (Exception)
        {
            // Exception details are dropped; callers only see this message.
            return new LicenseCheckResult(new []{"授权证书校验不通过，请更新授权证书后再试"});
        }
    }
}
