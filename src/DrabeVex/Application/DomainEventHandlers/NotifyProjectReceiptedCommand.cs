/*
 * MediatR request naming an audit workflow by id, with the acting user, so its receipt processing
 * can be run on demand.
 */
using MediatR;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.DomainEventHandlers
{
    public class NotifyProjectReceiptedCommand : IRequest, ICurrentUserId
    {
        public string CurrentUserId { get; set; }

        public string AuditId { get; set; }
    }
}
