/*
 * Serves three queries over the current user's messages: a paged list, a count and a single
 * message by id. The list and the count share one filter, so a page matches its total. The filter
 * keeps only messages for CurrentUserId whose Status is not -1. It can also split messages into
 * read (Status other than 0) and unread (Status 0), and match a substring of the title or content.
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
    public class GetUserMessagesHandler : IRequestHandler<GetUserMessagesQuery, IEnumerable<UserMessageModel>>
        ,IRequestHandler<GetUserMessageCountQuery,int>
        ,IRequestHandler<GetUserMessageDetailQuery, UserMessageModel>
    {
        private readonly IDbContext _db;
        public GetUserMessagesHandler(IDbContext db)
        {
            _db = db;
        }
        public async Task<IEnumerable<UserMessageModel>> Handle(GetUserMessagesQuery request, CancellationToken cancellationToken)
        {
            // Newest messages come first, and paging comes from the request.
            var result =await Search(request).OrderByDescing(u => u.CreatedOn).Paged(request).QueryAsync();
            return result;
        }

        public async Task<int> Handle(GetUserMessageCountQuery request, CancellationToken cancellationToken)
        {
            var result = await Search(request).CountAsync();
            return result;
        }

        public async Task<UserMessageModel> Handle(GetUserMessageDetailQuery request, CancellationToken cancellationToken)
        {
            // The detail lookup filters by id only, without the user or Status conditions that
            // Search applies. It returns null when no row matches.
            var um = await _db.GetConnection().Where<UserMessageModel>(um => um.Id == request.Id).FirstOrDefaultAsync();
            return um;
        }


        DbSet<UserMessageModel> Search(IUserMessageSearch request)
        {
            // Every list and count is scoped to the requesting user, and rows with Status -1 never
            // appear.
            var result = _db.GetConnection().DbSet<UserMessageModel>().Where(u => u.UserId == request.CurrentUserId && u.Status != -1);

            if (request.HasRead.HasValue)
            {
                // HasRead true keeps any Status except 0, and HasRead false keeps Status 0 only.
                // Example: with statuses 0, 1 and 2, true returns the 1 and 2 rows.
                result = request.HasRead.Value ? result.And(u => u.Status != 0) : result.And(u => u.Status == 0);
            }
            if (request.Q.IsNotNullAndWhiteSpace())
            {
                var key = "%" + request.Q + "%";

                // For example, Q "report" matches "%report%" in the title or the content.
                result = result.And("title like @Q or content like @Q", new { Q = key });
            }

            return result;
        }
    }
}
