namespace DrabeVex.Security
{
    /// <summary>
    /// Preset cost levels. Interactive is the default value.
    /// </summary>
    public enum PasswordHasherStrength
    {
        /// <summary>
        /// 交互登录、操作、密码学验证
        /// </summary>
        Interactive,

        /// <summary>
        /// sodium中等限制设定
        /// </summary>
        Moderate,

        /// <summary>
        /// sodium敏感数据限制
        /// </summary>
        Sensitive
    }
}
