/*
 * FileModel is the remote upload reply. WorkflowFileModel names one file to zip, grouped by Puid.
 */
namespace DrabeVex.Models;

public record FileModel(string Name, string UrlPath);

public class WorkflowFileModel
{
    public string Name { get; set; }
    public string UrlPath { get; set; }
    public string Puid { get; set; }
    public string ProjectTitle { get; set; }
}
