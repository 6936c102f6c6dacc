/*
 * Declares user import from Excel: read rows, convert them into a UsersImportResult, then Save
 * that result with the current user id.
 */
using DrabeVex.Models;

namespace DrabeVex.Services;

public interface IUserImportService
{
    IEnumerable<UserImportModel> ReadUsersFromExcel(Stream stream);
    /// <summary>
    /// shouldOverwrite defaults to false when omitted.
    /// </summary>
    Task<UsersImportResult> ConvertToUserModel(IEnumerable<UserImportModel> excelModels, bool shouldOverwrite = false);
    Task Save(UsersImportResult usersImportResult, string currentUserId);
}
