/*
 * Common contract for every event, also usable as a MediatR notification.
 */
using MediatR;
using System;

namespace DrabeVex.Events
{
    /// <summary>
    /// 基础事件定义
    /// </summary>
    public interface IIntegrationEvent : INotification
    {
        Guid EventId { get; }
    }
}
