/*
 * Tests user messages in two ways. `MessageTests` uses the mediator: it checks validation,
 * per-recipient copies, read marking and search. `MessagePushTests` goes through the running
 * program over HTTP with an SSE stream open, and checks that creating and reading messages pushes
 * the reader's unread count.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;

namespace DrabeVex.Tests.Application;

public class MessageTests(AppFixture<MessageTests> app) : IClassFixture<AppFixture<MessageTests>>
{
    [Fact]
    public async Task A_message_without_recipients_or_of_the_system_notice_type_is_refused()
    {
        // An empty recipient list and the system-notice type each fail. `Order` sorts the keys so
        // the comparison does not depend on the order failures were added.
        var failures = await app.Refused(new CreateUserMessageCommand { Title = "t", Content = "c", Type = MessageType.SystemMessage, UserIds = [] });

        Assert.Equal(new[] { "type", "user_ids" }, failures.Keys.Order());
    }

    [Fact]
    public async Task Each_recipient_reads_the_message_and_only_their_own_copy_is_marked_read()
    {
        await app.Users("mia", "noah");
        // One message to two recipients gives each their own copy, so mia's unread query finds
        // exactly one.
        await app.Sender.Send(new CreateUserMessageCommand { CurrentUserId = "mia", Title = "Budget", Content = "Please look", UserIds = ["mia", "noah"], Type = MessageType.Workflow });
        var mias = Assert.Single(await app.Sender.Send(new GetUserMessagesQuery { CurrentUserId = "mia", HasRead = false }));

        // noah marks the id of mia's copy; her count stays at 1, so the command only changes
        // copies owned by the current user.
        await app.Sender.Send(new ChangeUserMessageStatusCommand { CurrentUserId = "noah", Id = mias.Id });
        Assert.Equal(1, await app.Sender.Send(new GetUserMessageCountQuery { CurrentUserId = "mia", HasRead = false }));
        await app.Sender.Send(new ChangeUserMessageStatusCommand { CurrentUserId = "mia", Id = mias.Id });

        Assert.Equal(0, await app.Sender.Send(new GetUserMessageCountQuery { CurrentUserId = "mia", HasRead = false }));
        Assert.Equal(1, await app.Sender.Send(new GetUserMessageCountQuery { CurrentUserId = "noah", HasRead = false }));
        // "Budg" is a partial title, so `Q` matches by substring rather than by the whole title.
        Assert.Equal("Budget", Assert.Single(await app.Sender.Send(new GetUserMessagesQuery { CurrentUserId = "noah", Q = "Budg" })).Title);
    }
}

/// <summary>A user's messages through the program, with its SSE endpoint open.</summary>
[Collection("program")]
public class MessagePushTests(ProgramFixture program)
{
    [Fact]
    public async Task Reading_one_a_batch_or_all_of_ones_messages_pushes_the_new_unread_count()
    {
        // Marking setup complete opens the SSE page path only for this request. The flag is a
        // static shared by the whole program collection.
        var reader = program.TrustedClient("reader");
        // The endpoint is a page path, open once setup is done; the writes below pass before it.
        SystemSetup.IsSytemSetupCompleted = true;
        // Declared outside the `try` so the response survives the `finally` that closes setup
        // again.
        HttpResponseMessage sse;
        try
        {
            // `ResponseHeadersRead` returns as soon as headers arrive, leaving the body stream
            // open to read pushed events.
            sse = await reader.GetAsync("/sse", HttpCompletionOption.ResponseHeadersRead);
        }
        finally
        {
            // Reset in `finally` so the flag goes back even if the request throws, and the
            // setup-only writes below still pass.
            SystemSetup.IsSytemSetupCompleted = false;
        }
        using var stream = new StreamReader(await sse.Content.ReadAsStreamAsync());
        // Each of the three posts adds an unread message for the reader, pushing counts of 1, 2
        // and 3.
        foreach (var title in new[] { "a", "b", "c" })
        {
            (await program.SetupClient().PostAsJsonAsync("/api/messages", new { title, content = "read me", type = MessageType.Workflow, user_ids = new[] { "reader" } })).EnsureSuccessStatusCode();
        }
        var ids = (await reader.GetFromJsonAsync<JsonElement[]>("/api/messages")).Select(m => m.GetProperty("id").GetString()).ToArray();

        (await reader.PutAsJsonAsync("/api/messages/read", new { id = ids[0] })).EnsureSuccessStatusCode();
        (await reader.PutAsJsonAsync("/api/messages/read-batch", new { ids = new[] { ids[1] } })).EnsureSuccessStatusCode();
        (await reader.PutAsync("/api/messages/read-all", null)).EnsureSuccessStatusCode();

        // After the retry line, each message is pushed with the count, then each read pushes the count.
        var counts = (await Library.WebTests.Events(stream, 10)).Where(e => e.StartsWith("event: unread-count")).Select(e => e.Split("data: ")[1]);
        // After 3 unread, reading one gives 2, a batch of one gives 1, and read-all gives 0.
        Assert.Equal(new[] { "1", "2", "3", "2", "1", "0" }, counts);
    }
}
