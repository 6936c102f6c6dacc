/*
 * Exports a project statistics report and notifies the requester. Handle sets the query to a
 * single unbounded page, collapses whitespace in the search text and sends a search for matching
 * project IDs. It throws PreconditionException when that list is empty, then fetches full report
 * rows for the IDs. WriteExcel builds a workbook stream, writes it to a temp file, stores it
 * through SaveFileCommand under "reports" and deletes the temp file. SendEmail then sends an HTML
 * user message carrying the download link to the requesting user.
 */
using Flurl;
using System.Text.RegularExpressions;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class EmailReportHandler : IRequestHandler<EmailReportCommand> {
    private readonly ILogger<EmailReportHandler> _logger;
    private readonly IIdentityService _identityService;
    private readonly ISender _sender;
    private readonly IDateTime _time;

    private readonly string WEB_HOST = LeanApp.WebHost;
    public EmailReportHandler(ILogger<EmailReportHandler> logger, ISender sender, IDateTime time, IIdentityService identityService) {
        _identityService = identityService;
        _logger = logger;
        _time = time;
        _sender = sender;
    }

    public async Task Handle(EmailReportCommand request, CancellationToken cancellationToken) {
        var query = request.Request;
        // Page 1 with a limit of Int32.MaxValue returns every match in one page.
        query.Page = 1;
        query.Limit = Int32.MaxValue;
        if (query.Q != null) {
            // Runs of whitespace become one space and the ends are trimmed, so "  a \t b " becomes
            // "a b".
            query.Q = Regex.Replace(query.Q, @"\s+", " ").Trim();
        }

        var projectIDs = await _sender.Send(query.MapTo<SearchProjectReportsQuery>(), cancellationToken);

        // Only an empty, non-null result raises the precondition error.
        if (projectIDs != null && !projectIDs.Any()) {
            throw new PreconditionException("没有找到匹配的项目");
        }

        var projects = await _sender.Send(new GetProjectReportQuery {
            Ids = projectIDs.ToArray(), Order =query.Order, IsDefaultQuery = query.IsDefault()
        }, cancellationToken);
        await WriteExcel(projects, request.CurrentUserId, request.FileName);
    }

    private async Task WriteExcel(IEnumerable<ProjectReport> projects, string currentUserId, string fileName = "项目统计报表") {
        NPOIMemoryStream ms = ReportHelper.GetReportExcelStream(projects, currentUserId);

        var fullFileName = GenerateTemporaryFile(ms);
        string url;
        url = await _sender.Send(new SaveFileCommand(fullFileName, "reports"));
        // The local copy is removed once the stored file's URL has come back.
        File.Delete(fullFileName);
        _logger.LogInformation("文件上传完毕，开始发送邮件 ...");
        await SendEmail(url, currentUserId, fileName);
        _logger.LogInformation("邮件事件发送成功 开始清除缓存 ...");
    }

    private async Task SendEmail(string url, string userId, string fileName) {
        // An empty URL ends the export with a logged error and no message to the user.
        if (url.IsNullOrWhiteSpace()) {
            _logger.LogError("报表URL为空");
            return;
        }
        // The query parameters are added to the stored relative URL before it is joined to the web
        // host. For example, fileName "报表" gives downloadName "报表.xlsx".
        var emailUrl = Url.Combine(WEB_HOST, url
            .SetQueryParam("from", "email")
            .SetQueryParam("downloadName", fileName + ".xlsx"));
        var body =
            $"『{fileName}』导出成功, <a href=\"{emailUrl}\">点击下载</a>，或者复制下方链接地址到浏览器地址栏访问下载";
        body += "<br/>" + emailUrl;
        var subject = "『" + fileName + "』报表导出成功";

        // The recipient is looked up by the requesting user's id, and its UserId is used as the
        // only target.
        var receiver = await _identityService.GetUserAsync(userId);

        await _sender.Send(new CreateUserMessageCommand
        {
            CurrentUserId = "drabevex",
            ContentType = MessageContentType.HTML,
            Title = subject,
            Content = body,
            Url = emailUrl,
            UserIds = new[] { receiver.UserId },
            Type = MessageType.Report,
            Remark = "项目统计报表",
            Data = body
        });
    }

    private string GenerateTemporaryFile(NPOIMemoryStream ms) {
        // The clock's tick count makes each temp name distinct. If a file with that name already
        // exists, its path is returned without writing, and the stream is left undisposed.
        var fileName = Path.GetFileName($"项目统计报表_{_time.Now.Ticks}.xlsx");
        var tempFilePath = System.IO.Path.GetTempPath();
        fileName = tempFilePath + System.IO.Path.GetFileName(fileName);
        if (!File.Exists(fileName)) {
            using FileStream fileStream = File.Create(fileName);
            ms.CopyTo(fileStream);
            fileStream.Flush();
            ms.Dispose();
            ms.Close();
        }

        return fileName;
    }
}
