/*
 * Shows whether a receipt is still pending (0) or has been handled (10).
 */
namespace DrabeVex
{
    public enum ReceiptHandleType
    {
        Pending = 0,
        Handled = 10
    }
}
