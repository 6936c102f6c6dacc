/*
 * Request types for creating a project, validating a form URL by Puid, and checking that a batch
 * of projects is unique for the current user. ProjectsCheckResult carries that check's outcome and
 * is marked invalid in one of two ways: InitDuplicatedError for duplicate projects, or NewError
 * for any other message.
 */
using Dapper;
using FluentValidation;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands;

public class CheckProjectUniquenessCommand : IRequest<ProjectsCheckResult>, ICurrentUserId
{
    public IEnumerable<IProjectUniquenessHash> Projects { get; set; }
    public string CurrentUserId { get; set; }
}

public class ProjectsCheckResult
{
    public bool IsInvalid { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// Marks the result invalid only when duplicates are given. For null or empty input, IsInvalid,
    /// Message and DuplicatedPuids keep their earlier values. The message joins every duplicate
    /// Title with commas, and their Puids are copied into DuplicatedPuids.
    /// </summary>
    public void InitDuplicatedError(IEnumerable<IProjectUniquenessHash> duplicatedProjects)
    {
        if (duplicatedProjects?.Any() == true)
        {
            IsInvalid = true;
            Message =
                $"项目 「{string.Join(",", duplicatedProjects.Select(p => p.Title))}」已存在，项目名称、项目目标、责任人、完成时间相同的项目不能重复";
            DuplicatedPuids = duplicatedProjects.Select(p => p.Puid).ToArray();
        }
    }

    public string[] Invalid5LevelPuids { get; set; } = [];

    public string[] DuplicatedPuids { get; private set; } = [];

    /// <summary>
    /// Builds an invalid result that carries only the message, leaving both Puid arrays empty.
    /// </summary>
    public static ProjectsCheckResult NewError(string error)
    {
        return new ProjectsCheckResult() { Message = error, IsInvalid = true };
    }
}

public class CreateNewProjectCommand : IRequest<(long? Id, string Error)>
{
    public IProject Project { get; set; }
    public string UserId { get; set; }
}

public class ValidateFormUrlQuery : IRequest<(bool, string)>
{
    public string Puid { get; set; }
    public string UserId { get; set; }
}
