/*
 * Declares the integration event messages the program sends, each a data-only class deriving from
 * IntegrationEvent. Projects are identified in three ways: a long ProjectId, a string ProjectId,
 * or a string Puid, so a handler must read the key its event actually carries. Most array and list
 * properties default to empty collections, so a sender may leave them unset without them being
 * null. The Puids arrays on the two by-puid refresh events have no such default.
 */
using DrabeVex.Domain;
using NodaTime;
using System;
using System.Collections.Generic;

namespace DrabeVex.Events;

/// <summary>
/// OrgNumbers starts as an empty array. RemoveProjectOrganizationEvent carries the same four
/// fields.
/// </summary>
public class AddProjectOrganizationEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
    public string[] OrgNumbers { get; set; } = Array.Empty<string>();
    public string CreatedBy { get; set; }
    public string FromSource { get; set; }
}
public class AddProjectUserEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
    public string[] UserIds { get; set; } = Array.Empty<string>();
    public string CreatedBy { get; set; }
    public string FromSource { get; set; }
}
/// <summary>
/// ShouldSendReceiceTodo starts true, so an event built without setting it keeps true; only an
/// explicit false turns it off.
/// </summary>
public class CreateProjectReceiptEvent : IntegrationEvent
{
    public string ProjectPuid { get; set; }
    public string IssuedByUserId { get; set; }
    public string FromSourceCode { get; set; }
    public bool ShouldSendReceiceTodo { get; set; } = true;
}
/// <summary>
/// Names several projects at once by Puid, next to an audit type, an audit id and a user.
/// </summary>
public class DropProjectsEvent : IntegrationEvent
{
    public AuditType AuditType { get; set; }
    public string AuditId { get; set; }
    public string UserId { get; set; }
    public string[] ProjectPuids { get; set; } = Array.Empty<string>();
}
public class IdmRefreshEvent : IntegrationEvent
{
    public IdmRefreshType RefreshType { get; set; }
    public bool ShouldRefreshOrgFullPath { get; set; }
}
/// <summary>
/// Carries full WorkflowProjectModel objects rather than keys. SaveProjectsEvent has the same shape
/// plus IsCascadeApprovalled.
/// </summary>
public class IssueProjectsEvent : IntegrationEvent
{
    public AuditType AuditType { get; set; }
    public string AuditId { get; set; }
    public string UserId { get; set; }
    public List<WorkflowProjectModel> Projects { get; set; } = new List<WorkflowProjectModel>();
}
/// <summary>
/// Data is typed object, so any payload fits and a consumer must inspect or cast it at runtime.
/// Type is a free string here, not an enum.
/// </summary>
public class JintScriptEvent : IntegrationEvent
{
    public string Type { get; set; }
    public object Data { get; set; }
}
public class ProjectFollowedEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
    public string FollowedBy { get; set; }
}
public class ProjectUnfollowEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
    public string UnfollowBy { get; set; }
}
/// <summary>
/// ProjectId is a string here and in ProjectAdminChangedEvent, while the follow, organization, user
/// and index events use long.
/// </summary>
public class ProjectInfoChangedEvent : IntegrationEvent
{
    public string ProjectId { get; set; }
}
public class ProjectAdminChangedEvent : IntegrationEvent
{
    public string ProjectId { get; set; }
    public string UserId { get; set; }
}
public class ProjectReceiptedEvent : IntegrationEvent
{
    /// <summary>
    /// Score and DelayEndTime are nullable and stay null when a receipt carries neither.
    /// DelayEndTime is a NodaTime LocalDate, a calendar date with no time or zone.
    /// </summary>
    public ReceiptCompleteType ReceiptType { get; set; }
    public string ProjectPuid { get; set; }
    public string AuditId { get; set; }
    public string UserId { get; set; }
    public int? Score { get; set; }
    public LocalDate? DelayEndTime { get; set; }
}
public class ProjectCompletedEvent : IntegrationEvent
{
    public string ProjectPuid { get; set; }
    public string FromSourceCode { get; set; }
    public ProjectStatus Status { get; set; }
}
public class ProjectReceiptReceivedEvent : IntegrationEvent
{
    public string ProjectPuid { get; set; }
    public string UserId { get; set; }
}
public class ProjectReceiptCancelledEvent : IntegrationEvent
{
    public string ProjectPuid { get; set; }
    public string UserId { get; set; }
}
public class ProjectReceiptSubmittedEvent : IntegrationEvent
{
    public string ProjectPuid { get; set; }
    public string UserId { get; set; }
}
public class ProjectReceiptRejectedEvent : IntegrationEvent
{
    public string ProjectPuid { get; set; }
    public string UserId { get; set; }
    /// <summary>
    /// Status is nullable here and in ProjectReceiptTransferedEvent, so it may be absent.
    /// ProjectCompletedEvent's non-nullable Status always holds a value, the enum default when
    /// unset.
    /// </summary>
    public ProjectStatus? Status { get; set; }
}
public class ProjectReceiptRecalledEvent : IntegrationEvent
{
    public string ProjectPuid { get; set; }
    public string UserId { get; set; }
}
public class ProjectReceiptTransferedEvent : IntegrationEvent
{
    public string ProjectPuid { get; set; }
    public string TransferToUserId { get; set; }
    public string UserId { get; set; }
    public ProjectStatus? Status { get; set; }
}
public class ProjectRemovedEvent : IntegrationEvent
{
    public string Puid { get; set; }
    public string UserId { get; set; }
}
public class RefreshOrgFullPathEvent : IntegrationEvent
{
    public string OrgNumber { get; set; }
}
public class RefreshProjectIndexEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
}
public class RefreshProjectIndexByPuidEvent : IntegrationEvent
{
    /// <summary>
    /// Has no initializer, so it starts null, unlike the user and organization arrays.
    /// RefreshProjectLightByPuidEvent is the same.
    /// </summary>
    public string[] Puids { get; set; }
}
/// <summary>
/// Has no fields; the event's type alone carries its meaning.
/// </summary>
public class RefreshAllProjectIndexEvent : IntegrationEvent
{
}
public class RefreshProjectLightEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
}
public class RefreshProjectLightByPuidEvent : IntegrationEvent
{
    public string[] Puids { get; set; }
}
public class RefreshProjectStakeHoldersEvent : IntegrationEvent
{
    public string[] ProjectPuids { get; set; }

