/*
 * Holds the data a workflow carries for a batch of projects and the approval chain that moves it
 * along. WorkflowData keeps the projects, the submitter's receipt and the auditor's verdict.
 * InitAuditData asks GetUserAuditPermission about the flow's current step, then either reuses the
 * existing audit data through GetDefault or builds a new one from the receipt. WorkflowSteps
 * tracks the active step through Current: Submit restarts the chain from its start step, StepNext
 * ends one step and opens the next, and Merge swaps in a new tail of steps while keeping the part
 * already walked. All step lookups go through ElementAt on Current, so Current must stay inside
 * the range of Steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NorvoRix.Diffs;
using DrabeVex.Application.Exceptions;
using Newtonsoft.Json;
using NodaTime;

namespace DrabeVex.Domain
{
    
    public class WorkflowData {
        public ScheduleInfo ScheduleInfo { get; set; }
        public DiffModelData ModifiedData { get; set; }
        public string[] CachedProjectPuids { get; set; }
        public List<WorkflowProjectModel> Projects { get; set; } = new();
        /// <summary>
        /// Yields null when Projects is null, and leaves out deleted projects and those with an
        /// empty Puid.
        /// </summary>
        public string[] ProjectPuids => Projects?.Where(p => !p.Puid.IsNullOrEmpty() && !p.IsDeleted).Select(p => p.Puid).ToArray();
        /// <summary>
        /// Unlike ProjectPuids, this hashes every project, deleted ones included, so the two arrays
        /// can differ in length.
        /// </summary>
        public string[] ProjectHashes => Projects?.Select(p => p.GetUniquenessHash(true)).ToArray();
        
        public WorkflowReceiptAuditData AuditData { get; set; }
        public WorkflowReceiptData ReceiptData { get; set; } = new WorkflowReceiptData();
        public WorkflowCopyInfo CopyInfos { get; set; }
        public string ModifiedReason { get; set; }

        /// <summary>
        /// The auditor recorded is the first person on the current step, not the userId passed in,
        /// which only feeds the permission check.
        /// </summary>
        public void InitAuditData(WorkflowSteps flow, string userId) {
            var receipt = ReceiptData ?? new WorkflowReceiptData();
            // The same ElementAt lookup on Current appears in GetUserAuditPermission, so Current
            // must be a valid step index before this is called.
            var permission = GetUserAuditPermission(flow, userId);
            var userInfo = flow.Steps.ElementAt(flow.Current).Persons.FirstOrDefault();
            // When IsCanChange reports true, GetDefault keeps any existing AuditData values, or
            // seeds them from the receipt when AuditData is null. Otherwise a new record is always
            // built from the receipt. Both paths fall back to a score of 6 when the flow has no
            // DefaultScore.
            AuditData = permission.IsCanChange()
                ? AuditData.GetDefault(receipt, userInfo?.UserId, userInfo?.Name, flow?.DefaultScore ?? 6)
                : new WorkflowReceiptAuditData {
                    ReceiptType = receipt.CompleteType.GetValueOrDefault(),
                    DelayEndTime = receipt.DelayEndTime,
                    Score = flow.DefaultScore ?? 6,
                    AuditUserId = userInfo?.UserId,
                    AuditUserName = userInfo?.Name
                };
        }
        
        /// <summary>
        /// Returns None unless the current step is a normal step that is not yet approved and lists
        /// userId among its persons. Otherwise it starts from Normal and adds one flag per enabled
        /// option. For example, EnableStepScore on and EnableChangeReceiptType off gives Normal |
        /// Scoring.
        /// </summary>
        public AuditPermission GetUserAuditPermission(WorkflowSteps flow, string userId) {
            if (flow == null) return AuditPermission.None;
            var current = flow.Steps.ElementAt(flow.Current);
            // IsNodeUser is passed the step's own name, so its name test always passes and only
            // the person and type checks decide.
            if (current == null || !current.IsNormalStep() || current.IsApproved()||
                !current.IsNodeUser(current.Name, userId)) return AuditPermission.None;
            var p = AuditPermission.Normal;
            if (current.EnableStepScore) p |= AuditPermission.Scoring;
            if (current.EnableChangeReceiptType) p |= AuditPermission.ChangeReceiptType;
            return p;
        }
    }

    public static class WorkflowReceiptAuditDataExtensions {
        /// <summary>
        /// Used as an extension, so data may be null. When it is null, an unset
        /// receipt.CompleteType gives the enum's default value.
        /// </summary>
        public static WorkflowReceiptAuditData GetDefault(this WorkflowReceiptAuditData data, WorkflowReceiptData receipt,string userId, string userName, int? defaultScore = null) {
            // With no prior data, receipt supplies the type and delay date, and defaultScore
            // supplies the score.
            if (data == null)
                return new WorkflowReceiptAuditData {
                    ReceiptType = receipt.CompleteType.GetValueOrDefault(),
                    Score = defaultScore,
                    DelayEndTime = receipt.DelayEndTime,
                    AuditUserId = userId,
                    AuditUserName = userName,
                };
            // With prior data, receipt and defaultScore are ignored, and only the auditor identity
            // is replaced. This keeps an auditor's earlier edits to type, score and delay date.
            return new WorkflowReceiptAuditData {
                ReceiptType = data.ReceiptType,
                Score = data.Score,
                DelayEndTime = data.DelayEndTime,
                AuditUserId = userId,
                AuditUserName = userName,
            };
        }
    }

    public class WorkflowProjectModel : IProjectModel {
        //核算单位全称
        public string AccountabilityUnitFullName { get; set; }
        //核算单位简称
        public string AccountabilityUnit { get; set; }

        public string PersonLiable { get; set; }
        public string Assigner { get; set; }
        public string Leader { get; set; }
        public string TypeName { get; set; }
        public string LevelName { get; set; }
        public string CategoryName { get; set; }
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
        public long ParentId { get; set; }
        public long Id { get; set; }
        public string Puid { get; set; }
        public string ParentPuid { get; set; }
        public long AncestorId { get; set; }
        public int IdLevel { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Code { get; set; }
        public NodaTime.LocalDate StartOn { get; set; }
        public NodaTime.LocalDate EndOn { get; set; }
        public string AccountabilityUnitId { get; set; }

        public string PersonLiableId { get; set; }
        public string AssignerId { get; set; }
        public string LeaderId { get; set; }
        public string TypeCode { get; set; }
        public string LevelCode { get; set; }
        public string CategoryCode { get; set; }
        public string[] GroupCodes { get; set; }
        
        public string ManageBy { get; set; }
        public bool IsDeleted { get; set; }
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
        public DateTime? DownTime { get; set; }
        public DateTime? SummaryTime { get; set; }
        public string DownUserId { get; set; }
        public DateTime? BeginOn { get; set; }
        public DateTime? FinishOn { get; set; }
        public string DecisionCode { get; set; }
        public string CompereId { get; set; }
        public string Criteria { get; set; }
        public string[] OtherPersonLiableAccounts { get; set; }

        public string AcceptanceDepartmentId { get; set; }
        public string AccepterId { get; set; }
        public DateTime? CompletedOn { get; set; }
        public string Url { get; set; }
        public string MeetingTitle { get; set; }

        public string MeetingAccountabilityUnitAbbreviation { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public bool IsArchive { get; set; }
        public string ArchiveBatch { get; set; }
        public DateTime? ArchiveTime { get; set; }
        public bool IsDelayed { get; set; }
        public NodaTime.LocalDate? DelayOn { get; set; }
        public string DelayBy { get; set; }
        
        public DateTime? TurnToDoOn { get; set; }
        public string TurnToDoPersonLiableId { get; set; }
        public string Deliverable { get; set; }
        public bool IsSync { get; set; }
        public bool IsUpload { get; set; }

        /// <summary>
        /// When delayed, this is the later of DelayOn and EndOn, so a DelayOn earlier than EndOn
        /// still yields EndOn. IsDelayed with a null DelayOn throws InvalidOperationException from
        /// .Value. Assignments are discarded, so the value is always computed.
        /// </summary>
        public NodaTime.LocalDate FinalEndOn {
            get => IsDelayed ? NodaTime.LocalDate.Max(DelayOn.Value, EndOn) : EndOn;
            set {
            }
        }
        public string FromSourceCode { get; set; }
        public string CreatedByOrg { get; set; }
        public string UniquenessHash { get; set; }
        public bool IsSecret { get; set; }
        public string FormUrl { get; set; }
         /// <summary>
         /// A form is validated only when both the form URL and the source code are non-blank.
         /// </summary>
         public bool ShouldValidateForm => FormUrl.IsNotNullAndWhiteSpace() && FromSourceCode.IsNotNullAndWhiteSpace();

        /// <summary>
        /// Json.NET reads and writes this property under the name "_sn".
        /// </summary>
        [JsonProperty("_sn")]
        public string Sn { get; set; }
        public AuditType GetReceiptType() {
            return AuditType.ProjectReceipt;
        }

        public AuditType GetReceiptReceiveType() {
            return AuditType.ProjectReceiptReceive;
        }

        /// <summary>
        /// True when the status is outside the listed in-progress or finished states. It is also
        /// true whenever no receipt is needed, whatever the status. For example, Completed with
        /// IsNeedReceipt false gives true, and Completed with IsNeedReceipt true gives false.
        /// </summary>
        public bool IsCanChange => !(Status is ProjectStatus.DelayExaming or ProjectStatus.Completed or ProjectStatus.Changing or ProjectStatus.Submitted or ProjectStatus.ReceiptExamining or ProjectStatus.CancelExaming) || !IsNeedReceipt;
        public bool HasSchedule { get; set; }
    }
    public class WorkflowReceiptData {
        [Description("完成情况")]
        public ReceiptCompleteType ?CompleteType { get; set; }
        [Description("延期完成时间")]
        public LocalDate ?DelayEndTime { get; set; }
        [Description("已审回执")]
        public string ApprovedReceipt { get; set; }
        [Description("回执说明")]
        public string ReceiptExplain { get; set; }
        [Description("提交意见")]
        public string SubmitSuggestion { get; set; }
        [Description("创建时间")]
        public DateTime CreatedOn { get; set; } = DateTime.Now;
    }
    public class WorkflowReceiptAuditData {
        /// <summary>
        /// 完成情况
        /// </summary>
        public ReceiptCompleteType ReceiptType { get; set; } = ReceiptCompleteType.Completed;

        /// <summary>
        /// 延期完成时间
        /// </summary>
        public LocalDate ?DelayEndTime { get; set; }

        /// <summary>
        /// 评分
        /// </summary>
        public int ?Score { get; set; }

        public string AuditUserId { get; set; }
        public string AuditUserName { get; set; }
        
        public bool HasChanged { get; set; }
    }
    public class WorkflowStep {
        /// <summary>
        /// 节点ID
        /// </summary>
        [Description("节点ID")]
        public string Id { get; set; } = ObjectId.NewId();
        /// <summary>
        /// 节点类型
        /// </summary>
        [Description("节点类型")]
        public WorkflowStepType Type { get; set; }
        
        public string TypeName =>Type.GetDescription();
        
        [Description("节点名称")]
        public string Name { get; set; }
        
        [Description("节点是否可删除")]
        public bool EnableDeleteStep { get; set; }
        [Description("审批人是否可删除")]
        public bool EnableDeletePerson { get; set; }
        [Description("节点是否可打分")]
        public bool EnableStepScore { get; set; }
        [Description("节点是否可修改完成情况")]
        public bool EnableChangeReceiptType { get; set; }
        [Description("节点是否可提前结束流程")]
        public bool EnableDirectEndFlow { get; set; }
        [Description("是否可添加审批人")]
        public bool DisableAddPerson { get; set; }
        /// <summary>
        /// 审批人类型
        /// </summary>
        [Description("审批人类型")]
        public WorkflowUserType DefaultHandlerRoleId { get; set; } = WorkflowUserType.CustomUser;
        [Description("默认审批角色")]
        public string DefaultHandlerRoleName { get; set; }
        [Description("节点备注")]
        public string Remark { get; set; }
        /// <summary>
        /// 人数限制(最少)
        /// </summary>
        [Description("人数限制(最少)")]
        public int ?PersonLimit { get; set; }
        /// <summary>
        /// 人数限制(最多)
        /// </summary>
        [Description("人数限制(最多)")]
        public int ?PersonLimitMax { get; set; }
        /// <summary>
        /// 最少审批通过人数
        /// </summary>
        [Description("最少审批通过人数")]
        public int ?StepPassPersonLimit { get; set; }
        [Description("顺序")]
        public int Rank { get; set; }
        [Description("节点开始时间")]
        public DateTime ?StartOn { get; set; }
        [Description("节点结束时间")]
        public DateTime ?EndedOn { get; set; }

        /// <summary>
        /// 获取单个节点的当前状态
        /// </summary>
        public  WorkflowStepStatus GetWorkflowStatus() {
            // A single rejection outranks everything else. For example, [Approval, Reject] gives
            // Reject, while [Approval, Pending] gives Pending.
            if (Persons.Any(p => p.Status == WorkflowStepStatus.Reject))
                return WorkflowStepStatus.Reject;
            // The Count check stops an empty Persons list from counting as approved, because All
            // is true on an empty list. An empty list gives Pending.
            if (Persons.All(p => p.Status is WorkflowStepStatus.Approval) && Persons.Count>0)
                return WorkflowStepStatus.Approval;
            return WorkflowStepStatus.Pending;
        }

        /// <summary>
        /// A person only counts when the step is also a normal step, so start and other step types
        /// never match.
        /// </summary>
        public bool IsNodeUser(string node, string userId) => Name == node && Persons.Any(p => p.UserId == userId)&&IsNormalStep();
        public bool IsNormalStep() => Type == WorkflowStepType.Normal;
        [Description("当前节点是否已审批通过")]
        public bool IsApproved() => GetWorkflowStatus()==WorkflowStepStatus.Approval;
        /// <summary>
        /// 审批人及意见
        /// </summary>
        public List<HandlerPerson> Persons { get; set; } = new();

        public WorkflowStep Reset() {
            // Only normal steps that have persons are reset, and other steps are returned
            // untouched. Reset returns this so Merge can use it inside Select.
            if (Type == WorkflowStepType.Normal && Persons?.Any() == true) {
                EndedOn = null;
                StartOn = null;
                // Clears each handler's decision, time, remark and chat state, while keeping who
                // the handlers are.
                Persons = Persons.ConvertAll(p => {
                    p.Status = WorkflowStepStatus.Pending;
                    p.ProcessedOn = null;
                    p.Remark = string.Empty;
                    p.ChattingRoomId = string.Empty;
                    p.IsChatting = false;
                    return p;
                });
            }
            return this;
        }
    }
    
    public class WorkflowSteps {
      
        /// <summary>
        /// With four steps, this is true only when Current is 3. Count walks the whole sequence
        /// because Steps is an IEnumerable.
        /// </summary>
        public bool IsCurrentLastStep() => Current == Steps.Count() - 1;
        public bool IsCurrentFirstStep() => Current == 0;
        /// <summary>
        /// Non-normal steps are skipped, so a flow with no normal steps counts as fully approved.
        /// </summary>
        public bool IsAllStepsApproved() => Steps.Where(s => s.IsNormalStep())
            .All(s => s.IsApproved());

        /// <summary>
        /// 流程说明
        /// </summary>
        [Description("流程说明")]
        public string Tips { get; set; }
        /// <summary>
        /// 当前节点
        /// </summary>
        [Description("当前节点")]
        public int Current { get; set; } = 0;
        /// <summary>
        /// 所有节点
        /// </summary>
        [Description("所有节点")]
        public IEnumerable<WorkflowStep> Steps { get; set; } = new List<WorkflowStep>();

        public string Code { get; set; }
        /// <summary>
        /// 分值选项
        /// </summary>
        [Description("分值选项")]
        public int[] ScoreOptions { get; set; } = new[] {2, 4, 6, 8, 10};
        /// <summary>
        /// 默认分值
        /// </summary>
        [Description("默认分值")]
        public int?DefaultScore { get; set; } = 6;

        /// <summary>
        /// Returns one entry per occurrence, not per distinct name. Names A, B, A give [A, A]. A
        /// null or empty Steps gives an empty array.
        /// </summary>
        public string[] GetDuplicatedSteps() {
            if (Steps?.Any() == true) {
                return Steps.Where(step => Steps.Count(s => s.Name == step.Name) > 1)
                    .Select(s => s.Name).ToArray();
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// Joins the names of steps 0 through stepIndex inclusive. For steps A, B, C and stepIndex
        /// 1, the result is "A,B".
        /// </summary>
        public string GetPrevSteps(int stepIndex) {
            return string.Join(",", Steps
                ?.Take(stepIndex+1).Select(s=>s.Name));
        }

        /// <summary>
        /// True when the current step may end the flow early or change the completion type.
        /// </summary>
        public bool IsCurrentSpecialStep() {
            var step = Steps.ElementAt(Current);
            return step.EnableDirectEndFlow || step.EnableChangeReceiptType;
        }

        /// <summary>
        /// Closes the current step at now and opens the next one at the same instant. ElementAt
        /// throws past the end, so callers must not call this when IsCurrentLastStep is true.
        /// </summary>
        public WorkflowStep StepNext(DateTime now) {
            if (Steps.ElementAt(Current) != null) {
                Steps.ElementAt(Current).EndedOn = now;
            }
            Current += 1;
            if (Steps.ElementAt(Current) != null) {
                Steps.ElementAt(Current).StartOn = now;
            }
            return Steps.ElementAt(Current);
        }
        /// <summary>
        /// Defaults to the current step when no index is given.
        /// </summary>
        public WorkflowStep GetStep(int? ind = null) => Steps?.ElementAt(ind ?? Current);
        
        /// <summary>
        /// Restarts the flow from step 0 whatever Current was, records the submitter as the sole
        /// approved handler of the start step, and moves to step 1. Fewer than two steps makes the
        /// ElementAt on step 1 throw.
        /// </summary>
        public WorkflowSteps Submit(string userId, string userName,string remark, DateTime now) {
            if (!IsCurrentFirstStep()) {
                Current = 0;
            }
            var steps = Steps.ToArray();
            var startStep = steps[0];
            // The message reads that the first node must be a start node. The exception is thrown
            // before anything is changed.
            if (startStep.Type != WorkflowStepType.Start)
                throw new PreconditionException("第一个节点必须为开始节点");
            
            startStep.Persons=new List<HandlerPerson>{new HandlerPerson{Status = WorkflowStepStatus.Approval, ProcessedOn = now, UserId = userId, Name = userName,Remark = remark}};
            startStep.EndedOn = now;
            startStep.StartOn = now;
            steps[0] = startStep;
            // Assigning the array back makes the later ElementAt call and the Id loop work on the
            // same materialized elements that were just set.
            Steps = steps;
            Current += 1;
            Steps.ElementAt(Current).StartOn = now;
            // Every step gets a new Id, so ids from earlier submissions no longer match.
            foreach (var step in Steps) {
                step.Id = ObjectId.NewId();
            }
            return this;
        }

        public WorkflowSteps Merge(WorkflowSteps target) {
            // When this flow has no steps, the target object itself is returned instead of this
            // one.
            if (Steps == null || !Steps.Any())
                return target;
            // A null target, or one without steps, leaves this flow unchanged. A target shorter
            // than Current+1 steps leaves only the kept head.
            if (target is {Steps: { }} && target.Steps.Any()) {
                var merges = Steps.Take(Current+1).ToList();
                var next = target.Steps.Skip(Current+1).Select(step => step.Reset());
                // Keeps steps up to and including the current one as they are, then takes the rest
                // from the target, reset to pending. With Current = 1, steps 0 and 1 come from
                // this list and step 2 onward from the target. The sequence is materialized here,
                // so the target steps are reset once.
                Steps = merges.Concat(next).ToList();
                return this;
            }
            return this;
        }
    }
}
