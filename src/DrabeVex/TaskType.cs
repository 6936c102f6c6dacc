/*
 * Task kinds from project (10) to summary (60), spaced by ten.
 */
namespace DrabeVex
{
    public enum TaskType
    {
        Project = 10,
        Receipt = 20,
        Change = 30,
        Delay = 40,
        Cancel = 50,
        Summary = 60
    }
}
