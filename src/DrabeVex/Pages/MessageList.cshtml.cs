/*
 * Page model carrying one page of user messages with their total count, page size and page number,
 * filtered by a numeric status; requests need the UserAccess role.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NodaTime;
namespace DrabeVex.Pages
{
    [Authorize(Roles = "UserAccess" )]
    public class MessageListModel : PageModel
    {
        public int Status { set; get; }

        public List<UserMessageModel> Messages { set; get; }

        public int MessagesCount { set; get; }

        public int Limit { set; get; }

        public int PageNumber { set; get; }

        /// <summary>
        /// For example, Status 2 gives "/messages?st=2".
        /// </summary>
        public string PageUrl => $"/messages?st={Status}";

    }
}
