/*
 * Change request states, from cancelled (0) to passed (40) or overruled (50).
 */
namespace DrabeVex
{
    public enum ProjectChangeStatus
    {
        Canceled = 0,
        Created = 10,
        Sent = 20,
        Examining = 30,
        Passed = 40,
        Overrule = 50
    }
}
