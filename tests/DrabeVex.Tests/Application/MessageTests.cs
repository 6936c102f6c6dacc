using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;

namespace DrabeVex.Tests.Application;

public class MessageTests(AppFixture<MessageTests> app) : IClassFixture<AppFixture<MessageTests>>
{
    [Fact]
    public async Task A_message_without_recipients_or_of_the_system_notice_type_is_refused()
    {
        var failures = await app.Refused(new CreateUserMessageCommand { Title = "t", Content = "c", Type = MessageType.SystemMessage, UserIds = [] });

        Assert.Equal(new[] { "type", "user_ids" }, failures.Keys.Order());
    }

    [Fact]
    public async Task Each_recipient_reads_the_message_and_only_their_own_copy_is_marked_read()
    {
        await app.Users("mia", "noah");
        await app.Sender.Send(new CreateUserMessageCommand { CurrentUserId = "mia", Title = "Budget", Content = "Please look", UserIds = ["mia", "noah"], Type = MessageType.Workflow });
        var mias = Assert.Single(await app.Sender.Send(new GetUserMessagesQuery { CurrentUserId = "mia", HasRead = false }));

        await app.Sender.Send(new ChangeUserMessageStatusCommand { CurrentUserId = "noah", Id = mias.Id });
        Assert.Equal(1, await app.Sender.Send(new GetUserMessageCountQuery { CurrentUserId = "mia", HasRead = false }));
        await app.Sender.Send(new ChangeUserMessageStatusCommand { CurrentUserId = "mia", Id = mias.Id });

        Assert.Equal(0, await app.Sender.Send(new GetUserMessageCountQuery { CurrentUserId = "mia", HasRead = false }));
        Assert.Equal(1, await app.Sender.Send(new GetUserMessageCountQuery { CurrentUserId = "noah", HasRead = false }));
        Assert.Equal("Budget", Assert.Single(await app.Sender.Send(new GetUserMessagesQuery { CurrentUserId = "noah", Q = "Budg" })).Title);
    }
}
