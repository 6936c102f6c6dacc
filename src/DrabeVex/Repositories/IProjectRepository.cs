/*
 * Declares project write operations on top of IRepository and IProjectReadOnlyRepository. These
 * cover inserting attribute managers and user links, deletes that report a bool result, and checks
 * for sub-projects, schedules and descendants.
 */
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Models;

namespace DrabeVex.Repositories;

public interface IProjectRepository : IRepository, IProjectReadOnlyRepository
{
    Task InsertProjectAttributeManagersAsync(IEnumerable<string> userIds, string attributeCode,
        ProjectAttributeType attributeType, string createdBy);

    Task InsertUsersProjectsAsync(IEnumerable<string> userIds, string projectPuid, string createdBy);

    /// <summary>
    /// isPhysicalDelete defaults to false, so a physical delete has to be requested explicitly.
    /// </summary>
    Task<bool> DeleteProjectAsync(long id, string deletedBy, bool isPhysicalDelete = false);

    Task<bool> DeleteProjectFollowAsync(long id, string userId);

    Task<bool> DeleteUsersProjectsAsync(string userId, string projectPuid);
    Task<bool> DeleteOrganizationsProjectsAsync(string organizationId, string projectPuid);

    Task<bool> DeleteProjectAttributeManagerAsync(string userId, string attributeCode,
        ProjectAttributeType attributeType);

    /// <summary>
    /// params ProjectShowStatus[] accepts any number of statuses, including none.
    /// </summary>
    Task<bool> HasAnySubProjects(long id, params ProjectShowStatus[] showStatuses);
    /// <summary>
    /// Returns a nullable Project, so callers must handle null.
    /// </summary>
    Task<Project?> GetLatestCompletedDescendantProject(long id);
    Task UpdateProjectStakeHoldersAsync(long id);
    Task<bool> HasAnyScheduleOf(string projectPuid, params ProjectShowStatus[] showStatuses);
}
