/*
 * Hands out new identifiers: single string codes and batches of 1 to 100 codes made in process by
 * ObjectId.NewId, and numeric ids from the database function next_unique_code.
 */
using System.Data;
using Dapper;
using DrabeVex.Application.Exceptions;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetNewCodeQueryHandler:
    IRequestHandler<GetNewCodeQuery, string>,
    IRequestHandler<GetNewIdQuery, long>,
    IRequestHandler<GetNewCodesQuery, string[]>
{
    private readonly IDbContext _db;

    public GetNewCodeQueryHandler(IDbContext db)
    {
        _db = db;
    }
    public  Task<string> Handle(GetNewCodeQuery request, CancellationToken cancellationToken)
    {
        return Task.FromResult(ObjectId.NewId().ToString());
    }

    public async Task<long> Handle(GetNewIdQuery request, CancellationToken cancellationToken)
    {
        // Each numeric id costs a database round trip, unlike the string codes.
        var id = await _db.GetConnection().ExecuteScalarAsync<long>("select next_unique_code()",null);
        return id;
    }

    public Task<string[]> Handle(GetNewCodesQuery request, CancellationToken cancellationToken)
    {
        // A count outside 1 to 100 raises PreconditionException, so a zero or negative count never
        // yields an empty array.
        if(request.Count<=0 || request.Count>100) throw new PreconditionException("数量不正确");
        
        return  Task.FromResult(Enumerable.Range(0, request.Count).Select(_ => ObjectId.NewId().ToString()).ToArray());
    }
}
