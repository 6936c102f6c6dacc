/*
 * Serves, downloads and uploads files under api/files. Single-file reads go through GetFileAsync:
 * it asks the file service for a stream, answers a missing file with the 404 error view (or the
 * default avatar), logs each non-avatar download through the actor service, and picks a MIME type
 * from the stored name's extension. Uploads go through SaveFile: it flattens backslashes, rejects
 * blocked extensions through CheckNotAllowFile, stores the stream and returns a FileModel whose
 * URL points back at the read routes here. The workflow archive endpoints fetch an attachment list
 * through Mediator and zip it.
 */
using System.IO;
using System.Net;
using DrabeVex.Application.Queries;
using DrabeVex.Application;
using DrabeVex.Domain;
using DrabeVex.Files;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Threading.Tasks;
using Flurl;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using NorvoRix.Actors;
using DrabeVex.Application.Interfaces;

// ReSharper disable ArrangeAttributes

namespace DrabeVex.Controllers;

/// <summary>
///     文件服务
/// </summary>
[Route("api/files")]
[OpenApiTag("文件服务")]
[EnableCors("AllowAll")]
public class FilesController : ApiController
{
    private readonly IFileService _fileService;
    private readonly IImageThumbnailGenerator _resizer;
    private readonly ILogger<FilesController> _logger;
    private readonly IIdentityService _identityService;
    private readonly ICurrentUserService _currentUserService;
    private readonly INorvoRixActorService _actor;

    /// <summary>
    /// Default blocked extensions, used only when the DisabledUploadFileExts setting is empty or
    /// whitespace; each entry carries its leading dot because it is compared with Path.GetExtension
    /// output.
    /// </summary>
    private readonly HashSet<string> _disabledFileExtensionNames =
    [
        ".js",
        ".bat",
        ".exe",
        ".sh",
        ".doc",
        ".xls",
        ".ppt"
    ];

    public FilesController(IFileService fileService,
        ILogger<FilesController> logger,
        IImageThumbnailGenerator resizerGenerator,
        ICurrentUserService currentUserService,
        IIdentityService identityService,
        INorvoRixActorService actor,
        IConfiguration config)
    {
        _fileService = fileService;
        _logger = logger;
        _resizer = resizerGenerator;
        _currentUserService = currentUserService;
        _identityService = identityService;
        _actor = actor;
        // A non-blank setting replaces the defaults entirely. Entries are split on commas and not
        // trimmed, so the value must look like ".js,.exe" with no spaces to match extensions.
        var exts = config.GetValue<string>("DisabledUploadFileExts");
        if (exts.IsNotNullAndWhiteSpace())
        {
            _disabledFileExtensionNames = [..exts.Split(",")];
        }
    }

    [HttpGet("_info")]
    public IActionResult Get()
    {
        return Content("ok");
    }

    /// <summary>
    ///     批量下载附件
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="puid"></param>
    /// <returns></returns>
    [HttpGet("archive/workflow/{id}")]
    [OpenApiOperation("下载附件", "批量下载附件")]
    public async Task<IActionResult> DownloadWorkflowFilesByArchive([FromRoute] string id, string name = null, string puid = null)
    {
        // Which attachments come back for a given Puid is decided by the query handler; unlike
        // DownloadArchive, this request does not set DownloadAll.
        var files = await Mediator!.Send(new GetWorkflowFilesListQuery()
        {
            AuditId = id,
            Puid = puid
        });

        // A null stream means there was nothing to zip and gives the 404 page. A null name still
        // yields a download called ".zip", because concatenating null gives an empty string.
        var stream = await _fileService.GetZipFilesAsync(files);
        if (stream != null)
        {
            return File(stream, "application/octet-stream", name + ".zip");
        }

        return Go404Page();
    }

    /// <summary>
    ///     获取默认头像
    /// </summary>
    /// <returns></returns>
    private IActionResult GetDefaultAvatar()
    {
        return Redirect("/assets/images/default-avatar.png");
    }

