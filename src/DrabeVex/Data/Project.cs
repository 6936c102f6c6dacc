/*
 * Holds one project record: its identity, its place in the project tree, planned dates,
 * responsible people, classification codes, status flags, linked workflows, and archive, delay and
 * sync markers. It has no behaviour of its own. Audit forms read it through their data: they take
 * the first project's Title for milestone and schedule forms, and its FinalEndOn as a receipt
 * form's target end date. The created and modified fields come from the base class and are also
 * exposed through IProject.
 */
using Dapper.Smoothie;
using Flurl;
using DrabeVex.Domain;
using Newtonsoft.Json;
using NodaTime;
using System;

namespace DrabeVex.Data
{
    /// <summary>
    /// Projects form a tree through ParentPuid, with AncestorId pointing at the root and IdLevel
    /// holding the depth.
    /// </summary>
    public class Project : EntityBaseWithModified, IProjectUniquenessHash, IProject
    {
        /// <summary>
        /// A project change form counts only projects with an Id of 0 or below as newly added, so a
        /// project that is not yet stored must not carry a positive Id.
        /// </summary>
        [ExplicitKey]
        public long Id { get; set; }

        /// <summary>
        /// Puid is the key the tree links through, via ParentPuid, and the value that audit forms
        /// collect as the keys of added projects.
        /// </summary>
        public string Puid { get; set; }

        public string ParentPuid { get; set; }

        public long AncestorId { get; set; }

        public int IdLevel { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// The planned dates are date-only LocalDate values, unlike the DateTime stamps further
        /// down, so they store no time of day.
        /// </summary>
        public LocalDate StartOn { get; set; }

        public LocalDate EndOn { get; set; }

        public string AccountabilityUnitId { get; set; }

        public string PersonLiableId { get; set; }

        public string AssignerId { get; set; }

        public string LeaderId { get; set; }

        public string TypeCode { get; set; }

        public string LevelCode { get; set; }

        public string CategoryCode { get; set; }

        public string[] GroupCodes { get; set; }

        public string ManageBy { get; set; }

        /// <summary>
        /// New projects start in Created and, by default, need a receipt.
        /// </summary>
        public ProjectStatus Status { get; set; } = ProjectStatus.Created;

        public bool IsDeleted { get; set; }

        public bool IsNeedReceipt { get; set; } = true;

        public bool IsChanged { get; set; }

        public string ChangedBy { get; set; }

        public bool IsTurnToDo { get; set; }

        public string WorkflowId { get; set; }

        public string ReceiptWorkflowId { get; set; }

        public string Target { get; set; }

        public string Remark { get; set; }

        public DateTime? DownTime { get; set; }

        public DateTime? SummaryTime { get; set; }

        public string DownUserId { get; set; }

        public DateTime? BeginOn { get; set; }

        public DateTime? FinishOn { get; set; }

        public string DecisionCode { get; set; }

        public string CompereId { get; set; }

        public ProjectShowStatus ShowStatus { get; set; } = ProjectShowStatus.Normal;

        public string Criteria { get; set; }

        public string[] OtherPersonLiableAccounts { get; set; }

        public string AcceptanceDepartmentId { get; set; }

        public string AccepterId { get; set; }

        public DateTime? CompletedOn { get; set; }

        public string Url { get; set; }

        public string MeetingTitle { get; set; }

        public string MeetingAccountabilityUnitAbbreviation { get; set; }

        public bool IsArchive { get; set; }

        public string ArchiveBatch { get; set; }

        public DateTime? ArchiveTime { get; set; }

        /// <summary>
        /// IsDelayed is a separate flag from DelayOn, and nothing here keeps the two in step.
        /// </summary>
        public bool IsDelayed { get; set; }

        public LocalDate? DelayOn { get; set; }

        public string DelayBy { get; set; }

        public DateTime? TurnToDoOn { get; set; }

        public string TurnToDoPersonLiableId { get; set; }

        public string Deliverable { get; set; }

        public bool IsSync { get; set; }

        public bool IsUpload { get; set; }

        /// <summary>
        /// Marked Computed, unlike EndOn. A receipt audit form returns this value as its target end
        /// date. Because the type is a non-nullable LocalDate, an unset value comes back as the
        /// LocalDate default, not null.
        /// </summary>
        [Computed]
        public LocalDate FinalEndOn { get; set; }

        public string? FromSourceCode { get; set; }

        public string? CreatedByOrg { get; set; }

        public string? UniquenessHash { get; set; }

        public bool IsSecret { get; set; }

        public string? FormUrl { get; set; }
        /// <summary>
        /// These explicit interface members forward to the base audit fields, so reading through
        /// IProject and through the class gives the same value.
        /// </summary>
        DateTime? IProject.ModifiedOn { get => base.ModifiedOn; set => base.ModifiedOn = value; }
        string IProject.ModifiedBy { get => base.ModifiedBy; set => base.ModifiedBy = value; }
        DateTime IProject.CreatedOn { get => base.CreatedOn; set => base.CreatedOn = value; }
        string IProject.CreatedBy { get => base.CreatedBy; set => base.CreatedBy = value; }
    }
}
