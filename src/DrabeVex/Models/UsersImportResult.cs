/*
 * Carries the parsed users and error messages of a user import; Deconstruct lets callers unpack
 * users, the illegal flag and errors in one statement.
 */
using System.ComponentModel.DataAnnotations;

namespace DrabeVex.Models;

/// <summary>
/// 用户批量导入解析结果
/// </summary>
public class UsersImportResult
{
    public List<UserImportModel>? Users { get;  set; }
    /// <summary>
    /// False when Errors is null or empty.
    /// </summary>
    public bool IsIllegal => Errors?.Count > 0;
    public List<string> Errors { get;  set; }

    public UsersImportResult(List<UserImportModel>? users, List<string>? errors)
    {
        Users = users;
        Errors = errors;
    }

    public void Deconstruct(out List<UserImportModel>? users, out bool isIllegal, out List<string> errors)
    {
        users = Users;
        isIllegal = IsIllegal;
        errors = Errors;
    }
}
