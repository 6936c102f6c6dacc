/*
 * Extends WeWorkResult with a user's profile. Departments and direct leaders are held as string
 * arrays.
 */
namespace DrabeVex.WeWork.Models;

public record WeWorkUserModelResult : WeWorkResult
{
  public string Userid { get; set; }
  
  public string Name { get; set; }
  
  public string Position { get; set; }
  
  public string Mobile { get; set; }
  
  public WeWorkUserGender Gender { get; set; }
  
  public string Email { get; set; }
  
  public string Avatar { get; set; }
  
  public string OpenUserId { get; set; }
  
  /// <summary>
  /// Stays null unless assigned, so check it before indexing.
  /// </summary>
  public string[] Department { get; set; }
  
  public string[] DirectLeader { get; set; }
  
  public WeWorkUserStatus Status { get;set;}
}
