/*
 * Declares the actor service on top of INorvoRixActorService. It covers audit submit and save,
 * project scheduling and receipts, audit codes, task updates and project saves, issues and light
 * refreshes. The Task-returning members can be awaited, but the void ones give callers no
 * completion signal.
 */
using NorvoRix.Actors;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Repositories;
using DrabeVex.Security;
using NodaTime;

namespace DrabeVex.Actors;

public interface IActorService : INorvoRixActorService
{
    Task SubmitAsync(ISubmitAuditInfo message);
    Task SaveAsync(IAuditInfo message);
    Task ScheduleAsync(ScheduleProjectCommand message);
    Task CreateReceiptAsync(CreateProjectReceiptCommand message);
    /// <summary>
    /// Produces a string code asynchronously for the given AuditType.
    /// </summary>
    Task<string> NewAuditCode(AuditType type);
    void Update(UpdateTaskInfoCommand message);
    void SaveProjects(SaveProjectsRequest msg);
    void IssueProjects(IssueProjectsRequest msg);
    /// <summary>
    /// isIncludeAncestors defaults to false, so a call with only projectId passes false.
    /// </summary>
    void RefreshProjectLight(long projectId, bool isIncludeAncestors = false);
    void RefreshAllProjectLight();
}
