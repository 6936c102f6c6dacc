/*
 * Runs the program as the remote file server of a file service built in the test. Flurl calls to a
 * made-up host are routed into the program's in-process test server, so uploads and reads use the
 * program's /api/files routes without a network. The test saves two files, stores a workflow whose
 * attachments list one of them twice, asks the program for the workflow's files and zips them
 * through the file service.
 */
using System.IO.Compression;
using Dapper.Smoothie;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Files;
using Flurl.Http;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Tests.Web;

/// <summary>
/// The program as another one's remote file server (FileServerUrl, and its fingerprint as
/// FileServerToken): the file service that setting joins uploads to the program's file routes and
/// reads the files back from them.
/// </summary>
[Collection("program")]
public sealed class RemoteFileServerTests(ProgramFixture program)
{
    /// <summary>
    /// No server listens on this host; ToProgram carries every call for it.
    /// </summary>
    private const string FileServer = "http://files.localhost";

    /// <summary>Hands the file service's calls to the file server on to the program in this process.</summary>
    private sealed class ToProgram(HttpMessageHandler program) : DelegatingHandler
    {
        private readonly HttpMessageInvoker _program = new(program);

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            _program.SendAsync(request, cancellationToken);
    }

    [Fact]
    public async Task A_workflow_s_files_are_archived_from_the_remote_file_server()
    {
        _ = program.Services;
        // Touching Services first makes sure the host is started before its handler is taken.
        FlurlHttp.ConfigureClientForUrl(FileServer).AddMiddleware(() => new ToProgram(program.Server.CreateHandler()));
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["FileServerUrl"] = FileServer, ["FileServerToken"] = LeanApp.FingerPrint,
        }).Build();
        // A provider of its own, holding only the file service set up for the remote server.
        var files = new ServiceCollection().AddLogging().AddSingleton<IConfiguration>(config).AddFileServer(config).BuildServiceProvider().GetRequiredService<IFileService>();
        var budget = "/api/files" + await files.SaveAsync(new MemoryStream("预算 2026"u8.ToArray()), "预算.txt", "docs");
        var minutes = "/api/files" + await files.SaveAsync(new MemoryStream("minutes"u8.ToArray()), "minutes.txt", "docs");

        var form = AuditInfo.Create("remote-archive", "drabevex", DateTime.Now, AuditType.ProjectIssue);
        form.Title = "采购审批";
        form.Attachments = new WorkflowAttachmentData
        {
            Items = [new() { Name = "预算.txt", UrlPath = budget }, new() { Name = "minutes.txt", UrlPath = minutes }, new() { Name = "预算.txt", UrlPath = budget }]
        };
        await using (var db = program.Db()) await db.InsertAsync(form);
        var attached = await program.Services.GetRequiredService<ISender>().Send(new GetWorkflowFilesListQuery { AuditId = form.Id });

        await using var zip = await files.GetZipFilesAsync(attached);
        Assert.NotNull(zip);
        using var archive = new ZipArchive(zip);
        // The repeated name is told apart by the attachment's 1-based position: the first and
        // third entries become 预算(1).txt and 预算(3).txt, while minutes.txt, used once, keeps its
        // name.
        Assert.Equal([("预算(1).txt", "预算 2026"), ("minutes.txt", "minutes"), ("预算(3).txt", "预算 2026")],
            archive.Entries.Select(e => (e.FullName, new StreamReader(e.Open()).ReadToEnd())));
    }
}
