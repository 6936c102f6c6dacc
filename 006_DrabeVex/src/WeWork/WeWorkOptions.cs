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
}
