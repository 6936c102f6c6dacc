/*
 * Handles SaveFileCommand by copying a local file into the file service under the given folder and
 * returning its URL path under /api/files. A missing source file yields an empty string, not an
 * error.
 */
using Flurl;
using DrabeVex.Files;
using MediatR;

namespace DrabeVex.Application.Commands;

public class SaveFileHandler : IRequestHandler<SaveFileCommand, string>
{
    private readonly IFileService _fileService;

    public SaveFileHandler(IFileService fileService)
    {
        _fileService = fileService;
    }


    public async Task<string> Handle(SaveFileCommand request, CancellationToken cancellationToken)
    {
        var result = await SaveAsync(request.TargetFilePath, request.TargetFold);
        return result;
    }


    private async Task<string> SaveAsync(string filePath, string targetFold = "")
    {
        if (!System.IO.File.Exists(filePath))
        {
            return string.Empty;
        }

        // 获取文件名
        var fileName = Path.GetFileName(filePath);
        var destFileName = await _fileService.SaveAsync(File.OpenRead(filePath), fileName, targetFold);
        // Joins with one slash: a stored name a.png gives /api/files/a.png.
        return "/api/files".AppendPathSegment(destFileName);
    }
}
