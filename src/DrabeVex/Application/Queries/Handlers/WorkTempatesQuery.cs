/*
 * Lists and counts workflow templates read from the vw_workflow_template view. Both handlers build
 * their query with the same Search extension, so the count covers exactly the rows the list
 * handler would return without paging.
 */
using Dapper;
using Dapper.Smoothie;
using AspNetCore.AuthLess;
using NorvoRix.Cache;
using NorvoRix.Diffs;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using MediatR.Pipeline;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using System.Data;

namespace DrabeVex.Application.Queries.Handlers;

public class WorkflowTemplatesQueryHandler(IDbContext db) : IRequestHandler<WorkflowTemplatesQuery, IEnumerable<WorkflowTemplate>>
{
    private readonly IDbContext _db = db;

    public async Task<IEnumerable<WorkflowTemplate>> Handle(WorkflowTemplatesQuery request, CancellationToken cancellationToken)
    {
        var templates = _db.GetConnection("Default").DbSet<WorkflowTemplate>().Search(request);
        // Without a Limit the request asks for no page, and every template found is listed.
        var audits = await (request.Limit > 0 ? templates.Paged(request) : templates).QueryAsync();

        return audits;
    }
}

/// <summary>
/// Search is applied with no paging, so the count is the total across all pages of the list query.
/// </summary>
public class ProjectWorkflowsCountQueryHandler(IDbContext db) : IRequestHandler<WorkflowTemplatesCountQuery, int>
{
    private readonly IDbContext _db = db;

    public async Task<int> Handle(WorkflowTemplatesCountQuery request, CancellationToken cancellationToken)
    {
        var count = await _db.GetConnection("Default").DbSet<WorkflowTemplate>().Search(request).CountAsync();

        return count;
    }
}

public static class ProjectWorkflowsExtensions
{
    public static DbSet<WorkflowTemplate> Search(this DbSet<WorkflowTemplate> dbSet, IWorkflowTemplatesQuery request)
    {
        // Starting from "1 = 1" gives a base condition, so each optional filter can be joined with
        // And whether or not the others are present.
        dbSet = dbSet.TableName("vw_workflow_template").Where("1 = 1");

        if (request.Type.HasValue)
        {
            // Filters on the template type only when the request sets one.
            dbSet = dbSet.And(item => item.Type == request.Type.Value);
        }

        // A null, empty or whitespace-only Q adds no name filter, so every template of the chosen
        // type matches.
        if (request.Q.IsNotNullAndWhiteSpace())
        {
            dbSet = dbSet.And(item => item.Name.Contains(request.Q));
        }

        return dbSet;
    }
}