    /// <summary>
    ///     获取用户头像
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    [HttpGet("{userId}/avatar")]
    [OpenApiOperation("用户头像", "用户头像")]
    public async Task<IActionResult> GetUserAvatar([FromRoute] string userId)
    {
        var user = await _identityService.GetUserAsync(userId);
        // Fallback order: the stored avatar, then the current-user service's avatar (only when
        // users ask for their own avatar), then the default image.
        if (user == null || user.Avatar.IsNullOrEmpty())
        {
            if (CurrentUserId == userId && _currentUserService.Avatar.IsNotNullAndWhiteSpace())
            {
                return Redirect(_currentUserService.Avatar);
            }

            return GetDefaultAvatar();
        }

        // Stored values starting with "http" (any case, so https too) are treated as external URLs
        // and redirected to. Anything else is a storage path such as "disk/avatars/a.png".
        if (user.Avatar.ToLower().StartsWith("http"))
        {
            return Redirect(user.Avatar);
        }

        // isAvatar makes a missing file fall back to the default image instead of the 404 page,
        // and skips the download log.
        var response = await GetFileAsync(user.Avatar, Path.GetFileName(user.Avatar), isAvatar: true);
        return response;
    }

    /// <summary>
    ///     批量下载全部附件
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    [HttpGet("x-archive/workflow/{id}")]
    [OpenApiOperation("下载全部附件", "批量下载全部附件")]
    [Authorize(Roles = "admin")]
    public async Task<IActionResult> DownloadArchive([FromRoute] string id, string name = null)
    {
        // Admin-only variant: it asks for every attachment of the workflow with DownloadAll and
        // applies no Puid filter.
        var files = await Mediator!.Send(new GetWorkflowFilesListQuery()
        {
            AuditId = id,
            DownloadAll = true
        });
        var stream = await _fileService.GetZipFilesAsync(files);
        if (stream != null)
        {
            return File(stream, "application/octet-stream", name + ".zip");
        }

        return Go404Page();
    }


    /// <summary>
    ///     获取文件
    /// </summary>
    /// <param name="diskName"></param>
    /// <param name="folder"></param>
    /// <param name="fileName"></param>
    /// <param name="downloadName">下载的文件名（可修改）</param>
    /// <returns></returns>
    [HttpGet("{diskName}/{folder}/{fileName}")]
    [OpenApiOperation("获取文件", "根据文件路径获取文件")]
    public async Task<IActionResult> Get([FromRoute] string diskName, [FromRoute] string folder, [FromRoute] string fileName,
        [FromQuery] string downloadName)
    {
        // Keeps the stored file's extension on the download name. With fileName "a.pdf", "report"
        // becomes "report.pdf" and "report.txt" becomes "report.txt.pdf", while "Report.PDF" is
        // kept, since the comparison ignores case.
        if (!downloadName.IsNullOrWhiteSpace())
        {
            var ext = new FileInfo(fileName).Extension;
            var dext = new FileInfo(downloadName).Extension;
            if (dext.IsNullOrWhiteSpace() || !string.Equals(ext, dext, StringComparison.OrdinalIgnoreCase))
            {
                downloadName += ext;
            }
        }
        var response = await GetFileAsync($"{diskName}/{folder}/{fileName}", downloadName);
        return response;
    }

    /// <summary>
    ///     获取附件
    /// </summary>
    /// <param name="disk"></param>
    /// <param name="category"></param>
    /// <param name="folder"></param>
    /// <param name="fileName"></param>
    /// <param name="downloadName"></param>
    /// <returns></returns>
    [HttpGet("{disk}/{category}/{folder}/{fileName}")]
    [OpenApiOperation("获取文件", "根据文件路径获取文件")]
    public async Task<IActionResult> GetCategoryFile([FromRoute] string disk, [FromRoute] string category,
        [FromRoute] string folder, [FromRoute] string fileName,
        [FromQuery] string downloadName)
    {
        // Same download-name rule as Get, for paths that carry an extra category segment.
        if (!downloadName.IsNullOrWhiteSpace())
        {
            var ext = new FileInfo(fileName).Extension;
            var dext = new FileInfo(downloadName).Extension;
            if (dext.IsNullOrWhiteSpace() || !string.Equals(ext, dext,StringComparison.OrdinalIgnoreCase))
            {
                downloadName += ext;
            }
        }
        var response = await GetFileAsync($"{disk}/{category}/{folder}/{fileName}", downloadName);
        return response;
    }


    /// <summary>
    /// Sets the 404 status itself, because View would otherwise answer 200, and then renders the
    /// shared Error view with the code and message from ViewBag.
    /// </summary>
    private IActionResult Go404Page()
    {
        Response.StatusCode = 404;
        ViewBag.Code = 404;
        ViewBag.Content = "您要访问的文件不存在或已经删除~";
        return View("Error");
    }

