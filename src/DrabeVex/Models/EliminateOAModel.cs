/*
 * Carries a task id and a user id as a plain settable pair.
 */
namespace DrabeVex.Models;

public class EliminateOAModel
{
    public string Taskid { get; set; }

    public string Userid { get; set; }
}
