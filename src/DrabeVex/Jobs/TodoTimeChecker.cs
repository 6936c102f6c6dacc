using DrabeVex.Application.Queries;
using NodaTime;

namespace DrabeVex;

/// <summary>
/// The configured todo reminders (TodoTimeOptions), read again on Refresh: todos due within Days
/// are sent to the OA system again, every day at Hours:Minutes.
/// </summary>
public static class TodoTimeChecker
{
    public static TodoTimeOptions Options { get; private set; } = new();

    public static int Days => Options.Days;

    public static void Refresh(ISender sender)
    {
        Options = sender.Send(new GetTodoTimeOptionsConfigQuery()).GetAwaiter().GetResult();
    }

    /// <summary>
    /// A todo is sent when it has no due date, is due or overdue, or falls due within the window.
    /// </summary>
    public static bool ShouldSendTodo(this LocalDate? targetEndTime, DateTime now) => targetEndTime.ShouldSend(now, Days);
}
