/*
 * Creates and updates workflow templates through Dapper. Creation maps the command onto a new
 * template with a freshly generated ObjectId code and creation stamps. The plain update loads a
 * template by code inside a transaction, copies the command onto it and stamps the modifier. The
 * score-options update leaves existing rows as they are: it reads templates, keeps the receipt
 * types, and inserts each one again as a new non-default copy carrying the new score settings.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using DrabeVex.Database;
using MediatR;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Exceptions;
using NorvoRix.Cache;
using DrabeVex.Application.Mappings;

namespace DrabeVex.Application.Commands.Handlers;

public class CreateWorkflowTemplateCommandHandler : IRequestHandler<CreateWorkflowTemplateCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly ICurrentUserService _currentUserService;

    public CreateWorkflowTemplateCommandHandler(IDbContext db, IDateTime time, ICurrentUserService currentUserService)
    {
        _db = db;
        _time = time;
        _currentUserService = currentUserService;
    }

    public async Task Handle(CreateWorkflowTemplateCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();

        var template = request.FastMapTo<CreateWorkflowTemplateCommand, WorkflowTemplate>();
        // The code is assigned after mapping, so any code carried by the command is replaced.
        template.Code = ObjectId.NewId();
        template.CreatedOn = _time.Now;
        template.CreatedBy = _currentUserService.UserId;

        await conn.InsertAsync(template);
    }
}

public class UpdateWorkflowTemplateCommandHandler : IRequestHandler<UpdateWorkflowTemplateCommand>, IRequestHandler<UpdateWorkflowTemplateScoreOptionsCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly ICurrentUserService _currentUserService;

    public UpdateWorkflowTemplateCommandHandler(IDbContext db, IDateTime time, ICurrentUserService currentUserService)
    {
        _db = db;
        _time = time;
        _currentUserService = currentUserService;
    }

    public async Task Handle(UpdateWorkflowTemplateCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // A transaction can only begin on an open connection, so the connection is opened
        // explicitly first.
        conn.Open();
        using var tran = conn.BeginTransaction();

        try
        {
            // The read and the write share the transaction, so a missing template or a failed
            // update leaves the row unchanged; the catch rolls back and rethrows the original
            // exception.
            var template = await conn.GetAsync<WorkflowTemplate>(request.Code, tran);
            if (template == null)
            {
                throw new NotFoundException($"ID 为 {request.Code} 的工作流模板不存在");
            }

            request.MapTo(template);

            template.ModifiedBy = _currentUserService.UserId;
            template.ModifiedOn = _time.Now;

            await conn.UpdateAsync(template, tran);

            tran.Commit();
        }
        catch (Exception)
        {
            tran.Rollback();
            throw;
        }

    }

    public async Task Handle(UpdateWorkflowTemplateScoreOptionsCommand request, CancellationToken cancellationToken)
    {
        // Options are sorted ascending; for example, 5, 1, 3 becomes 1, 3, 5.
        var scoreOptions = request.ScoreOptions.OrderBy(s => s).ToArray();

        using var conn = _db.GetConnection();

        // 批量更新
        const string sql = """
        select * from vw_workflow_template where 1 = 1 
        """;

        var filters = sql;
        // With null or empty Codes the filter is skipped, and every template in the view is read.
        if (request.Codes?.Any() ?? false)
        {
            filters += " and code=ANY(@Codes) ";
        }

        var templates = await conn.QueryAsync<WorkflowTemplate>(filters, new { request.Codes });

        var receiptTemplates = templates.Where(t => t.Type.IsReceiptType());
        foreach (var template in receiptTemplates)
        {
            template.Data.DefaultScore = request.DefaultScore;
            // ToArray gives each copy its own array instead of a shared one.
            template.Data.ScoreOptions = scoreOptions.ToArray();
            template.CreatedBy = request.CurrentUserId;
            template.CreatedOn = _time.Now;
            // The new code makes each save an insert of a copy, while the source row stays as it
            // was.
            template.Code = ObjectId.NewId().ToString();
            template.IsDefault = false;

            await conn.InsertAsync(template);
        }


    }
}
