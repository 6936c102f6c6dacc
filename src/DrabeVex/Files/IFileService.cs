using DrabeVex.Models;

namespace DrabeVex.Files;

public interface IFileService
{
    /// <summary>
    /// 存储附件.
    /// </summary>
    /// <param name="fileStream">附件数据流</param>
    /// <param name="fileName">带后缀的文件名</param>
    /// <param name="category">分类文件夹</param>
    Task<string> SaveAsync(Stream fileStream, string fileName, string category = "");
    /// <summary>
    /// Packs the given workflow files into a single zip archive and returns it as a stream.
    /// </summary>
    Task<Stream> GetZipFilesAsync(IEnumerable<WorkflowFileModel> files);
    Task<Stream> GetFileAsync(string filePath);
}