    /// <summary>
    /// params lets callers list puids inline. ("a", "b") gives a two-element array, no arguments
    /// give an empty array, and an explicit null array stays null.
    /// </summary>
    public RefreshProjectStakeHoldersEvent(params string[] puids)
    {
        ProjectPuids = puids;
    }
}
public class RemoveProjectIndexEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
}
public class RemoveProjectOrganizationEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
    public string[] OrgNumbers { get; set; } = Array.Empty<string>();
    public string CreatedBy { get; set; }
    public string FromSource { get; set; }
}
public class RemoveProjectUserEvent : IntegrationEvent
{
    public long ProjectId { get; set; }
    public string[] UserIds { get; set; } = Array.Empty<string>();
    public string CreatedBy { get; set; }
    public string FromSource { get; set; }
}
public class SaveProjectsEvent : IntegrationEvent
{
    public AuditType AuditType { get; set; }
    public string AuditId { get; set; }
    public string UserId { get; set; }
    public bool IsCascadeApprovalled { get; set; }
    public List<WorkflowProjectModel> Projects { get; set; } = new List<WorkflowProjectModel>();
}
public class SendEmailEvent : IntegrationEvent
{
    public string UserId { get; set; }
    /// <summary>
    /// To and Copy are one string each. LogId is 0 unless the sender sets it.
    /// </summary>
    public string To { get; set; }
    public string Copy { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    public int LogId { get; set; }
}
public class SendUserMessageEvent : IntegrationEvent
{
    public string UserId { get; set; }
    public string MessageId { get; set; }
    public string Title { get; set; }
    public MessageType Type { get; set; }
}
public class ReadUserMessageEvent : IntegrationEvent
{
    public string UserId { get; set; }
    public string MessageId { get; set; }
}
public class UserResignedEvent : IntegrationEvent
{
    public string UserId { get; set; }
}
public class UserDisabledEvent : IntegrationEvent
{
    public string UserId { get; set; }
}

public class UserStatusChangedEvent : IntegrationEvent
{
    public string UserId { get; set; }
    public string UserStatus { get; set; }
}

public class UserInfoSyncedEvent : IntegrationEvent
{
    /// <summary>
    /// Carries the whole user through the IUserInfo interface rather than an id, so the receiver
    /// gets whatever implementation the sender built.
    /// </summary>
    public IUserInfo User { get; set; }
}
public class UpdateUserAvatarEvent : IntegrationEvent
{
    public string UserId { get; set; }
    public string Avatar { get; set; }
}
public class RefreshUserInfoCacheEvent : IntegrationEvent
{
    public string UserId { get; set; }
}
public class WorkflowChangedEvent : IntegrationEvent
{
    public string AuditId { get; set; }
    public AuditStatus Status { get; set; }
    public string Title { get; set; }
    public AuditType Type { get; set; }
    public string Operation { get; set; }
    /// <summary>
    /// Operation is free text, while OperationType is a nullable WorkflowActionType, so the typed
    /// value can be missing even when the text is set.
    /// </summary>
    public WorkflowActionType? OperationType { get; set; }
}
