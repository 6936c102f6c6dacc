/*
 * Adds a user id and a user ticket to the members inherited from WeWorkResult.
 */
namespace DrabeVex.WeWork.Models;

public record WeWorkUserIdResult : WeWorkResult
{
  public string Userid { get; set; }
  
  public string UserTicket { get; set; }
}
