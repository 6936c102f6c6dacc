/*
 * When both sides expose equal codes, DiffHandler skips diffing them.
 */
namespace NorvoRix.Diffs
{
    public interface IDiffCode
    {
        int DiffCode { get; }
    }
}
