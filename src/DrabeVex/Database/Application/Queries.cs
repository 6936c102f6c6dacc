/*
 * Raw SQL request with a validator requiring non-empty text, a user lookup request, and a handler
 * that runs the SQL with Dapper. The handler uses a connection that is disposed when Handle
 * returns.
 */
using Dapper;
using NorvoRix;
using FluentValidation;
using DrabeVex.Domain;

namespace DrabeVex.Database.Application;

public class SqlQuery : IRequest<object>
{
    public SqlQuery(string sql, object param = null, bool first = false)
    {
        CommandText = sql;
        Param = param;
        OutputFirst = first;
    }
    public string CommandText { get; set; }
    public object Param { get; set; }
    /// <summary>
    /// The constructor body runs after this initializer, so OutputFirst always ends up as the
    /// constructor's first argument, false by default.
    /// </summary>
    public bool OutputFirst { get; set; } = false;
}

public class SqlQueryValidator : AbstractValidator<SqlQuery>
{
    public SqlQueryValidator()
    {
        RuleFor(x => x.CommandText).NotEmpty().WithMessage("SQL语句不能为空");
    }
}

public class GetUserQuery : IRequest<UserInfo>
{
    public GetUserQuery(string userId)
    {
        UserId = userId;
    }

    public string UserId { get; set; }
}

public class SqlQueryHandler : IRequestHandler<SqlQuery, object>
{
    private readonly IDbContext _db;

    public SqlQueryHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<object> Handle(
        SqlQuery request,
        CancellationToken cancellationToken
    )
    {
        using var connection = _db.GetConnection();
        // With OutputFirst the result is one dynamic row, or null when none match; otherwise it is
        // the sequence of dynamic rows. Either way it is returned as object.
        if (request.OutputFirst) return await connection.QueryFirstOrDefaultAsync(request.CommandText, request.Param);
        return await connection.QueryAsync(request.CommandText, request.Param);
    }
}
