namespace DrabeVex
{
    public static class AuditPermissionExtensions
    {
        /// <summary>
        /// True when every bit of ChangeReceiptType is set, whatever other permission bits are also
        /// present.
        /// </summary>
        public static bool IsCanChange(this AuditPermission permission) =>
            (permission & AuditPermission.ChangeReceiptType) == AuditPermission.ChangeReceiptType;

        public static bool IsCanScore(this AuditPermission permission) =>
            (permission & AuditPermission.Scoring) == AuditPermission.Scoring;
    }

    public static class AuditTypeExtensions
    {
        public static bool ShouldCreateNewTodo(this AuditType type)
        {
            return type == AuditType.ProjectIssue || type == AuditType.ProjectChange;
        }

        public static bool IsProcessSchedule(this AuditType type)
        {
            return type is AuditType.ProcessSchedule or AuditType.ProcessScheduleReceive;
        }

        /// <summary>
        /// Maps a submitting type to its receiving counterpart; every other type, including the
        /// receive types themselves, comes back unchanged.
        /// </summary>
        public static AuditType GetReceiveType(this AuditType type)
        {
            return type switch
            {
                AuditType.ProjectReceipt => AuditType.ProjectReceiptReceive,
                AuditType.ProcessSchedule => AuditType.ProcessScheduleReceive,
                _ => type
            };
        }

        public static bool ShouldRefreshProjectIndex(this AuditType type)
        {
            return type == AuditType.ProjectReceipt
                   || type == AuditType.ProcessSchedule
                   || type == AuditType.ProjectIssue
                   || type == AuditType.ProjectChange;
        }

        /// <summary>
        /// Receipts and process schedules share the Receipt task type; any type not named falls
        /// back to Flow.
        /// </summary>
        public static TaskInfoType GetTaskType(this AuditType type)
        {
            return type switch
            {
                AuditType.ProjectReceipt or AuditType.ProcessSchedule => TaskInfoType.Receipt,
                AuditType.ProjectIssue => TaskInfoType.Issue,
                AuditType.ProjectChange => TaskInfoType.Change,
                _ => TaskInfoType.Flow
            };
        }

        /// <summary>
        /// includeSchedule = false narrows the test to ProjectReceipt alone; IsReceiveType below
        /// does the same for the receive pair.
        /// </summary>
        public static bool IsReceiptType(this AuditType type, bool includeSchedule = true)
        {
            var result = type == AuditType.ProjectReceipt;
            return includeSchedule ? result || type == AuditType.ProcessSchedule : result;
        }

        public static bool IsReceiveType(this AuditType type, bool includeSchedule = true)
        {
            bool result = type == AuditType.ProjectReceiptReceive;
            return includeSchedule ? result || type == AuditType.ProcessScheduleReceive : result;
        }

        /// <summary>
        /// Names the same four types as ShouldRefreshProjectIndex.
        /// </summary>
        public static bool ShouldSendOAOnRejected(this AuditType type)
        {
            return type == AuditType.ProjectReceipt
                   || type == AuditType.ProjectIssue
                   || type == AuditType.ProjectChange
                   || type == AuditType.ProcessSchedule;
        }

        /// <summary>
        /// Extends AuditStatus, not AuditType; both not-yet-submitted and not-yet-received count as
        /// unsubmitted.
        /// </summary>
        public static bool IsUnSubmitted(this AuditStatus status)
        {
            return status == AuditStatus.UnSubmitted || status == AuditStatus.UnReceived;
        }


        /// <summary>
        /// Covers the unsubmitted statuses plus Reviewing.
        /// </summary>
        public static bool IsCanTransfer(this AuditStatus status)
        {
            return status == AuditStatus.UnSubmitted || status == AuditStatus.UnReceived
                                                     || status == AuditStatus.Reviewing;
        }

        /// <summary>
        /// Returns false for every type; the argument is not read.
        /// </summary>
        public static bool ShouldSendEmailOnRejected(this AuditType type)
        {
            return false;
        }
    }

    public static class ProjectStatusExtensions
    {
        /// <summary>
        /// Groups statuses under six flow labels; any status not listed shows "--".
        /// </summary>
        public static string GetFlowStatus(this ProjectStatus status)
        {
            return status switch
            {
                ProjectStatus.Canceled => "已取消",
                ProjectStatus.Created => "未下发",
                ProjectStatus.Sent => "未下发",
                ProjectStatus.ProjectExamining => "未下发",
                ProjectStatus.ProjectPassed => "未接收",
                ProjectStatus.TurnToDo => "未接收",
                ProjectStatus.Change => "未接收",
                ProjectStatus.Changed => "未接收",
                ProjectStatus.Received => "未提交",
                ProjectStatus.TurnToDoReceived => "未提交",
                ProjectStatus.Changing => "未提交",
                ProjectStatus.DelayExaming => "流程中",
                ProjectStatus.CancelExaming => "流程中",
                ProjectStatus.Submitted => "流程中",
                ProjectStatus.ReceiptExamining => "流程中",
                ProjectStatus.Completed => "已完成",
                _ => "--"
            };
        }

        /// <summary>
        /// False for exactly the ten statuses that GetFlowStatus labels as not issued, not received
        /// or not submitted. Canceled, Completed, the in-flow statuses and any other value count as
        /// submitted, so keep the two switches in step.
        /// </summary>
        public static bool HasSubmitted(this ProjectStatus status)
        {
            return status switch
            {
                ProjectStatus.Created => false,
                ProjectStatus.Sent => false,
                ProjectStatus.ProjectExamining => false,
                ProjectStatus.ProjectPassed => false,
                ProjectStatus.TurnToDo => false,
                ProjectStatus.Change => false,
                ProjectStatus.Changed => false,
                ProjectStatus.Received => false,
                ProjectStatus.TurnToDoReceived => false,
                ProjectStatus.Changing => false,
                _ => true
            };
        }
    }

    public static class MobileReceiptTypeExtensions
    {
        /// <summary>
        /// Reads the mobile code string: "0", "1" and "2" map to Completed, Cancelled and Delayed.
        /// Null or any other text defaults to Completed.
        /// </summary>
        public static ReceiptCompleteType GetFromMobileReceiptType(this string type)
        {
            return type switch
            {
                "0" => ReceiptCompleteType.Completed,
                "1" => ReceiptCompleteType.Cancelled,
                "2" => ReceiptCompleteType.Delayed,
                _ => ReceiptCompleteType.Completed
            };
        }

        /// <summary>
        /// Inverse of GetFromMobileReceiptType for the three known types, so they round-trip; any
        /// other value gives 0.
        /// </summary>
        public static int ToMobileReceiptType(this ReceiptCompleteType type)
        {
            return type switch
            {
                ReceiptCompleteType.Completed => 0,
                ReceiptCompleteType.Delayed => 2,
                ReceiptCompleteType.Cancelled => 1,
                _ => 0
            };
        }
    }

    public static class TodoFromTypeExtensions
    {
        /// <summary>
        /// True for both audit and workflow transfers.
        /// </summary>
        public static bool IsTransfer(this TodoFromType type)
        {
            return type == TodoFromType.AuditTransfer || type == TodoFromType.WorkflowTransfer;
        }
    }
}
