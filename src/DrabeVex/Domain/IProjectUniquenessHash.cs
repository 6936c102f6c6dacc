using NodaTime;

namespace DrabeVex.Domain
{
    /// <summary>
    /// Fields used to detect duplicate projects.
    /// </summary>
    public interface IProjectUniquenessHash
    {
        /// <summary>
        /// 名称
        /// </summary>
        string Title { get; set; }

        string PersonLiableId { get; set; }

        /// <summary>
        /// 完成定义
        /// </summary>
        string Target { get; set; }

        /// <summary>
        /// 预计完成时间
        /// </summary>
        LocalDate EndOn { get; set; }

        /// <summary>
        /// 最近一次TODO时间
        /// </summary>
        LocalDate FinalEndOn { get; set; }

        /// <summary>
        /// ID当前层级
        /// </summary>
        int IdLevel { get; set; }
        /// <summary>
        /// Puid and ParentPuid link a project into its tree.
        /// </summary>
        string Puid { get; set; }
        string ParentPuid { get; set; }
    }
}
