/*
 * A record of a user's contact and profile details. It inherits WeWorkResult, so it also carries
 * that base record's members.
 */
namespace DrabeVex.WeWork.Models;

public record UserDetailModel : WeWorkResult
{
  public string Userid { get; set; }
  
  public string Email { get; set; }
  
  public string Mobile { get; set; }
  
  public WeWorkUserGender Gender { get; set; }
  
  public string Avatar { get; set; }
  
  public string QrCode { get; set; }
  
  public string BizMail { get; set; }
  
  public string Address { get; set; }
}
