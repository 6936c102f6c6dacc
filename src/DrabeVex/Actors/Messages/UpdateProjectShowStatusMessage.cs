/*
 * Message whose only content is a settable long project id.
 */
namespace DrabeVex.Actors.Messages;

public class UpdateProjectShowStatusMessage
{
    public long ProjectId { get; set; }
}
