/*
 * Declares async permission checks and lookups around projects, users and organizations. These
 * cover role and org-manager tests, stakeholder lists and checks, and per-project powers for
 * receipt turn, add, change and schedule. It also declares batch power lookups by puid and
 * schedule and child-project existence tests.
 */
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Models;

namespace DrabeVex.Repositories;

public interface IHelperRepository
{
    Task<bool> IsOrgManagerOfProjectCreatedBy(string puid, string currentUserId);
    /// <summary>
    /// role defaults to the string admin, so a call with only userId checks that role.
    /// </summary>
    Task<bool> IsInRole(string userId, string role = "admin");
    Task<bool> IsOrgManagerOfProjectAccountabilityUnit(string puid, string currentUserId);
    Task<bool> IsOrgManagerOfUser(string userid, string currentUserId);

    /// <summary>
    /// 获取当前接收单据的人
    /// </summary>
    /// <param name="puid"></param>
    /// <returns></returns>
    Task<string?> GetCurrentReceiptHandler(string puid);
    /// <summary>
    /// Overloaded by key: a long id or a string puid. IsProjectStakeholder below follows the same
    /// pattern.
    /// </summary>
    Task<IEnumerable<string>> GetProjectStakeholders(long id);
    Task<IEnumerable<string>> GetProjectStakeholders(string puid);
    /// <summary>
    /// params long[] accepts any number of ids, including none, and returns a long array.
    /// </summary>
    Task<long[]> GetSecretProjectStakeholderIds(string userId, params long[] ids);
    /// <summary>
    /// forSearch defaults to false when omitted.
    /// </summary>
    Task<bool> IsProjectStakeholder(string puid, string userId, bool forSearch = false);
    Task<bool> IsProjectStakeholder(long id, string userId, bool forSearch = false);
    Task<bool> HasProjectReceiptTurnPower(string puid, string userId);
    Task<bool> HasProjectAddPower(string puid, string userId);
    Task<bool> HasProjectChangePower(string puid, string userId);
    Task<bool> HasProjectSchedulePower(string puid, string userId);
    /// <summary>
    /// Takes only a userId, unlike the other power checks, which also take a puid.
    /// </summary>
    Task<bool> HasFiveLevelProjectCreatePower(string userId);
    /// <summary>
    /// Each batch lookup takes params puids and returns its own model type for that power kind.
    /// </summary>
    Task<IEnumerable<ProjectPuidWithAddPowersModel>> GetProjectPuidWithAddPowersAsync(params string[] puids);
    Task<IEnumerable<ProjectPuidWithChangePowersModel>> GetProjectPuidWithChangePowersAsync(params string[] puids);
    Task<IEnumerable<ProjectPuidWithSchedulePowersModel>> GetProjectPuidWithSchedulePowersAsync(params string[] puids);
    Task<IEnumerable<ProjectPuidWithReceiptTurnPowersModel>> GetProjectPuidWithReceiptTurnPowersAsync(params string[] puids);
    Task<bool> HasScheduleAsync(string projectPuid);
    Task<bool> HasChildrenProjectsAsync(string projectPuid);
    /// <summary>
    /// Returns a HashSet, so the result holds no duplicate puids.
    /// </summary>
    Task<HashSet<string>> CheckProjectPuidsOfUserStakeholderAsync(string userId, string[] projectPuids);
}
