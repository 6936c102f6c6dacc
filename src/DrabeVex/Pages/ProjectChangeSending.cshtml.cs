/*
 * Pages through the current user's change tasks that are Processed and whose audit is in Reviewing
 * status, with an optional keyword. OnGet sends the list query with page and size. It then sends a
 * count query with the same user, type, statuses and keyword but no paging, so Total covers every
 * page.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DrabeVex.Pages
{
    public class ProjectChangeSendingModel : BasePageModel
    {
        /// <summary>
        /// Exposes the fixed task status that both queries filter on.
        /// </summary>
        public const TaskInfoStatus Status = TaskInfoStatus.Processed;

        [BindProperty(SupportsGet = true, Name = "p")]
        public int PageNumber { get; set; } = 1;

        [BindProperty(SupportsGet = true, Name = "s")]
        public int PageSize { get; set; } = 15;

        [BindProperty(SupportsGet = true, Name = "q")]
        public string KeyWord { get; set; }

        public IEnumerable<TaskInfoModel> Tasks { get; set; }

        public int Total { get; set; }

        /// <summary>
        /// Only the keyword goes into this base link; the page number and size are not included in
        /// it.
        /// </summary>
        public string PageUrl => ("/works/project-change-sending")
            .SetQueryParams(new
            {
                q = this.KeyWord,
            });

        public async Task OnGet()
        {
            this.Tasks = await Mediator.Send(new GetTasksByTypeQuery
            {
                UserId = CurrentUserId,
                Type = TaskInfoType.Change,
                Status = TaskInfoStatus.Processed,
                AuditStatus = AuditStatus.Reviewing,
                Page = PageNumber,
                Limit = PageSize,
                Q = KeyWord
            });

            // Must use the same filters as the list query, otherwise Total would not match the
            // tasks being paged.
            Total = await Mediator.Send(new GetTasksByTypeCountQuery
            {
                UserId = CurrentUserId,
                Type = TaskInfoType.Change,
                AuditStatus = AuditStatus.Reviewing,
                Status= TaskInfoStatus.Processed,
                Q = KeyWord
            });
        }
    }
}
