/*
 * Declares the audit message shapes. IAuditInfo holds id, user, data and flow. The submit variant
 * adds attachments, an AuditType, a data key and connected audit ids, while the approval variant
 * adds attachments and a direct-end flag.
 */
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands;

public interface ISubmitAuditInfo : IAuditInfo
{
    WorkflowAttachmentData? Attachments { get; set; }
    AuditType AuditType { get; set; }
    string? DataKey { get; set; }
    /// <summary>
    /// Nullable array, so implementers may receive null as well as an empty array.
    /// </summary>
    string[]? ConnectedAuditIds { get; set; }
}

public interface IAuditInfo
{
    string? Id { get; set; }

    string? UserId { get; set; }

    WorkflowData? Data { get; set; }

    WorkflowSteps? Flow { get; set; }
}

public interface IApprovalAuditInfo : IAuditInfo
{
    WorkflowAttachmentData? Attachments { get; set; }
    bool DirectEndFlow { get; set; }
}
