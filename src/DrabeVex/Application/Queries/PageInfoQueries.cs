/*
 * Reads page content entries through a Dapper.Smoothie query on the "Default" connection. Deleted
 * entries are always excluded. Optional filters on Key and Type are added only when they hold a
 * value.
 */
using Dapper.Smoothie;
using DrabeVex.Domain;
using MediatR;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Queries
{
    public class GetPageInfosHandler : IRequestHandler<GetPageInfosQuery, IEnumerable<PageContentInfo>>
    {
        private readonly Database.IDbContext _db;

        public GetPageInfosHandler(Database.IDbContext db)
        {
            _db = db;
        }

        public async Task<IEnumerable<PageContentInfo>> Handle(GetPageInfosQuery request, CancellationToken cancellationToken)
        {
            // The query is only built up here; it runs when QueryAsync is awaited below.
            var q = _db.GetConnection("Default").Where<PageContentInfo>(p => p.IsDeleted == false);

            // A Key that is null or only whitespace adds no condition, so every non-deleted key
            // matches.
            if (request.Key.IsNotNullAndWhiteSpace())
            {
                q = q.And(p => p.Key == request.Key);
            }

            // Type uses IsNotNullAndEmpty rather than the whitespace check used for Key, and is
            // added with And. Setting both filters narrows the result to entries matching both.
            if (request.Type.IsNotNullAndEmpty())
            {
                q = q.And(p => p.Type == request.Type);
            }

            var result = await q.QueryAsync();

            return result;
        }
    }

    public class GetPageInfosQuery : IRequest<IEnumerable<PageContentInfo>>
    {
        public string Key { get; set; }

        public string Type { get; set; }
    }
}
