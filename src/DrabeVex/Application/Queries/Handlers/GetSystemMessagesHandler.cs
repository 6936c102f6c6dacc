/*
 * Serves three queries over system messages: a paged list, a count and a single message by id. The
 * list and the count share one filter builder, so a page and its total always apply the same
 * conditions. The filter always restricts messages to the system message type. It shows only
 * undeleted messages unless deletion state is requested explicitly, and it can also filter by
 * publish state and by a substring of the title or content.
 */
using NorvoRix.Cache;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using Dapper.Smoothie;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetSystemMessagesHandler : IRequestHandler<GetSystemMessagesQuery, IEnumerable<MessageInfo>>,IRequestHandler<GetSystemMessageCountQuery,int>, IRequestHandler<GetSystemMessageDetailQuery, MessageInfo>
    {
        private readonly IDbContext _db;
        public GetSystemMessagesHandler(IDbContext db)
        {
            _db = db;
        }
        public async Task<IEnumerable<MessageInfo>> Handle(GetSystemMessagesQuery request, CancellationToken cancellationToken)
        {
            // Newest messages come first. Paged applies the paging values carried by the request.
            var result =await Search(request).OrderByDescing(u => u.CreatedOn).Paged(request).QueryAsync();
            return result;
        }

        public async Task<int> Handle(GetSystemMessageCountQuery request, CancellationToken cancellationToken)
        {
            var result = await Search(request).CountAsync();
            return result;
        }

        public Task<MessageInfo> Handle(GetSystemMessageDetailQuery request, CancellationToken cancellationToken)
        {
            // The lookup by primary key skips the Search filters, so it returns a message whatever
            // its type or deleted state.
            return _db.GetConnection().GetAsync<MessageInfo>(request.Id);
        }

        /// <summary>
        /// Builds the shared query over MessageInfo. The list and count handlers each call it, and
        /// each call opens its own connection.
        /// </summary>
        DbSet<MessageInfo> Search(ISystemMessageSearch request)
        {
            var result = _db.GetConnection().DbSet<MessageInfo>().Where(u => u.Type == MessageType.SystemMessage);

            if (request.IsDeleted.HasValue)
            {
                result = result.And(u => u.IsDeleted == request.IsDeleted.Value);
            }
            else
            {
                // With no IsDeleted value, deleted messages are hidden by default rather than
                // included.
                result = result.And(u => u.IsDeleted == false);
            }

            if (request.IsPublished.HasValue)
            {
                result = result.And(u => u.IsPublished == request.IsPublished.Value);
            }

            if (request.Q.IsNotNullAndWhiteSpace())
            {
                var key = "%" + request.Q + "%";

                // The raw SQL condition matches Q anywhere in the title or the content. For
                // example, Q "notice" becomes "%notice%".
                result = result.And("title like @Q or content like @Q", new { Q = key });
            }

            return result;
        }
    }
}
