/*
 * Keeps files on local virtual disks. SaveAsync asks the balancer for a disk, writes the stream
 * under a category and date folder, and returns a '/'-joined path that starts with the disk's
 * Name. GetFileAsync and ZipFiles reverse this by resolving the first path segment back to that
 * disk's folder. Zipping builds the whole archive in memory and returns it rewound. Any failure
 * while zipping is logged and turned into null.
 */
using DrabeVex.Models;
using Microsoft.Extensions.Logging;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Writers.Zip;

namespace DrabeVex.Files.Services;

public class LocalFileService : IFileService
{
    private readonly VirtualDiskLoadBalancer _diskBalancer;
    private readonly ILogger<LocalFileService> _logger;

    public LocalFileService(VirtualDiskLoadBalancer diskBalancer, ILogger<LocalFileService> logger)
    {
        _diskBalancer = diskBalancer;
        _logger = logger;
    }

    public Task<Stream> GetFileAsync(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return Task.FromResult((Stream)null);
        }

        var phsyicalPath = GetPhsyicalFilePath(filePath);

        if (string.IsNullOrWhiteSpace(phsyicalPath) || !File.Exists(phsyicalPath))
        {
            return Task.FromResult((Stream)null);
        }

        return Task.FromResult((Stream)File.OpenRead(phsyicalPath));
    }

    /// <summary>
    /// Strips any "/api/files/" prefix and treats the first segment as the disk name, then swaps it
    /// for the disk's full root folder. For example, "docs_1/a/b.pdf" on disk Path "upload" becomes
    /// BaseDirectory/upload/a/b.pdf. GetFullPath resolves ".." segments, and the result is kept
    /// only if it still lies inside that root. An unknown disk or an escaping path gives an empty
    /// string.
    /// </summary>
    private string GetPhsyicalFilePath(string filePath)
    {
        var parseArray = filePath.Replace("/api/files/", string.Empty).Split('/');
        var diskName = parseArray[0];
        var disk = _diskBalancer.GetDisk(diskName);
        if (disk == null)
        {
            return string.Empty;
        }
        var diskRoot = Path.GetFullPath(GetDiskPath(disk.Path));
        parseArray[0] = diskRoot;
        var fullPath = Path.GetFullPath(Path.Combine(parseArray));
        return fullPath.StartsWith(Path.TrimEndingDirectorySeparator(diskRoot) + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? fullPath : string.Empty;
    }

    /// <summary>
    /// A leading '/' or any ':' (a drive letter) marks the path as absolute. Anything else is
    /// resolved against the application's base directory.
    /// </summary>
    private string GetDiskPath(string diskPath)
    {
        return diskPath.StartsWith("/") || diskPath.Contains(":")
            ? diskPath
            : Path.Combine(AppContext.BaseDirectory, diskPath);
    }

    /// <summary>
    /// The stored name is a new GUID plus the original extension in lower case, so uploads never
    /// clash. For example, "A.PDF" with category "contracts" is stored as
    /// contracts/&lt;date&gt;/&lt;guid&gt;.pdf. The directory is created if missing, and the stream
    /// is copied from its current position. The caller keeps ownership of the input stream.
    /// </summary>
    public Task<string> SaveAsync(Stream fileStream, string fileName, string category = "")
    {
        if (fileStream == null)
        {
            return Task.FromResult(string.Empty);
        }

        var vd = _diskBalancer.GetDisk();
        var newFileName = Guid.NewGuid().ToString();
        var extName = Path.GetExtension(fileName).ToLower();
        var categoryPath = string.IsNullOrWhiteSpace(category) ? DateTime.Now.ToString("yyyy-MM-dd") : Path.Combine(category, DateTime.Now.ToString("yyyy-MM-dd"));
        var diskPath = GetDiskPath(vd.Path);
        var path = Path.Combine(diskPath, categoryPath);
        var uploadPath = new DirectoryInfo(path);
        if (!uploadPath.Exists)
        {
            uploadPath.Create();
        }
        using var fileStreamOut = File.Create(Path.Combine(path, (newFileName + extName)));
        fileStream.CopyTo(fileStreamOut);
        var urlPath = Path.Combine(vd.Name, categoryPath, newFileName + extName).Replace(Path.DirectorySeparatorChar, '/');
        return Task.FromResult(urlPath);
    }

    public Task<Stream> GetZipFilesAsync(IEnumerable<WorkflowFileModel> files)
    {
        try
        {
            return Task.FromResult(ZipFiles(files));
        }
        catch (Exception ex)
        {
            _logger.LogError("文件 {@files}\n 打包下载异常: {@ex}", files, ex);
            return Task.FromResult((Stream)null);
        }
    }

    /// <summary>
    /// Blank names or paths are skipped, and entries whose file is not found are dropped. The query
    /// is deferred, so the mapping runs again at ToArray.
    /// </summary>
    private Stream ZipFiles(IEnumerable<WorkflowFileModel> files)
    {
        if (files == null || !files.Any())
        {
            return null;
        }

        var fileList = files.Where(w => !string.IsNullOrWhiteSpace(w.UrlPath) && !string.IsNullOrWhiteSpace(w.Name))
            .Select(s =>
            {
                var filePath = GetPhsyicalFilePath(s.UrlPath);
                var fileInfo = new FileInfo(filePath);
                if (!fileInfo.Exists)
                {
                    return null;
                }
                return new { filePath, fileName = s.Name, s.ProjectTitle };
            })
            .Where(w => w != null);
        if (!fileList.Any())
        {
            return null;
        }
        var stream = new MemoryStream();
        var list = fileList.ToArray();
        using (var archive = ZipArchive.Create())
        {
            // Counts distinct non-blank Puid values across every input file, including ones
            // dropped above. When there is more than one, entries go into per-project folders.
            var hasMultipleProjects = files.Select(p => p.Puid).Where(p => !string.IsNullOrWhiteSpace(p)).Distinct().Count() > 1;
            for (var ind = 0; ind < list.Length; ind++)
            {
                var item = list[ind];
                var fileName = item.fileName;
                // Every copy of a repeated name is renamed with its position plus one. For
                // example, two "a.txt" at positions 0 and 2 become "a(1).txt" and "a(3).txt".
                if (list.Count(a => a.fileName == fileName) > 1)
                {
                    fileName = RenameFile(fileName, ind + 1);
                }
                if (hasMultipleProjects && !string.IsNullOrWhiteSpace(item.ProjectTitle))
                {
                    fileName = $"{item.ProjectTitle}/{fileName}";
                }
                archive.AddEntry(fileName, item.filePath);
            }
            // LeaveStreamOpen keeps the MemoryStream usable after the archive is disposed. UTF-8
            // keeps non-ASCII entry names intact.
            var writerOptions = new ZipWriterOptions(CompressionType.Deflate) { LeaveStreamOpen = true };
            writerOptions.ArchiveEncoding.Default = System.Text.Encoding.UTF8;
            archive.SaveTo(stream, writerOptions);
        }
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Inserts "(ind)" before the last dot. For example, ("x.tar.gz", 3) gives "x.tar(3).gz", and a
    /// name with no dot gets the suffix at the end.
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
