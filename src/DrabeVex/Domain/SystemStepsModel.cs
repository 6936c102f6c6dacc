/*
 * Setup step and done flag; IsStandard reads the global app type live.
 */
namespace DrabeVex.Domain;

public record SystemStepsModel(int CurrentStep, bool IsDone = false)
{
    public bool IsStandard => LeanApp.AppType == LeanAppType.Standard;
}
