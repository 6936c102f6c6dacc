/*
 * Names a local source file and a target folder; handling returns the stored file's URL path.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class SaveFileCommand : IRequest<string>
{
    public string TargetFold { get; set; }

    public string TargetFilePath { get; set; }


    /// <summary>
    /// Path comes first, then folder.
    /// </summary>
    public SaveFileCommand(string targetFilePath, string targetFold)
    {
        TargetFilePath = targetFilePath;
        TargetFold = targetFold;
    }
}
