/*
 * Plain records holding parsed FeiShu API data: message details with sender, access tokens, batch
 * user IDs, departments and tenant info. Result types extend FeiShuResult and nest payloads under
 * Data, mirroring the JSON shape Newtonsoft.Json binds into.
 */
using Newtonsoft.Json;

namespace DrabeVex.FeiShu.Models;

public record FeiShuMessageDetails
{
    public string MessageId { get; set; }
    public string RootId { get; set; }
    public string ParentId { get; set; }
    public string MsgType { get; set; }
    public string ChatId { get; set; }
    public FeiShuMessageSender Sender { get; set; }
}

public record FeiShuMessageSender
{
    public string Id { get; set; }
    public string IdType { get; set; }
    public string SenderType { get; set; }
    public string TenantKey { get; set; }
}

public record FeiShuAppAccessTokenResult : FeiShuResult
{
    public string AppAccessToken { get; set; }
    public int Expire { get; set; }
}

public record FeiShuTenantAccessTokenResult : FeiShuResult
{
    public string TenantAccessToken { get; set; }
    public int Expire { get; set; }
}

public record FeiShuBatchUserIdResult : FeiShuResult
{
    public BatchUserIds Data { get; set; }
}

public record FeiShuOrgModel
{
    /// <summary>
    /// Only this record maps JSON names explicitly, so editing these attribute strings breaks
    /// binding, while renaming the properties does not.
    /// </summary>
    [JsonProperty("department_id")]
    public string OrgNumber { get; set; }
    [JsonProperty("name")]
    public string OrgName { get; set; }
    [JsonProperty("parent_department_id")]
    public string ParentOrgNumber { get; set; }
    /// <summary>
    /// Without an attribute, the JSON names of LeaderUserId and Order come from the property names
    /// and any serializer naming settings.
    /// </summary>
    public string LeaderUserId { get; set; }
    public long Order { get; set; }
}

public record FeiShuTenantData
{
    public string TenantKey { get; set; }
    public string Name { get; set; }
}

public record FeiShuTenantModel
{
    public FeiShuTenantData Tenant { get; set; }
}

public record FeiShuTenantResult : FeiShuResult
{
    public FeiShuTenantModel Data { get; set; }
}
