namespace DrabeVex.WeWork;

/// <summary>
/// 企业微信配置选项
/// </summary>
public record WeWorkOptions
{
    /// <summary>
    /// 凭证 ID
    /// </summary>
    public string? CorpId { get; set; }
    /// <summary>
    /// 组织内部应用代理 ID
    /// </summary>
    public int AgentId { get; set; }
    /// <summary>
    /// 组织内部应用代理密钥
    /// </summary>
    public string? AgentSecret { get; set; }
    /// <summary>
    /// 接口地址 (the open API server; a stand-in's address in tests)
    /// </summary>
    public string ApiUrl { get; set; } = "https://qyapi.weixin.qq.com";
    /// <summary>
    /// 网页授权地址 (sign-in inside the WeWork client)
    /// </summary>
    public string AuthUrl { get; set; } = "https://open.weixin.qq.com";
    /// <summary>
    /// 扫码登录地址 (sign-in by QR code in a browser)
    /// </summary>
    public string QrCodeAuthUrl { get; set; } = "https://open.work.weixin.qq.com";
}
