/*
 * Step kinds: normal, acceptance or approval, spaced by ten.
 */
namespace DrabeVex
{
    public enum StepType
    {
        Normal = 0,
        Acceptance = 10,
        Approval = 20
    }
}
