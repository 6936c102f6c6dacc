/*
 * Flat project model implementing IProjectModel. It carries identity and hierarchy fields,
 * schedule dates, people and departments, workflow ids, and delay, archive, sync and audit stamps.
 * The first block holds display names and the HasChildren flag, and the second holds the codes and
 * ids they pair with, such as PersonLiable beside PersonLiableId or GroupNames beside GroupCodes.
 * Every member is an auto-property, so no value is computed here and nothing keeps paired fields
 * consistent.
 */
using DrabeVex.Domain;
using NodaTime;

namespace DrabeVex.Models
{
    /// 项目模型
    public class ProjectModel : IProjectModel
    {
        /// <summary>
        /// The display names pair by name with fields below, for example AccountabilityUnit with
        /// AccountabilityUnitId and Compere with CompereId. Each name must be filled separately
        /// from its id.
        /// </summary>
        public string AccountabilityUnitFullName { get; set; }
        public string AccountabilityUnit { get; set; }
        public string PersonLiable { get; set; }
        public string Assigner { get; set; }
        public string Leader { get; set; }
        public string TypeName { get; set; }
        public string LevelName { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// GroupNames and GroupCodes are separate arrays, as are OtherPersonLiableNames and
        /// OtherPersonLiableAccounts. Nothing here matches their lengths or order.
        /// </summary>
        public string[] GroupNames { get; set; }
        public string Manager { get; set; }
        public string TurnToDoPersonLiableName { get; set; }
        public string Compere { get; set; }
        public string[] OtherPersonLiableNames { get; set; }
        public string AcceptanceDepartment { get; set; }
        public string Accepter { get; set; }
        public string ModifiedName { get; set; }
        public string CreatedName { get; set; }
        public string CreatedByOrgName { get; set; }
        public bool HasChildren { get; set; }

        /// <summary>
        /// This project has both a numeric Id and a string Puid, and its parent is referenced both
        /// ways as well, through ParentId and ParentPuid.
        /// </summary>
        public long ParentId { get; set; }
        public long Id { get; set; }
        public string Puid { get; set; }
        public string ParentPuid { get; set; }
        public long AncestorId { get; set; }
        public int IdLevel { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// StartOn, EndOn and FinalEndOn are non-nullable NodaTime LocalDate values, so an unset
        /// one holds LocalDate's default rather than null. DelayOn is the only nullable LocalDate.
        /// </summary>
        public LocalDate StartOn { get; set; }
        public LocalDate EndOn { get; set; }
        public string AccountabilityUnitId { get; set; }
        public string PersonLiableId { get; set; }
        public string AssignerId { get; set; }
        public string TypeCode { get; set; }
        public string LevelCode { get; set; }
        public string CategoryCode { get; set; }
        public string[] GroupCodes { get; set; }
        public string ManageBy { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Status uses ProjectStatus, while ShowStatus uses ProjectShowStatus, the same type as
        /// ScheduleInfo.Light.
        /// </summary>
        public ProjectStatus Status { get; set; }
        public bool IsChanged { get; set; }
        public string ChangedBy { get; set; }
        public bool IsNeedReceipt { get; set; }
        public bool IsTurnToDo { get; set; }
        public string WorkflowId { get; set; }
        public string ReceiptWorkflowId { get; set; }
        public ProjectShowStatus ShowStatus { get; set; }
        public string Target { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// DownTime, SummaryTime, BeginOn, FinishOn, CompletedOn and similar stamps are nullable
        /// BCL DateTime values with a time part, unlike the LocalDate dates.
        /// </summary>
        public System.DateTime? DownTime { get; set; }
        public System.DateTime? SummaryTime { get; set; }
        public string DownUserId { get; set; }
        public System.DateTime? BeginOn { get; set; }
        public System.DateTime? FinishOn { get; set; }
        public string DecisionCode { get; set; }
        public string CompereId { get; set; }
        public string Criteria { get; set; }
        public string[] OtherPersonLiableAccounts { get; set; }
        public string AcceptanceDepartmentId { get; set; }
        public string AccepterId { get; set; }
        public string LeaderId { get; set; }
        public System.DateTime? CompletedOn { get; set; }
        public string Url { get; set; }
        public string MeetingTitle { get; set; }
        public string MeetingAccountabilityUnitAbbreviation { get; set; }
        /// <summary>
        /// These mirror EntityBase's audit fields, but the class does not inherit from EntityBase.
        /// </summary>
        public System.DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// IsArchive, ArchiveBatch and ArchiveTime are independent, so a true flag with a null time
        /// can exist.
        /// </summary>
        public bool IsArchive { get; set; }
        public string ArchiveBatch { get; set; }
        public System.DateTime? ArchiveTime { get; set; }
        /// <summary>
        /// Nothing here ties IsDelayed to DelayOn or DelayBy being set.
        /// </summary>
        public bool IsDelayed { get; set; }
        public LocalDate? DelayOn { get; set; }
        public string DelayBy { get; set; }
        public System.DateTime? TurnToDoOn { get; set; }
        public string TurnToDoPersonLiableId { get; set; }
        public string Deliverable { get; set; }
        public bool IsSync { get; set; }
        public bool IsUpload { get; set; }
        public LocalDate FinalEndOn { get; set; }
        public string FromSourceCode { get; set; }
        public string CreatedByOrg { get; set; }
        /// <summary>
        /// A plain settable string; this class neither computes nor refreshes it.
        /// </summary>
        public string UniquenessHash { get; set; }
        public bool IsSecret { get; set; }
        public string FormUrl { get; set; }

        /// <summary>
        /// Like HasChildren, HasSchedule is a plain flag that the caller sets.
        /// </summary>
        public bool HasSchedule { get; set; }
    }
}
