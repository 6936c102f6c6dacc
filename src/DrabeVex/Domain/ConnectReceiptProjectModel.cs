/*
 * Carries what is needed to link a project to an audit receipt: the audit's id and title, the
 * project's id, Puid and title, and the responsible, assigning and handling people, whose names go
 * to workflow approval. It also holds the source subsystem, the required end date as a NodaTime
 * LocalDate and the parent project code.
 */
using NodaTime;

namespace DrabeVex.Domain
{
    /// 创建关联回执项目数据
    public class ConnectReceiptProjectModel
    {
        /// 关联审查 Id
        public string AuditId { get; set; }

        /// 关联审查的项目标题
        public string AuditTitle { get; set; }

        /// <summary>
        /// Secrecy flag for the linked project.
        /// </summary>
        public bool IsSecret { get; set; }

        /// 项目 Id
        public long ProjectId { get; set; }

        /// 项目 Puid
        public string ProjectPuid { get; set; }

        /// 项目标题
        public string ProjectTitle { get; set; }

        /// 责任人姓名(用于工作流审批)
        public string ResponsiblePersonName { get; set; }

        /// 责任人
        public string ResponsiblePerson { get; set; }

        /// 交办人姓名(用于工作流审批)
        public string AssignerName { get; set; }

        /// 交办人
        public string AssignerId { get; set; }

        /// 经办人姓名(用于工作流审批)
        public string ManagerName { get; set; }

        /// 经办人
        public string ManagerId { get; set; }

        /// 项目来源(子系统)
        public string FromSource { get; set; }

        /// 项目要求办结时间
        public LocalDate FinalEndOn { get; set; }

        /// 主项目编码
        public string ParentProjectPuid { get; set; }

        /// <summary>
        /// The kind of link being made, as a ConnectReceiptType value.
        /// </summary>
        public ConnectReceiptType ConnectType { get; set; }
    }
}
