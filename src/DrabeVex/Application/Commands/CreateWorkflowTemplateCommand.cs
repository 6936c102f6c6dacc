/*
 * Request holding a workflow template's name, its step data and its workflow type, with no result.
 */
using System.ComponentModel;

namespace DrabeVex.Application.Commands;

public class CreateWorkflowTemplateCommand : IRequest,IWorkflowTemplate
{
    [Description("名称")]
    public string Name { get; set; }
    
    [Description("流程数据")]
    public WorkflowSteps Data { get; set; }

    public WorkflowType Type { get; set; }

}
