using Newtonsoft.Json;

namespace DrabeVex.FeiShu.Models
{
    /// <summary>
    /// 飞书用户基础信息
    /// </summary>
    public record FeiShuUserModel
    {
        /// <summary>
        /// 用户在应用内的唯一标识（user_id）
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 用户名英文名
        /// </summary>
        public string EnName { get; set; }
        /// <summary>
        /// 用户手机号码
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 用户默认头像的URL
        /// </summary>
        public string AvatarUrl { get; set; }
        /// <summary>
        /// 用户72x72的头像URL
        /// </summary>
        public string AvatarThumb { get; set; }
        /// <summary>
        /// 用户240x240的头像URL
        /// </summary>
        public string AvatarMiddle { get; set; }
        /// <summary>
        /// 用户640x640的头像URL
        /// </summary>
        public string AvatarBig { get; set; }

        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 飞书邮箱
        /// </summary>
        public string EnterpriseEmail { get; set; }

        /// <summary>
        /// 用户在飞书中的唯一标识(open_id)
        /// </summary>
        public string OpenId { get; set; }

        /// <summary>
        /// 用户所属企业唯一标识(tenantKey)
        /// </summary>
        public string TenantKey { get; set; }

        /// <summary>
        /// 刷新令牌访问到期时间
        /// </summary>
        public int RefreshExpiresIn { get; set; }

        /// <summary>
        /// 访问令牌到期时间（秒）
        /// </summary>
        public int ExpiresIn { get; set; } = 0;

        /// <summary>
        /// 刷新令牌
        /// </summary>
        public string RefreshToken { get; set; }

        /// <summary>
        /// 访问令牌
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// 口令类型
        /// </summary>
        public string TokenType { get; set; }

        /// <summary>
        /// 岗位
        /// </summary>
        [JsonProperty("job_title")]
        public string Position { get; set; }

    }

    /// <summary>
    /// 飞书用户详细信息模型
    /// 用户详细信息-数据格式
    /// </summary>
    public record FeiShuUserDetailModel
    {
        /// <summary>
        /// 飞书用户详情
        /// </summary>
        public FeiShuUserInfo User { get; set; }
    }
    /// <summary>
    /// 飞书用户详细信息
    /// </summary>
    public record FeiShuUserInfo
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 用户OpenId
        /// </summary>
        public string OpenId { get; set; }
        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 用户工号
        /// </summary>
        [JsonProperty("employee_no")]
        public string EmployeeNo { get; set; }
        /// <summary>
        /// 用户职位
        /// </summary>
        [JsonProperty("job_title")]
        public string Position { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        public AvatarModel? Avatar { get; set; }
        /// <summary>
        /// 头像URl
        /// </summary>               
        public string? AvatarUrl => Avatar?.Avatar240 ?? Avatar?.AvatarOrigin;
    }
    /// <summary>
    /// 用户头像
    /// </summary>
    public record AvatarModel
    {
        /// <summary>
        /// 原始头像
        /// </summary>
        public string? AvatarOrigin { get; set; }
        /// <summary>
        /// 72*72url
        /// </summary>
        [JsonProperty("avatar_72")]
        public string? Avatar72 { get; set; }
        /// <summary>
        /// 240*240url
        /// </summary>
        [JsonProperty("avatar_240")]
        public string? Avatar240 { get; set; }
        /// <summary>
        /// 640*640url
        /// </summary>
        [JsonProperty("avatar_640")]
        public string? Avatar640 { get; set; }
    }
}
