/*
 * Sets score options and a default score on the templates listed by code; no response value.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class UpdateWorkflowTemplateScoreOptionsCommand : IRequest, ICurrentUserId
{
    /// <summary>
    /// null! only silences nullable warnings; the value stays null until assigned.
    /// </summary>
    public string CurrentUserId { get; set; } = null!;

    /// <summary>
    /// 分值选项
    /// </summary>
    public int[] ScoreOptions { get; set; }

    /// <summary>
    /// 默认分值
    /// </summary>
    public int DefaultScore { get; set; }

    /// <summary>
    /// 应用模板
    /// </summary>
    public string[] Codes { get; set; }
}
