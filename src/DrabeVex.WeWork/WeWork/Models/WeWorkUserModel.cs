/*
 * A standalone record describing one user, including organization, manager and position fields.
 * Unlike the other records here, it does not derive from WeWorkResult.
 */
namespace DrabeVex.WeWork.Models;

public record WeWorkUserModel
{
  /// <summary>
  /// Named UserId here, while the result records use Userid, so code copying between them cannot
  /// rely on matching property names.
  /// </summary>
  public string UserId { get; set; }
  
  public string Name { get; set; }
  
  public string Avatar { get; set; }
  
  public string Mobile { get; set; }
  
  public string Email { get; set; }
  
  public WeWorkUserGender Gender { get; set; }
  
  public string QrCode { get; set; }
  
  public string OrgNumber { get; set; }
  
  public string OrgName { get; set; }
  
  public string ManagerUserId { get; set; }
  
  public string ManagerUserName { get; set; }
  
  public string Position { get; set; }
  
  public WeWorkUserStatus Status { get;set;}
  
  public string OpenUserId { get; set; }
}
