/*
 * Declares a named workflow template holding optional WorkflowSteps and a WorkflowType.
 */
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands;

public interface IWorkflowTemplate
{
    string Name { get; set; }
    WorkflowSteps? Data { get; set; }
    WorkflowType Type { get; set; }
}
