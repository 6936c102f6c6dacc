/*
 * Lists the current user's messages with paging, a read-state filter and a search text, all bound
 * from the query string. OnGetAsync sends one query for the current page of messages, then a
 * second for the matching count with the same user, filter and text. PageUrl rebuilds the
 * /messages link from the current values.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DrabeVex.Pages
{
    public class MessageListModel : BasePageModel
    {

        [BindProperty(SupportsGet = true, Name = "q")]
        public string Q { get; set; }

        [BindProperty(SupportsGet = true, Name = "st")]
        public int Status { get; set; }

        /// <summary>
        /// Falls back to page 1 and 15 items per page when p or s is absent from the query string.
        /// </summary>
        [BindProperty(SupportsGet = true, Name = "p")]
        public int PageNumber { get; set; } = 1;

        [BindProperty(SupportsGet = true, Name = "s")]
        public int Limit { get; set; } = 15;

        /// <summary>
        /// Maps st to a read filter: 0 gives false, 1 gives true, and any other value, for example
        /// 2, gives null. The same HasRead goes to both queries.
        /// </summary>
        public bool? HasRead => Status switch
        {
            0 => false,
            1 => true,
            _ => null
        };

        public int MessagesCount { get; set; }

        public IEnumerable<UserMessageModel> Messages { get; set; }

        public string PageUrl
        {
            get
            {
                // All four bound values go into the link, so following it keeps the current page,
                // size, filter and search text.
                return ("/messages")
                    .SetQueryParams(new { 
                        p = this.PageNumber,
                        s = this.Limit,
                        st = this.Status,
                        q = this.Q,
                    });
            }
        }

        public async Task OnGetAsync()
        {
            Messages = await Mediator.Send(new GetUserMessagesQuery {
                 CurrentUserId = this.CurrentUserId,
                 Page = this.PageNumber,
                 Limit = this.Limit,
                 HasRead = this.HasRead,
                 Q = this.Q
             });

            // The count query is given no page or limit, so MessagesCount covers matches across
            // every page rather than just the current one.
            MessagesCount = await Mediator.Send(new GetUserMessageCountQuery
            {
                Q = this.Q,
                HasRead = this.HasRead,
                CurrentUserId = this.CurrentUserId,
            });
        }
    }
}
