namespace DrabeVex.FeiShu.Models;

public record FeiShuClientOptions
{
    public string AppId { get; set; }

    public string AppSecret { get; set; }

    /// <summary>
    /// The open API server, which also serves the sign-in page (a stand-in's address in tests).
    /// </summary>
    public string ApiUrl { get; set; } = "https://open.feishu.cn";

    /// <summary>
    /// Default link base; AppId and AppSecret have no defaults and must be set.
    /// </summary>
    public string AppLink { get; set; } = "https://applink.feishu.cn/client/web_url/open";
}
