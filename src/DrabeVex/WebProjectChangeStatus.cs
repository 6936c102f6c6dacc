/*
 * Change state shown on the web: unchanged, changing or changed.
 */
namespace DrabeVex
{
    public enum WebProjectChangeStatus
    {
        UnChange = 0,
        Changing = 10,
        Changed = 20
    }
}
