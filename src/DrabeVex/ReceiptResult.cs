/*
 * Outcome of a receipt: complete, delay or cancel, spaced by ten.
 */
namespace DrabeVex
{
    public enum ReceiptResult
    {
        Complete = 0,
        Delay = 10,
        Cancel = 20
    }
}
