/*
 * Carries a workflow template's code, name, type and step data; implementing IWorkflowTemplate
 * gives it the shape IWorkflowTemplateCommandValidator checks.
 */
using System.ComponentModel;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands;

public class UpdateWorkflowTemplateCommand : IRequest, IWorkflowTemplate
{
    [Description("编码")]
    public string Code { get; set; }

    [Description("名称")]
    public string Name { get; set; }

    [Description("流程数据")]
    public WorkflowSteps Data { get; set; }

    public WorkflowType Type { get; set; }
}
