/*
 * Shows one user message, picked by the id bound from the route or query string. OnGetAsync loads
 * the message through GetUserMessageDetailQuery. When the loaded status is 0, it then sends
 * ChangeUserMessageStatusCommand for the same id.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace DrabeVex.Pages
{
    public class MessageDetailModel : BasePageModel
    {
        [BindProperty(SupportsGet = true, Name = "id")]
        public string Id { get; set; }

        public UserMessageModel Message { get; set; }

        public async Task OnGetAsync()
        {
            Message = await Mediator.Send(new GetUserMessageDetailQuery { Id = this.Id });

            // The check reads the status fetched before the command runs, so Message still holds
            // the old value of 0 when the page renders.
            if (Message.Status == 0)
            {
                await Mediator.Send(new ChangeUserMessageStatusCommand { Id = this.Id });
            }
        }
    }
}
