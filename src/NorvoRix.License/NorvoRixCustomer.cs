using System;

namespace NorvoRix.License;

/// <summary>
/// The license holder.
/// </summary>
public record NorvoRixCustomer
{
    /// <summary>
    /// 唯一ID
    /// </summary>
    public string? Id { get; set; }
    /// <summary>
    /// 授权持有人
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 联系邮箱
    /// </summary>
    public string? Email { get; set; }

    /// <summary>
    /// 单位名
    /// </summary>
    public string? Company { get; set; }

    /// <summary>
    /// 产品Id
    /// </summary>
    public string? Product { get; set; }

    /// <summary>
    /// 版本
    /// </summary>
    public string? Version { get; set; }

    /// <summary>
    /// 云Id
    /// </summary>
    public string? CloudId { get; set; }

    /// <summary>
    /// 访问域名
    /// </summary>
    public string? Domain { get; set; }
}
