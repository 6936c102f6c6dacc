/*
 * Carries a set of user ids, an organization id, a project puid and the acting user's id as a
 * MediatR request with no response value.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class SendProjectViewerEmailCommand : IRequest, ICurrentUserId
{
    /// <summary>
    /// 被添加为观察者的用户的ID集合
    /// </summary>
    public IEnumerable<string> UserIds { get; set; } = default!;

    /// <summary>
    /// 观察者添加到的项目所属的组织
    /// </summary>
    public string OrganizationId { get; set; } = default!;

    /// <summary>
    /// 要添加观察者的项目
    /// </summary>
    public string ProjectPuid { get; set; } = default!;

    public string CurrentUserId { get; set; } = default!;
}
