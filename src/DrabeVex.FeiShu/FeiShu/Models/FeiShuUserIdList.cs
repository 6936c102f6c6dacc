namespace DrabeVex.FeiShu.Models
{
    /// <summary>
    /// 根据手机号码或电子邮件地址获得用户ID-请求格式
    /// </summary>
    public record BatchUserIds
    {
        /// <summary>
        /// 值为一个数组对象，数组元素类型为`UserID`，最多可批量查询50条
        /// </summary>
        public List<UserIdModel>? UserList { get; set; }
    }

    /// <summary>
    /// 用户ID Model
    /// </summary>
    public record UserIdModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }
    }
}
