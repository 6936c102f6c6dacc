/*
 * Holds one approval form and moves its status through a Stateless state machine whose state lives
 * in the Status property. The constructor builds and configures the machine. The public Submit,
 * Approve, Reject, Reset, Abandon and Receive methods fire parameterized triggers that carry the
 * acting account and a timestamp. Entry actions then stamp ModifiedBy and ModifiedOn, and Submit
 * also sets ResponsiblePerson. A trigger that the current status neither permits nor ignores
 * throws PreconditionException. The other helpers read AuditType, Data and Flow to derive a data
 * key, a title, a target end date, added project puids and chat or cascade-approval flags, without
 * changing state.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Exceptions;
using DrabeVex.Domain;
using Newtonsoft.Json;
using Stateless;
using System;
using System.ComponentModel;
using System.Linq;
using NodaTime;

namespace DrabeVex.Data
{
    public class AuditInfo : EntityBaseWithModified
    {
        /// <summary>
        /// The machine reads and writes Status through the accessor and mutator given in the
        /// constructor and keeps no state of its own. A Status that is loaded or assigned directly
        /// is where the next trigger starts, and assigning it directly runs no entry action.
        /// </summary>
        readonly StateMachine<AuditStatus, AuditTrigger> sm;

        [ExplicitKey]
        public string Id { get; set; }

        [Description("审批单号")]
        public string Code { get; set; }

        [Description("审批主题")]
        public string Title { get; set; }

        [Description("审批意见")]
        public string Remark { get; set; }

        [Description("审批类型")]
        public AuditType AuditType { get; set; }

        [Description("当前责任人")]
        public string ResponsiblePerson { get; set; }

        /// <summary>
        /// Defaults to an empty array, so a new form has no links; IsConnected also treats null as
        /// no links.
        /// </summary>
        [Description("关联回执流程")]
        public string[] ConnectedAuditIds { get; set; } = Array.Empty<string>();

        [Description("工作流数据")]
        public WorkflowSteps Flow { get; set; }

        [Description("附件")]
        public WorkflowAttachmentData Attachments { get; set; } = new WorkflowAttachmentData();

        [Description("审批数据")]
        public WorkflowData Data { get; set; } = new WorkflowData();

        /// <summary>
        /// Recomputed by GetDataKey on every read, so it follows later changes to AuditType and
        /// Data.
        /// </summary>
        [Description("数据主键")]
        public string DataKey => GetDataKey();

        [Description("审批状态")]
        public AuditStatus Status { get; set; }

        [Description("是否已删除")]
        public bool IsDeleted { get; set; }

        [Description("是否处于关联回执状态")]
        [Write(false)]
        public bool IsConnected => ConnectReceiptId.IsNotNullAndWhiteSpace() || (ConnectedAuditIds?.Any() ?? false);

        [Description("关联回执流程")]
        public string ConnectReceiptId { get; set; }

        /// <summary>
        /// Only ProjectReceipt and ProcessSchedule forms yield a date: the first project's
        /// FinalEndOn or the schedule's TargetEndTime. Every other type returns null.
        /// </summary>
        public LocalDate? GetTargetEndTime()
        {
            switch (AuditType)
            {
                case AuditType.ProjectReceipt:
                    return Data.Projects.FirstOrDefault().FinalEndOn;
                case AuditType.ProcessSchedule:
                    return Data.ScheduleInfo.TargetEndTime;
                default:
                    return default;
            }
        }

        public string GetDataTitle()
        {
            switch (AuditType)
            {
                case AuditType.ProjectReceipt:
                case AuditType.ProcessSchedule:
                    // Falls back to the form's own Title when Projects is null or empty, or when
                    // the first project's Title is null.
                    return Data.Projects?.FirstOrDefault()?.Title ?? Title;
                default:
                    return Title;
            }
        }

        /// <summary>
        /// Only a form in Reviewing can be chatting. Flow.Current indexes the current step. With no
        /// userId any person on that step counts; otherwise only that user counts.
        /// </summary>
        public bool IsChatting(string userId = default)
        {
            if (Status == AuditStatus.Reviewing)
            {
                // Flow.Current must be a valid index into Steps, or ElementAt throws.
                var step = Flow.Steps.ElementAt(Flow.Current);

                if (userId.IsNullOrWhiteSpace())
                {
                    var persons = step.Persons
                        .Where(p => p.IsChatting);

                    return persons.Any();
                }
                else
                {
                    var persons = step.Persons
                        .Where(p => p.UserId == userId && p.IsChatting);

                    return persons.Any();
                }
            }

            return false;
        }

        public bool IsCascadeApprovalled(bool careDate = false)
        {
            // True only when all persons on all steps share a single distinct UserId; steps [A]
            // and [A, A] give true, while [A] and [B] give false. A null Flow or Steps makes the
            // count null, which is not equal to 1, and no persons at all gives 0; both cases
            // return false.
            var ret = Flow?.Steps?.SelectMany(s => s.Persons.Select(p => p.UserId))?.Distinct()?.Count() == 1;

            if (!careDate)
                return ret;

            // With careDate, the single-approver case also needs the last modification to come
            // less than 10 seconds after the first step ended. For example, an end at 09:00:00 and
            // a modification at 09:00:04 give true, while 09:00:12 gives false.
            if (ret)
                return (ModifiedOn!.Value - Flow.Steps.First().EndedOn!.Value) < TimeSpan.FromSeconds(10);

            return false;
        }

        public string GetDataKey()
        {
            switch (AuditType)
            {
                // Project-linked types key on their first project puid, or on an empty string when
                // there is none; every other type uses the form Id.
                case AuditType.ProcessSchedule:
                case AuditType.ProjectReceipt:
                case AuditType.ProcessScheduleReceive:
                    return Data?.ProjectPuids?.FirstOrDefault() ?? string.Empty;
                default:
                    return Id;
            }
        }

        /// <summary>
        /// Receipt-type forms start in UnReceived and must be received before submission; other types
        /// start directly in UnSubmitted.
        /// </summary>
        public static AuditInfo Create(string id, string userId, DateTime now, AuditType auditType)
        {
            // Goes through the protected constructor, so the returned form already has its
            // configured state machine.
            return new AuditInfo
            {
                Id = id,
                AuditType = auditType,
                Status = auditType.IsReceiptType() ? AuditStatus.UnReceived : AuditStatus.UnSubmitted,
                CreatedOn = now,
                CreatedBy = userId,
            };
        }

        public string[] GetAddedProjectPuids()
        {
            if (AuditType == AuditType.ProjectIssue)
            {
                // A ProjectIssue reports every project's puid, or an empty array when Data or
                // Projects is null.
                return Data?.Projects?.ConvertAll(p => p.Puid).ToArray() ?? Array.Empty<string>();
            }
            else if (AuditType == AuditType.ProjectChange)
            {
                if (Data?.ModifiedData?.IsChanged ?? false)
                {
                    // A ProjectChange reports only projects with an Id of zero or less, and only
                    // when ModifiedData says something changed; Ids 7, 0 and -2 yield the puids of
                    // the last two.
                    return Data.Projects.Where(p => p.Id <= 0).Select(p => p.Puid).ToArray();
                }
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these triggers already exist when
        /// ConfigureAuditFlow binds them to entry actions.
        /// </summary>
        readonly StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime> _receiveTrigger = new StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime>(AuditTrigger.Receive);
        readonly StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime> _submitTrigger = new StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime>(AuditTrigger.Submit);
        readonly StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime> _approveTrigger = new StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime>(AuditTrigger.Approve);
        readonly StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime> _rejectTrigger = new StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime>(AuditTrigger.Reject);
        readonly StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime> _abandonTrigger = new StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime>(AuditTrigger.Abandon);
        readonly StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime> _resetTrigger = new StateMachine<AuditStatus, AuditTrigger>.TriggerWithParameters<string, DateTime>(AuditTrigger.Reset);

        protected AuditInfo()
        {
            // The machine must be bound to Status before ConfigureAuditFlow configures it.
            sm = new StateMachine<AuditStatus, AuditTrigger>(() => Status, state => Status = state);

            ConfigureAuditFlow();
        }

        /// <summary>
        /// Transitions: UnReceived goes to UnSubmitted or Abandoned; UnSubmitted goes to Reviewing, Abandoned or back to
        /// UnReceived; Reviewing goes to Approved or Rejected; Rejected can be reset to UnReceived. Approved and
        /// Abandoned permit no further trigger.
        /// </summary>
        private void ConfigureAuditFlow()
        {
            sm.Configure(AuditStatus.UnReceived)
                .Permit(AuditTrigger.Receive, AuditStatus.UnSubmitted)
                .Permit(AuditTrigger.Abandon, AuditStatus.Abandoned)
                .Ignore(AuditTrigger.Reset)
                .OnEntryFrom(_resetTrigger, OnReset)
                ;
            sm.Configure(AuditStatus.UnSubmitted)
                .Permit(AuditTrigger.Submit, AuditStatus.Reviewing)
                .Permit(AuditTrigger.Abandon, AuditStatus.Abandoned)
                .Permit(AuditTrigger.Reset, AuditStatus.UnReceived)
                .OnEntryFrom(_receiveTrigger, OnReceive)
                ;
            sm.Configure(AuditStatus.Reviewing)
                .Permit(AuditTrigger.Approve, AuditStatus.Approved)
                .Permit(AuditTrigger.Reject, AuditStatus.Rejected)
                .OnEntryFrom(_submitTrigger, OnSubmit)
                ;
            sm.Configure(AuditStatus.Approved)
                .OnEntryFrom(_approveTrigger, OnApprove)
                ;
            sm.Configure(AuditStatus.Rejected)
                .Permit(AuditTrigger.Reset, AuditStatus.UnReceived)
                .OnEntryFrom(_rejectTrigger, OnReject)
                ;
            sm.Configure(AuditStatus.Abandoned)
                .OnEntryFrom(_abandonTrigger, OnAbandon)
                ;

            // Any trigger that the current state neither permits nor ignores lands here and
            // throws, naming the state and the trigger by their Description text; an example is
            // Approve on a Rejected form.
            sm.OnUnhandledTrigger((state, trigger) =>
            {
                var stateName = state.GetDescription();
                var triggerName = trigger.GetDescription();

                throw new PreconditionException($"当前审批单处于{stateName}状态，不能进行{triggerName}操作");
            });
        }

        /// <summary>
        /// Stamps the creation fields on a first save and the modification fields when isUpdate is
        /// true; it neither touches Status nor fires a trigger.
        /// </summary>
        public void Save(string account, DateTime date, bool isUpdate = false)
        {
            if (isUpdate)
            {
                ModifiedOn = date;
                ModifiedBy = account;
            }
            else
            {
                CreatedOn = date;
                CreatedBy = account;
            }
        }

        /// <summary>
        /// An UnReceived form is first moved to UnSubmitted by Receive and then to Reviewing by Submit, so one
        /// call covers both steps. Any state other than UnReceived or UnSubmitted rejects the Submit trigger
        /// and throws.
        /// </summary>
        public void Submit(string account, DateTime date, bool isUpdate = false)
        {
            if (Status == AuditStatus.UnReceived)
                sm.Fire(_receiveTrigger, account, date);

            sm.Fire(_submitTrigger, account, date, isUpdate);
        }

        public void Approve(string account, DateTime date)
        {
            // Valid only from Reviewing; in any other state the unhandled-trigger handler throws.
            sm.Fire(_approveTrigger, account, date);
        }

        public void Reject(string account, DateTime date)
        {
            // Like Approve, this is valid only from Reviewing.
            sm.Fire(_rejectTrigger, account, date);
        }

        public void Reset(string account, DateTime date)
        {
            // Permitted from UnSubmitted and Rejected and ignored in UnReceived; in Reviewing,
            // Approved and Abandoned it throws.
            sm.Fire(_resetTrigger, account, date);
        }

        public void Abandon(string account, DateTime date)
        {
            // Permitted only from UnReceived and UnSubmitted.
            sm.Fire(_abandonTrigger, account, date);
        }

        /// <summary>
        /// Only an UnReceived form is moved; in any other state this returns without firing or throwing.
        /// </summary>
        public void Receive(string account, DateTime date)
        {
            if (Status == AuditStatus.UnReceived)
                sm.Fire(_receiveTrigger, account, date);
        }

        /// <summary>
        /// Each entry action records who fired the trigger and when, using the two trigger
        /// arguments.
        /// </summary>
        private void OnReceive(string account, DateTime date)
        {
            ModifiedBy = account;
            ModifiedOn = date;
        }
        private void OnSubmit(string account, DateTime date)
        {
            // Entering Reviewing makes the submitting account the responsible person.
            ResponsiblePerson = account;
            ModifiedBy = account;
            ModifiedOn = date;
        }
        private void OnApprove(string account, DateTime date)
        {
            ModifiedBy = account;
            ModifiedOn = date;
        }
        private void OnAbandon(string account, DateTime date)
        {
            ModifiedBy = account;
            ModifiedOn = date;
        }
        private void OnReject(string account, DateTime date)
        {
            ModifiedBy = account;
            ModifiedOn = date;
        }
        private void OnReset(string account, DateTime date)
        {
            ModifiedBy = account;
            ModifiedOn = date;
        }
    }
}
