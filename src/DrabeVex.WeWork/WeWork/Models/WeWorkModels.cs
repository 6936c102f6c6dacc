namespace DrabeVex.WeWork.Models
{
    /// <summary>
    /// 企业微信消息模型
    /// </summary>
    public record WeWorkMessageModel
    {
        /// <summary>
        /// 接收者用户名列表
        /// </summary>
        public string[]? UserIds { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>
        public string? Title { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string? Content { get; set; }

        /// <summary>
        /// 消息类型（textcard：文本卡片，news：图文）
        /// </summary>
        public string? Type { get; set; } = "textcard";

        /// <summary>
        /// 跳转URL
        /// </summary>
        public string? Url { get; set; }

        /// <summary>
        /// 按钮文字
        /// </summary>
        public string? ButtonText { get; set; } = "查看详情";
    }

    /// <summary>
    /// 企业微信消息发送结果
    /// </summary>
    public record WeWorkMessageResult : WeWorkResult
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string? Msgid { get; set; }
    }

    /// <summary>
    /// 企业微信访问令牌结果
    /// </summary>
    public record WeWorkAccessTokenResult : WeWorkResult
    {
        /// <summary>
        /// 访问令牌
        /// </summary>
        public string? AccessToken { get; set; }

        /// <summary>
        /// 过期时间（秒）
        /// </summary>
        public int ExpiresIn { get; set; }
    }

    /// <summary>
    /// 企业微信API基础返回结构
    /// </summary>
    public record WeWorkResult
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public string? Errcode { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string? Errmsg { get; set; }

        /// <summary>
        /// Success is decided only by Errcode, never by Errmsg or Details. The check is an exact
        /// string comparison, so a missing (null) Errcode counts as a failure, and every derived
        /// result (message, token, department list) inherits this same rule.
        /// </summary>
        public bool IsSuccessful()
        {
            // Errcode is held as a string, so the numeric code from the service has to arrive as
            // text "0" to match. Values such as "00", " 0" or an empty string are treated as
            // failures, and so is any nonzero code.
            return Errcode == "0";
        }

        /// <summary>
        /// 详细信息
        /// </summary>
        public string? Details { get; set; }
    }

    /// <summary>
    /// 企业微信组织架构模型
    /// </summary>
    public record WeWorkOrgModel
    {
        /// <summary>
        /// 组织编号
        /// </summary>
        public string? OrgNumber { get; set; }

        /// <summary>
        /// 组织名称
        /// </summary>
        public string? OrgName { get; set; }

        /// <summary>
        /// 组织英文名称
        /// </summary>
        public string? OrgNameEn { get; set; }

        /// <summary>
        /// 上级组织编号
        /// </summary>
        public string? ParentOrgNumber { get; set; }

        /// <summary>
        /// 组织负责人用户ID列表
        /// </summary>
        public string[]? LeaderUserIds { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public long Order { get; set; }
    }

    /// <summary>
    /// 企业微信部门数据信息
    /// </summary>
    public record WeWorkOrgItemModel
    {
        /// <summary>
        /// 部门id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 部门名称，字数不超过32个字符
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// 英文名称，字数不超过32个字符
        /// </summary>
        public string? NameEn { get; set; }

        /// <summary>
        /// 部门负责人Userid
        /// </summary>
        public string? DepartmentLeader { get; set; }

        /// <summary>
        /// 父部门id。根部门为1
        /// </summary>
        public int Parentid { get; set; }

        /// <summary>
        /// 在父部门中的次序值。order值小的排序靠前
        /// </summary>
        public int Order { get; set; }
    }

    /// <summary>
    /// 企业微信获取部门列表返回结果
    /// </summary>
    public record WeWorkOrgListResult : WeWorkResult
    {
        /// <summary>
        /// 部门列表
        /// </summary>
        public List<WeWorkOrgItemModel>? Department { get; set; }
    }
}
