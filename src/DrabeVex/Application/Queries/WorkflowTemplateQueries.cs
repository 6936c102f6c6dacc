/*
 * Two request types share the IWorkflowTemplatesQuery filter: one returns a page of workflow
 * templates, the other a count.
 */
using DrabeVex.Domain;
using MediatR;
using System.Collections.Generic;

namespace DrabeVex.Application.Queries
{
    public class WorkflowTemplatesQuery : IRequest<IEnumerable<WorkflowTemplate>>, IPageFilter, IWorkflowTemplatesQuery
    {
        public string Q { get; set; }
        public WorkflowType? Type { get; set; }
        /// <summary>
        /// Page and Limit have no initializer here, so they start at 0 unless the caller sets them.
        /// </summary>
        public int Page { get; set; }
        public int Limit { get; set; }
    }

    /// <summary>
    /// The count query carries Q, Type, Page and Limit through the shared interface, but does not
    /// implement IPageFilter.
    /// </summary>
    public class WorkflowTemplatesCountQuery : IRequest<int>, IWorkflowTemplatesQuery
    {
        public string Q { get; set; }
        public int Page { get; set; }
        public int Limit { get; set; }
        public WorkflowType? Type { get; set; }
    }
}
