/*
 * Fulfils the same file contract through HTTP calls to the host in FileServerUrl. Every request
 * sends the fixed X-UserId header and the FileServerToken value as X-Less. Saving posts a
 * multipart form, and reading streams the response body. Zipping downloads each file into memory
 * and packs them with the same naming rules as the local service. Any failure while zipping is
 * logged and yields null.
 */
using System.Net.Http;
using Flurl;
using Flurl.Http;
using DrabeVex.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Writers.Zip;

namespace DrabeVex.Files.Services;

public class RemoteFileService : IFileService
{
    public readonly string _remoteFileHost;
    public readonly string _remoteAuthKey;
    private readonly ILogger<RemoteFileService> _logger;

    public RemoteFileService(IConfiguration config, ILogger<RemoteFileService> logger)
    {
        _remoteFileHost = config.GetValue<string>("FileServerUrl");
        _remoteAuthKey = config.GetValue<string>("FileServerToken");
        _logger = logger;
    }

    /// <summary>
    /// Paths given without "/api/files" get it prefixed. The stream is returned once headers
    /// arrive, and Flurl throws on a non-success status.
    /// </summary>
    public async Task<Stream> GetFileAsync(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return null;
        }
        if (!filePath.Contains("/api/files"))
        {
            filePath = "/api/files".AppendPathSegment(filePath);
        }
        return await _remoteFileHost.AppendPathSegment(filePath)
            .WithHeader("X-UserId", "drabevex")
            .WithHeader("X-Less", _remoteAuthKey)
            .GetStreamAsync(HttpCompletionOption.ResponseHeadersRead);
    }

    /// <summary>
    /// Posts the fields "file" and "category" and reads the JSON reply as a FileModel. It returns
    /// that UrlPath with "/api/files" removed, or null when the body is null.
    /// </summary>
    public async Task<string> SaveAsync(Stream fileStream, string fileName, string category = "")
    {
        if (fileStream == null)
        {
            return string.Empty;
        }
        var fileModel = await _remoteFileHost.AppendPathSegment("/api/files/upload")
            .WithHeader("X-UserId", "drabevex")
            .WithHeader("X-Less", _remoteAuthKey)
            .PostMultipartAsync(content =>
            {
                content.AddFile("file", fileStream, fileName);
                content.AddString("category", category);
            }, HttpCompletionOption.ResponseContentRead)
            .ReceiveJson<FileModel>();
        return fileModel?.UrlPath.Replace("/api/files", "");
    }

    public async Task<Stream> GetZipFilesAsync(IEnumerable<WorkflowFileModel> files)
    {
        try
        {
            return await ZipFiles(files);
        }
        catch (Exception ex)
        {
            _logger.LogError("文件 {@files} 远程打包下载失败： {@ex}", files, ex);
            return null;
        }
    }

    /// <summary>
    /// File existence is not checked beforehand. A failed download throws out of the loop, so
    /// GetZipFilesAsync logs the error and returns null for the whole archive.
    /// </summary>
    private async Task<Stream> ZipFiles(IEnumerable<WorkflowFileModel> files)
    {
        if (files?.Any() != true)
        {
            return null;
        }

        var fileList = files.Where(w => !string.IsNullOrWhiteSpace(w.UrlPath) && !string.IsNullOrWhiteSpace(w.Name));
        if (!fileList.Any())
        {
            return null;
        }

        var stream = new MemoryStream();
        var list = fileList.ToArray();
        using (var archive = ZipArchive.Create())
        {
            var hasMultipleProjects = files.Select(p => p.Puid).Where(p => !string.IsNullOrWhiteSpace(p)).Distinct().Count() > 1;
            for (var ind = 0; ind < list.Length; ind++)
            {
                var item = list[ind];
                var fileName = item.Name;
                if (list.Count(a => a.Name == fileName) > 1)
                {
                    fileName = RenameFile(fileName, ind + 1);
                }
                if (hasMultipleProjects && !string.IsNullOrWhiteSpace(item.ProjectTitle))
                {
                    fileName = $"{item.ProjectTitle}/{fileName}";
                }
                // SharpCompress takes only seekable streams: the response is read into memory.
                var itemFileStream = new MemoryStream();
                await using (var remote = await GetFileAsync(item.UrlPath))
                {
                    await remote.CopyToAsync(itemFileStream);
                }
                // Passing true lets the archive dispose each buffered entry stream.
                archive.AddEntry(fileName, itemFileStream, true);
            }
            var writerOptions = new ZipWriterOptions(CompressionType.Deflate) { LeaveStreamOpen = true };
            writerOptions.ArchiveEncoding.Default = System.Text.Encoding.UTF8;
            archive.SaveTo(stream, writerOptions);
        }
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Same naming rule as the local service: "(ind)" goes before the last dot, or at the end when
    /// there is no dot.
    /// </summary>
    private static string RenameFile(string name, int ind)
    {
        var dotIndex = name.LastIndexOf(".");
        if (dotIndex == -1)
        {
            return $"{name}({ind})";
        }
        var extName = name[dotIndex..];
        return $"{name[..dotIndex]}({ind}){extName}";
    }
}
