using DrabeVex.Events;
using MediatR;
using System;

namespace DrabeVex.Events
{
    /// <summary>
    /// 基础事件
    /// </summary>
    public class IntegrationEvent : IIntegrationEvent
    {
        /// <summary>
        /// Each instance gets a fresh id and a local-time creation stamp when it is constructed; an
        /// event read back from the broker takes the id and date it was sent with.
        /// </summary>
        public IntegrationEvent()
        {
            EventId = Guid.NewGuid();
            EventCreationDate = DateTime.Now;
        }

        public Guid EventId { get; init; }

        public DateTime EventCreationDate { get; init; }
    }
}
