/*
 * Declares a paged workflow-template query: text Q, page, limit and an optional WorkflowType.
 */
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries;

public interface IWorkflowTemplatesQuery
{
    string Q { get; set; }
    int Page { get; set; }
    int Limit { get; set; }
    WorkflowType? Type { get; set; }
}
