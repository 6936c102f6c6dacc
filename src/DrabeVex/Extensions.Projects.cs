/*
 * Project helpers that number rows in an outline, turn a project status into a display label, and
 * decide whether a project may be changed, scheduled or turned to receipt. The permission checks
 * combine the project's deletion and changing flags with the status sets held in static fields.
 * GetSnAt builds numbers through a dictionary the caller passes to every call. A parent must
 * therefore be numbered before its children, or the children are numbered as top-level rows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Repositories;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;



namespace DrabeVex;

public static partial class Extensions
{
    /// <summary>
    /// The number is the item's 1-based position among the items in the list that share its
    /// ParentPuid. It is prefixed with the parent's number when dic already holds one. For example,
    /// the second child of a parent numbered "2" gets "2.2". The result is stored in dic under the
    /// item's Puid so its own children can build on it. Position comes from IndexOf, so an item not
    /// found in list yields "0".
    /// </summary>
    public static string GetSnAt(this IProjectUniquenessHash item, IEnumerable<IProjectUniquenessHash> list,
        Dictionary<string, string> dic)
    {
        if (item == null || list.IsNullOrEmpty())
        {
            return null;
        }
        string s = null;
        // The blank-parent test comes first, so ContainsKey is skipped for a missing ParentPuid. A
        // parent not yet in dic also falls through to top-level numbering.
        if (item.ParentPuid.IsNullOrEmpty() || !dic.ContainsKey(item.ParentPuid))
        {
            s = (list.Where(w => w.ParentPuid == item.ParentPuid).ToList().IndexOf(item) + 1).ToString();
            dic[item.Puid] = s;
        }
        else
        {
            s = dic[item.ParentPuid] + "." +
                (list.Where(w => w.ParentPuid == item.ParentPuid).ToList().IndexOf(item) + 1);
            dic[item.Puid] = s;
        }

        return s;
    }

    public static string GetProjectFlowStatus(this IProject project)
    {
        // Projects needing no receipt show only "not issued" or "receipt exempt"; every other
        // status, including Canceled, maps to exempt.
        if (!project.IsNeedReceipt)
        {
            return project.Status switch
            {
                ProjectStatus.Created or
                    ProjectStatus.Sent or
                    ProjectStatus.ProjectExamining => "未下发",
                _ => "免回执"
            };
        }

        // Receipt projects map to a progress label. Statuses not listed here show "--".
        return project.Status switch
        {
            ProjectStatus.Canceled => "取消",
            ProjectStatus.Created or
                ProjectStatus.Sent or
                ProjectStatus.ProjectExamining => "未下发",
            ProjectStatus.ProjectPassed or
                ProjectStatus.TurnToDo or
                ProjectStatus.Change or
                ProjectStatus.Changed => "未接收",


            ProjectStatus.Received or
                ProjectStatus.TurnToDoReceived or
                ProjectStatus.Changing => "未提交",
            ProjectStatus.DelayExaming
                or ProjectStatus.CancelExaming
                or ProjectStatus.Submitted
                or ProjectStatus.ReceiptExamining => "流程中",
            ProjectStatus.Completed => "已完成",
            _ => "--",
        };
    }


    public static string GetChangeStatus(this IProjectCenterModel m)
    {
        // Changing is tested before changed, so a project flagged as both shows "变更中".
        if (m.IsChangeing)
        {
            return "变更中";
        }

        if (m.IsChanged)
        {
            return "已变更";
        }
        return "未变更";
    }


    /// <summary>
    /// 未下发: created, sent or in examination, the statuses that the search index folds into
    /// 'un-issued' (10, 20, 30).
    /// </summary>
    public static bool IsNotIssued(this ProjectStatus status) =>
        status is ProjectStatus.Created or ProjectStatus.Sent or ProjectStatus.ProjectExamining;

    /// <summary>
    /// IsCanChangeStatus and IsCanAddStatus both read this set, so editing it changes both answers.
    /// </summary>
    private static readonly HashSet<ProjectStatus> _canChangeStatusDict =
    [
        ProjectStatus.Received,
        ProjectStatus.TurnToDoReceived,
        ProjectStatus.ProjectPassed,
        ProjectStatus.Completed
    ];

    public static bool IsCanChangeStatus(this ProjectStatus status) => _canChangeStatusDict.Contains(status);
    public static bool IsCanAddStatus(this ProjectStatus status) => _canChangeStatusDict.Contains(status);

    /// <summary>
    /// Every test must pass. A Completed project is in the set but is still refused when it needs a
    /// receipt, and any project that is already changing is refused.
    /// </summary>
    public static bool IsCanChangeStatus(this IProjectCenterModel project)
    {
        if (project is null || project.IsDeleted)
        {
            return false;
        }
        if (!project.Status.IsCanChangeStatus())
        {
            return false;
        }
        if (project.IsChangeing)
        {
            return false;
        }
        if (project.Status == ProjectStatus.Completed && project.IsNeedReceipt)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// These statuses come before issue, plus Canceled. A project in any of them cannot be
    /// scheduled.
    /// </summary>
    private static readonly HashSet<ProjectStatus> _cannotScheduleStatusDict =
    [
        ProjectStatus.Canceled,
        ProjectStatus.Created,
        ProjectStatus.Sent,
        ProjectStatus.ProjectExamining
    ];

    public static bool IsCannotScheduleStatus(this ProjectStatus status) =>
        _cannotScheduleStatusDict.Contains(status);

    public static bool IsCanScheduleStaus(this IProjectCenterModel project)
    {
        if (project is null || project.IsDeleted)
        {
            return false;
        }
        if (project.Status.IsCannotScheduleStatus())
        {
            return false;
        }
        // The green show statuses (Completed, DelayCompleted) block scheduling even when Status itself allows it.
        if (project.ShowStatus is ProjectShowStatus.Completed or ProjectShowStatus.DelayCompleted)
        {
            return false;
        }
        if (project.IsChangeing)
        {
            return false;
        }
        return true;
    }


    private static readonly HashSet<ProjectStatus> _canTurnReceiptStatusDict =
        [
            ProjectStatus.Received,
            ProjectStatus.TurnToDoReceived,
            ProjectStatus.TurnToDo,
            ProjectStatus.ProjectPassed
        ];

    public static bool IsCanTurnReceiptStatus(this ProjectStatus status) =>
        _canTurnReceiptStatusDict.Contains(status);
    
    /// <summary>
    /// A project qualifies only if it needs a receipt, is not deleted or changing, and its status
    /// is one of the four statuses in the set above.
    /// </summary>
    public static bool IsCanTurnReceiptStatus(this IProjectCenterModel project)
    {
        if (project is null || project.IsDeleted)
        {
            return false;
        }
        if (!project.IsNeedReceipt)
        {
            return false;
        }
        if (project.IsChangeing)
        {
            return false;
        }
        if (!project.Status.IsCanTurnReceiptStatus())
        {
            return false;
        }
        return true;
    }

    public static bool ShouldShowProjectFullTree(this IProject project, bool? shouldHide = default)
    {
        if (shouldHide is true)
        {
            return false;
        }
        // The repository comes from the static service provider, not from the caller. It is
        // resolved even when the level test below returns early.
        var helperRepository = AppServicesHelper.Services.GetRequiredService<IHelperRepository>();
        // Projects below level 1 always show the full tree. A top-level project shows it only if
        // it has child projects or a schedule. Both checks block on .Result, and the schedule
        // check runs only when there are no children.
        if (project.IdLevel > 1)
        {
            return true;
        }
        //检查是否有子节点
        return (helperRepository.HasChildrenProjectsAsync(project.Puid).Result ||
            helperRepository.HasScheduleAsync(project.Puid).Result);
    }
}
