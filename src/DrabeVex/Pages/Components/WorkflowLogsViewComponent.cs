/*
 * Builds the approval history for an audit. It fetches the workflow's status and its log entries
 * through the mediator. The attached data of delay and reject entries is hidden unless
 * configuration enables their history links. A blank audit id renders an empty list and runs no
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using DrabeVex.Application.Queries;
using DrabeVex.Application.Commands;
using DrabeVex.Domain;
using Microsoft.Extensions.Configuration;

namespace DrabeVex.Pages.Components
{
    public class WorkflowLogsViewComponent : BaseViewComponent
    {
        private readonly bool _showRejectLink;
        private readonly bool _showDelayLink;
        public WorkflowLogsViewComponent(IConfiguration config)
        {
            // Any non-blank setting turns the link on, whatever its text, while a missing or blank
            // key leaves it off.
            _showRejectLink = config.GetValue<string>("ShowRejectHistoryLink").IsNotNullAndWhiteSpace();
            _showDelayLink = config.GetValue<string>("ShowDelayHistoryLink").IsNotNullAndWhiteSpace();
        }

        public async Task<IViewComponentResult> InvokeAsync(string auditId, string userId)
        {
            IEnumerable<WorkflowLog> vm = new List<WorkflowLog>();
            if (auditId.IsNotNullAndWhiteSpace())
            {
                var query = new GetWorkflowInfoQuery()
                {
                    Id = auditId,
                    CurrentUserId = userId,
                };
                var data = await Mediator.Send(query);
                // A null workflow result gives false instead of throwing.
                ViewBag.IsReviewing = data?.Status == AuditStatus.Reviewing;
                ViewBag.CurrentUserId = userId;
                var commamd = new GetWorkflowLogsQuery()
                {
                    Id = auditId,
                    UserId = userId
                };
                // Select is lazy, so Data is cleared when the view enumerates the logs, not at
                // this point.
                vm = (await Mediator.Send(commamd)).Select((log)=>{
                    if ((log.Operation == "延期" && _showDelayLink== false )|| (log.Operation == "驳回" && _showRejectLink == false)){
                        log.Data = null;
                    }
                    return log;
                });
            }
            return View(vm);
        }
    }
}
