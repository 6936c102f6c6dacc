/*
 * A request and handler that fetch a workflow template either by workflow type or by code. Each
 * constructor sets only one of the two. The handler checks Type first, so a request that has a
 * type never uses Code.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Exceptions;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries
{
    public class WorkflowTemplateDetailQuery : IRequest<WorkflowTemplate>
    {
        public WorkflowTemplateDetailQuery(WorkflowType type)
        {
            Type = type;
        }

        public WorkflowTemplateDetailQuery(string code)
        {
            Code = code;
        }

        public string Code { get; set; }
        public WorkflowType? Type { get; set; }
    }

    public class ProjectWorkflowDetailQueryHandler : IRequestHandler<WorkflowTemplateDetailQuery, WorkflowTemplate>
    {
        private readonly IDbContext _db;

        public ProjectWorkflowDetailQueryHandler(IDbContext db)
        {
            _db = db;
        }

        public async Task<WorkflowTemplate> Handle(WorkflowTemplateDetailQuery request, CancellationToken cancellationToken)
        {
            // The connection is disposed when the method returns, on either branch.
            using var conn = _db.GetConnection("Default");
            if (request.Type.HasValue)
            {
                // The by-type branch returns the newest non-deleted template of that type by
                // CreatedOn, or null when there is none. This branch throws no exception.
                return await conn.Where<WorkflowTemplate>(x => x.IsDeleted == false)
                    .And(x => x.Type == request.Type.Value)
                    .OrderByDescing(x => x.CreatedOn)
                    .FirstOrDefaultAsync();
            }

            // The by-code branch is a key lookup that throws NotFoundException when no template
            // has that code.
            var result = await conn.GetAsync<WorkflowTemplate>(request.Code);
            if (result is null)
            {
                throw new NotFoundException("编码为 " + request.Code + " 的模板不存在");
            }

            return result;
        }
    }
}
