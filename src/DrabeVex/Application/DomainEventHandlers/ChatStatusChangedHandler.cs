using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using DrabeVex.Application.Commands;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

public class ChatStatusChangedHandler(
    IDbContext db,
    IMediator mediator,
    ILogger<ChatStatusChangedHandler> logger)
    : INotificationHandler<ChatStatusChangedEvent>
{
    public async Task Handle(ChatStatusChangedEvent notification, CancellationToken cancellationToken)
    {
        var chat = notification.ChatInfo;
        logger.LogInformation("沟通状态改变通知：{@event}", notification);
        // Any status other than Started, Cancelled and Done falls through and does nothing.
        switch (chat.Status)
        {
            case ChatStatus.Started:
                await UpdateWorkflowStatus(chat, true);
                await SendMessage(chat, chat.NewAtPersons);
                break;
            case ChatStatus.Cancelled:
                // AtPersons is read only after InitAtPersons has run.
                chat.InitAtPersons();
                //除了发起人之外的，其它已回复过的消息的用户，不取消OA待办
                var repliedPersonIds = chat.Data.Messages.Where(m => m.SenderId != chat.CreatedBy)
                    .Select(m => m.SenderId);

                // Example: if AtPersons holds A, B and C, and only B has sent a message (the
                // creator's own messages don't count), then only A and C have their to-dos
                // cancelled.
                var persons = chat.AtPersons.Where(m => !repliedPersonIds.Contains(m.UserId)).ToList();
                await CancelMessage(chat, persons);

                await UpdateWorkflowStatus(chat, false);
                break;
            case ChatStatus.Done:
                await UpdateWorkflowStatus(chat, false);
                break;
        }
    }

    /// <summary>
    /// Sets the chatting state for the chat creator's entry at the step index chat.Step, inside a
    /// transaction.
    /// </summary>
    private async Task UpdateWorkflowStatus(ChatInfo chat, bool chatting)
    {
        using var conn = db.GetConnection();
        conn.Open();
        // The audit read and the audit update share one transaction, so the workflow change is
        // committed as a single unit.
        using var tran = conn.BeginTransaction();
        var audit = await conn.GetAsync<AuditInfo>(chat.AuditId, tran);
        var flow = audit.Flow;
        // ElementAt throws if chat.Step is outside the flow's steps.
        var step = flow.Steps.ElementAt(chat.Step);
        // If the creator has no entry in this step, person is null, and the assignment inside the
        // try throws, rolls back and rethrows.
        var person = step.Persons.Find(p => p.UserId == chat.CreatedBy);

        try
        {
            person.IsChatting = chatting;
            person.ChattingRoomId = chat.Id;
            logger.LogInformation("工作流数据 {@flow}", flow);
            audit.Flow = flow;

            await conn.UpdateAsync(audit, tran);
            tran.Commit();
        }
        catch (Exception e)
        {
            logger.LogError(e, "更新审批流状态异常");
            tran.Rollback();
            // A bare throw keeps the original stack trace and passes the failure to Handle after
            // the rollback.
            throw;
        }
    }

    private async Task CancelMessage(ChatInfo chat, System.Collections.Generic.IEnumerable<PersonItem> persons)
    {
        // Selects this chat's FlowChat to-dos whose user_id appears in the persons' ids, using ANY
        // over an array parameter; an empty persons list gives an empty array, so no rows match.
        var todos = await db.GetConnection().Where<TodoInfo>(todo => todo.Type == AuditType.FlowChat
                    && todo.DataKey == chat.Id)
                .And("user_id = ANY(@UserIds)", new { UserIds = persons.Select(p => p.UserId).ToArray() })
                .QueryAsync();

        foreach (var todo in todos)
        {
            await mediator.Send(new UpdateTaskInfoCommand
            {
                AuditId = chat.AuditId,
                ShouldEliminateTodo = true,
                Status = TaskInfoStatus.Abandoned,
                UserId = todo.UserId,
                TodoId = todo.Id
            });
        }
    }

    private async Task SendMessage(ChatInfo chat, System.Collections.Generic.IEnumerable<PersonItem> persons)
    {
        // Looks up the audit type once, because the task approval URL depends on it.
        var title = $"请处理 '{chat.CreatedByName}' 与您的 '{chat.Title}' 的沟通";

        var auditType = await db.GetConnection().ExecuteScalarAsync<AuditType>(
            @"select audit_type from audit_info where id=@Id", new { Id = chat.AuditId });

        foreach (var person in persons)
        {
            var todo = await mediator.Send(new CreateTodoInfoCommand
            {
                Title = title,
                DataKey = chat.Id,
                Name = chat.Title,
                ResponsiblePersonId = chat.CreatedBy,
                ResponsiblePersonName = chat.CreatedByName,
                Type = AuditType.FlowChat,
                FromType = TodoFromType.FlowChat,
                AuditId = chat.AuditId,
                UserId = person.UserId,
                UserName = person.Name,
                Url = PageUrl.GetTaskApprovalUrl(auditType, chat.AuditId),
                Status = TodoStatus.ToDo
            });

            await mediator.Send(new CreateTaskInfoCommand
            {
                Type = TaskInfoType.Flow,
                AuditId = todo.AuditId,
                UserId = person.UserId,
                TodoId = todo.Id,
            });

            await mediator.Send(new CreateOATaskCommand(person.UserId, todo.Id, chat.AuditId));
        }
    }
}
