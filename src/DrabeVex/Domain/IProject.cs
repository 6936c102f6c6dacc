/*
 * Contract for a stored project record that extends the uniqueness-hash fields with identity,
 * ownership, workflow, status, archive, delay, sync and secrecy data. Calendar-only dates use
 * NodaTime LocalDate, and timestamps use DateTime. Members typed DateTime? and LocalDate? may be
 * left unset, while CreatedOn and StartOn always carry a value.
 */
using NodaTime;
using System;

namespace DrabeVex.Domain
{
    public interface IProject : IProjectUniquenessHash
    {
        long Id { get; set; }

        long AncestorId { get; set; }

        /// <summary>
        /// 目标
        /// </summary>
        string Content { get; set; }

        string Code { get; set; }

        /// <summary>
        /// A calendar date with no time of day; it is non-nullable, unlike BeginOn and FinishOn.
        /// </summary>
        LocalDate StartOn { get; set; }

        string AccountabilityUnitId { get; set; }

        string AssignerId { get; set; }

        string TypeCode { get; set; }

        string LevelCode { get; set; }

        string CategoryCode { get; set; }

        /// <summary>
        /// An array, so one project can carry several group codes at once.
        /// </summary>
        string[] GroupCodes { get; set; }

        string ManageBy { get; set; }

        bool IsDeleted { get; set; }

        /// <summary>
        /// Lifecycle state from ProjectStatus. ShowStatus below is a separate property, so changing
        /// one leaves the other as it was.
        /// </summary>
        ProjectStatus Status { get; set; }

        bool IsChanged { get; set; }

        string ChangedBy { get; set; }

        bool IsNeedReceipt { get; set; }

        bool IsTurnToDo { get; set; }

        string WorkflowId { get; set; }

        string ReceiptWorkflowId { get; set; }

        /// <summary>
        /// The traffic-light value from ProjectShowStatus, set independently of Status.
        /// </summary>
        ProjectShowStatus ShowStatus { get; set; }

        string Remark { get; set; }

        DateTime? DownTime { get; set; }

        DateTime? SummaryTime { get; set; }

        string DownUserId { get; set; }


        DateTime? BeginOn { get; set; }

        DateTime? FinishOn { get; set; }

        string DecisionCode { get; set; }

        /// <summary>
        /// 节点主持人
        /// </summary>
        string CompereId { get; set; }

        string Criteria { get; set; }

        string[] OtherPersonLiableAccounts { get; set; }

        string AcceptanceDepartmentId { get; set; }

        string AccepterId { get; set; }

        /// <summary>
        /// 值加本人
        /// </summary>
        string LeaderId { get; set; }

        DateTime? CompletedOn { get; set; }

        string Url { get; set; }

        string MeetingTitle { get; set; }

        string MeetingAccountabilityUnitAbbreviation { get; set; }

        /// <summary>
        /// Nullable, while CreatedOn below is required, so a record that was never modified can
        /// leave this null.
        /// </summary>
        DateTime? ModifiedOn { get; set; }

        string ModifiedBy { get; set; }

        DateTime CreatedOn { get; set; }

        string CreatedBy { get; set; }

        bool IsArchive { get; set; }

        string ArchiveBatch { get; set; }

        DateTime? ArchiveTime { get; set; }

        bool IsDelayed { get; set; }

        /// <summary>
        /// A nullable date that goes with IsDelayed and DelayBy.
        /// </summary>
        LocalDate? DelayOn { get; set; }

        string DelayBy { get; set; }

        DateTime? TurnToDoOn { get; set; }

        string TurnToDoPersonLiableId { get; set; }


        string Deliverable { get; set; }

        /// <summary>
        /// 是否已经同步到考核系统
        /// </summary>
        bool IsSync { get; set; }

        /// <summary>
        /// 是否已经不再同步
        /// </summary>
        bool IsUpload { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        string FromSourceCode { get; set; }

        /// <summary>
        /// 创建单位
        /// </summary>
        string CreatedByOrg { get; set; }

        /// <summary>
        /// 判断重复项目
        /// </summary>
        string UniquenessHash { get; set; }

        /// <summary>
        /// 是否保密项目
        /// </summary>
        bool IsSecret { get; set; }

        /// <summary>
        /// 表单Url
        /// </summary>
        string FormUrl { get; set; }
    }
}
