/*
 * Receipt progress codes: created 0, examining 10, completed 20.
 */
namespace DrabeVex
{
    public enum ReceiptStatus
    {
        Created = 0,
        Examining = 10,
        Completed = 20
    }
}