    /// <summary>
    /// Shared read path for all single-file routes. urlPath is the storage path relative to
    /// api/files, exactly as SaveFile builds it.
    /// </summary>
    private async Task<IActionResult> GetFileAsync(string urlPath, string downloadName, bool isAvatar = false)
    {
        var stream = await _fileService.GetFileAsync(urlPath);
        if (stream == null)
        {
            return isAvatar ? GetDefaultAvatar() : Go404Page();
        }

        var fileName = Path.GetFileName(urlPath);
        // Without a download name, the last path segment is used, e.g. "abc.pdf" for
        // "disk/folder/abc.pdf".
        downloadName = downloadName.IsNullOrWhiteSpace() ? fileName : downloadName;
        if (isAvatar == false)
        {
            // The log is sent through the actor service and is not awaited. A missing User-Agent
            // or Referer header becomes an empty string in the JSON remark, because the default
            // header value prints as empty.
            _actor.Send(new CreateUserLogCommand()
            {
                UserId = CurrentUserId,
                Type = UserLogType.FileDownload,
                DataKey = urlPath,
                Desc = downloadName,
                Remark = new
                {
                    RequestAgent = Request.Headers.FirstOrDefault(item => item.Key == "User-Agent").Value.ToString(),
                    RequestPath = Request.GetDisplayUrl(),
                    FilePath = urlPath,
                    FromPath = Request.Headers.FirstOrDefault(item => item.Key == "Referer").Value.ToString(),
                }.ToJson()
            });
        }

        // The MIME type comes from the stored name, not the chosen download name. Unknown
        // extensions are served as application/octet-stream.
        var extensionName = Path.GetExtension(fileName);
        var downloadType = MimeType.Exists(extensionName) ? MimeType.Of(extensionName) : "application/octet-stream";

        return File(stream, downloadType, downloadName);
    }


    /// <summary>
    ///     附件上传
    /// </summary>
    /// <returns></returns>
    [HttpPost("upload")]
    [DisableRequestSizeLimit]
    [OpenApiOperation("文件上传", "单文件上传")]
    public async Task<IActionResult> Post([FromForm] IFormFile file, [FromForm] string category = "")
    {
        if (file == null)
        {
            return BadRequest();
        }

        // category is handed straight to the file service and defaults to empty.
        var result = await SaveFile(file.OpenReadStream(), file.FileName, category);
        return Json(result);
    }

    private async Task<FileModel> SaveFile(Stream stream, string fileName, string category = "")
    {
        // Backslashes are flattened before the extension check, so a client path like "C:\a\b.png"
        // is stored as the single name "C:_a_b.png".
        fileName = fileName.Replace("\\", "_");
        CheckNotAllowFile(fileName);
        var urlPath = await _fileService.SaveAsync(stream, fileName, category);
        // Flurl appends the returned storage path as segments, giving a URL such as
        // "/api/files/disk/folder/name.png" that the Get routes above resolve.
        var url = "/api/files/".AppendPathSegments(urlPath);
        return new FileModel(fileName, url);
    }

    [HttpPost("upload/avatar")]
    [OpenApiOperation("头像上传", "头像上传")]
    public async Task<IActionResult> PostAvatar([FromForm] IFormFile file)
    {
        if (file == null)
        {
            return BadRequest();
        }

        // The extension is checked on the original name before any resizing work.
        CheckNotAllowFile(file.FileName);

        // The bound is 1*1024*1024*2 = 2,097,152 bytes; anything larger is refused with 413.
        if (file.Length > 1 * 1024 * 1024 * 2)
        {
            throw new PreconditionException("头像图片不能超过 1 M", HttpStatusCode.RequestEntityTooLarge);
        }

        using var stream = new MemoryStream();
        // Resizes to a 256-pixel thumbnail in memory. Position is then reset so SaveFile stores it
        // from the first byte, under the "avatars" category.
        await _resizer.CreateThumbnailAsync(file.OpenReadStream(), file.ContentType, stream, 256);
        stream.Position = 0;
        var result = await SaveFile(stream, file.FileName, "avatars");
        return Ok(result);
    }

    /// <summary>
    /// Matches the extension case-insensitively and throws PreconditionException before anything is
    /// stored; the message lists the whole blocked set.
    /// </summary>
    private void CheckNotAllowFile(string filename)
    {
        var ext = Path.GetExtension(filename);
        if (_disabledFileExtensionNames.Contains(ext, StringComparer.OrdinalIgnoreCase))
        {
            throw new PreconditionException(
                $"基于安全考虑，系统不允许上传『{string.Join(";", _disabledFileExtensionNames)}』类型附件，附件『{filename}』上传操作被取消");
        }
    }
}
