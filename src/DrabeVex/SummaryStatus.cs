/*
 * Summary states: cancelled 0, created 10, submitted 20.
 */
namespace DrabeVex
{
    public enum SummaryStatus
    {
        Canceled = 0,
        Created = 10,
        Submited = 20
    }
}
