/*
 * Plain data holder that pairs a user's id, name and email with a project title, its receipt
 * workflow id and a Puid.
 */
namespace DrabeVex.Models;

class RedLightProjectModel
{
    public string UserId { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string ProjectTitle { get; set; }
    public string ReceiptWorkflowId { get; set; }
    public string Puid { get; set; }
}
