/*
 * Send state: created 10 or sent 20.
 */
namespace DrabeVex
{
    public enum WebSendStatus
    {
        Created = 10,
        Sent = 20
    }
}
