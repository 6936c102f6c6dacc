namespace DrabeVex.FeiShu.Models;

public record FeiShuClientOptions
{
    public string AppId { get; set; }

    public string AppSecret { get; set; }

    /// <summary>
    /// Default link base; AppId and AppSecret have no defaults and must be set.
    /// </summary>
    public string AppLink { get; set; } = "https://applink.feishu.cn/client/web_url/open";
}
