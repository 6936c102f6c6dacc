/*
 * Works out the status shown for a project by checking, in a fixed order, its sub-projects, its
 * own completion and delay fields, and its open schedules against today's date. The overload that
 * takes a puid only looks up the project's id and hands off to the overload that takes an id,
 * which holds all the rules. Earlier checks win: an UnCompleted sub-project overrides everything
 * else, and a Delay sub-project comes next.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Models;
using DrabeVex.Repositories;
using NodaTime;
using NodaTime.Extensions;

namespace DrabeVex.Services.Implementations;

public class ProjectService : IProjectService
{
    private readonly IProjectRepository _repository;
    private readonly IDateTime _time;

    public ProjectService(IProjectRepository repository, IDateTime time)
    {
        _repository = repository;
        _time = time;
    }

    /// <summary>
    /// An unknown puid yields Normal rather than an error.
    /// </summary>
    public async Task<ProjectShowStatus> ComputeProjectShowStausAsync(string puid)
    {
        var project = await _repository.GetProjectByPuidAsync(puid);
        if (project == null) {
            return ProjectShowStatus.Normal;
        }
        var r = await ComputeProjectShowStausAsync(project.Id);

        return r;
    }

    public async Task<ProjectShowStatus> ComputeProjectShowStausAsync(long id)
    {
        // The clock is read once, so every date comparison below uses the same day;
        // LocalDate.FromDateTime drops the time of day.
        var now = _time.Now;
        var project = await _repository.GetProjectAsync(id);

        var hasDelayingSubProject = await _repository.HasAnySubProjects(id, ProjectShowStatus.UnCompleted);
        if (hasDelayingSubProject)
        {
            return ProjectShowStatus.UnCompleted;
        }

        var hasDelayedSubProject = await _repository.HasAnySubProjects(id, ProjectShowStatus.Delay);
        if (hasDelayedSubProject)
        {
            var hasDelayingTask = await _repository.HasAnyScheduleOf(project.Puid, ProjectShowStatus.UnCompleted);
            if (hasDelayingTask)
            {
                return ProjectShowStatus.UnCompleted;
            }
            return ProjectShowStatus.Delay;
        }

        // Projects without IsNeedReceipt take their status from their sub-projects. Any Normal
        // sub-project makes the result Normal. If no sub-project is Normal, the latest completed
        // descendant supplies the completion date and the code falls through to the Completed
        // rules below. With no sub-projects at all, the result depends only on IsNotIssued.
        if (!project.IsNeedReceipt)
        {
            var hasAnySubRealProject = await _repository.HasAnySubProjects(id);
            if (hasAnySubRealProject)
            {
                var hasUnderWayProject = await _repository.HasAnySubProjects(id, ProjectShowStatus.Normal);
                if (!hasUnderWayProject)
                {
                    var latestCompletedProjectInTheTree = await _repository.GetLatestCompletedDescendantProject(id);
                    if (latestCompletedProjectInTheTree is not null)
                    {
                        // These assignments are made on the loaded project object, so the
                        // Completed check below uses the descendant's date. For example, a
                        // descendant completed one day after this project's EndOn gives
                        // DelayCompleted.
                        project.CompletedOn = latestCompletedProjectInTheTree.CompletedOn;
                        project.Status = ProjectStatus.Completed;
                    }
                    else
                    {
                        return ProjectShowStatus.Completed;
                    }
                }
                else
                {
                    return ProjectShowStatus.Normal;
                }
            }
            else
            {
                if (project.Status.IsNotIssued())
                {
                    return ProjectShowStatus.Normal;
                }

                return ProjectShowStatus.Completed;
            }
        }

        // A canceled project is shown as Completed.
        if (project.Status == ProjectStatus.Canceled)
        {
            return ProjectShowStatus.Completed;
        }

        if (project.Status == ProjectStatus.Completed)
        {
            // A completed project with no completion date gets no lateness check.
            if (!project.CompletedOn.HasValue)
            {
                return ProjectShowStatus.Completed;
            }

            if (!project.IsDelayed && LocalDate.FromDateTime(project.CompletedOn.Value) <= project.EndOn)
            {
                // 如果验收完成时间早于等于绝对期限，则绝对正常
                return ProjectShowStatus.Completed;
            }
            return ProjectShowStatus.DelayCompleted;
        }
        // 计算延迟项目的时间
        else if (project.DelayOn.HasValue)
        {
            // This branch only applies while today is on or before DelayOn. Once DelayOn has
            // passed, the code falls through to the EndOn comparison.
            if (LocalDate.FromDateTime(now) <= project.DelayOn.Value)
            {
                var hasDelayingTask = await _repository.HasAnyScheduleOf(project.Puid, ProjectShowStatus.UnCompleted);
                if (hasDelayingTask)
                {
                    return ProjectShowStatus.UnCompleted;
                }
                return ProjectShowStatus.Delay;
            }
        }

        // 计算超出时间
        if (LocalDate.FromDateTime(now) <= project.EndOn)
        {
            // Even within the deadline, one UnCompleted schedule makes the whole project
            // UnCompleted.
            var hasDelayingTask = await _repository.HasAnyScheduleOf(project.Puid, ProjectShowStatus.UnCompleted);
            if (hasDelayingTask)
            {
                return ProjectShowStatus.UnCompleted;
            }
            return ProjectShowStatus.Normal;
        }
        else
        {
            // Past EndOn with no delay window still open, the project is UnCompleted.
            return ProjectShowStatus.UnCompleted;
        }
    }
}
