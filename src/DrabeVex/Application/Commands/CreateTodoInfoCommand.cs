/*
 * Request that creates a to-do record and returns it or null. It carries the assignee, source
 * type, status, audit type and audit status, a link, the titles and the linked workflow id. It
 * also holds an optional NodaTime target end date and an optional responsible person.
 */
using DrabeVex.Domain;
using MediatR;
using NodaTime;
using System;

namespace DrabeVex.Application.Commands
{
    public class CreateTodoInfoCommand : IRequest<TodoInfo?>
    {
        public string Id { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public TodoFromType FromType { get; set; }

        public TodoStatus Status { get; set; }

        public AuditType Type { get; set; }

        public string DataKey { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }

        public AuditStatus AuditStatus { get; set; }

        public string Url { get; set; }

        public string Title { get; set; }

        public string WorkflowTitle { get; set; }

        public string AuditId { get; set; }

        public LocalDate? TargetEndTime { get; set; }

        public string? ResponsiblePersonId { get; set; }

        public string? ResponsiblePersonName { get; set; }
    }
}
