namespace DrabeVex.Domain;

/// <summary>
/// Where a third-party user or organisation record comes from, or where it is written: the value
/// kept in ThridPartyUser.FromSource / ThridPartyOrg.FromSource and taken by the sync commands'
/// FromSource and ToSource. WeWork and FeiShu are the descriptions of ThridPartyUserType, which the
/// plug-ins store as FromSource.
/// </summary>
public static class ThridPartySource
{
    /// <summary>
    /// This program itself: its own database (connection "Default").
    /// </summary>
    public const string System = "system";

    /// <summary>
    /// 企业微信; as a target, the WeWork plug-in's database (connection "WeWork").
    /// </summary>
    public const string WeWork = "wework";

    /// <summary>
    /// 飞书
    /// </summary>
    public const string FeiShu = "feishu";

    /// <summary>
    /// Mercury, a source system whose users, like this program's own, are passed on to WeWork.
    /// </summary>
    public const string Mercury = "mercury";
}
