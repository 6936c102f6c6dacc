/*
 * Declares task query filters. Type, Status and IsLatest are non-nullable and always carry a
 * value, while AuditStatus, Q and UserId may be null.
 */
using DrabeVex.Data;
using MediatR;

namespace DrabeVex.Application.Queries;

public interface IGetTaskByType
{
    TaskInfoType Type { get; set; }
    TaskInfoStatus Status { get; set; }
    AuditStatus? AuditStatus { get; set; }
    /// <summary>
    /// 是否为流程最新的任务
    /// </summary>
    bool IsLatest { get; set; }
    string? Q { get; set; }
    string? UserId { get; set; }
}
