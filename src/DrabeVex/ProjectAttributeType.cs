using System.ComponentModel;

namespace DrabeVex
{
    /// <summary>
    /// Project attribute dimensions. There is no value 20, so the numbers must not be reused.
    /// </summary>
    public enum ProjectAttributeType
    {
        /// <summary>
        /// 项目类型
        /// </summary>
        [Description("项目类别")]
        Type = 10,

        /// <summary>
        /// 项目级别
        /// </summary>
        [Description("项目级别")]
        Level = 30,

        /// <summary>
        /// 业务分类
        /// </summary>
        [Description("业务分类")]
        Category = 40,

        /// <summary>
        /// 项目群
        /// </summary>
        [Description("项目群")]
        Group = 50,
    }
}
