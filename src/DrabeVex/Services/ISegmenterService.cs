/*
 * Declares text segmentation into string sequences; Cut defaults to cutAll false and hmm true.
 */
namespace DrabeVex.Services;

public interface ISegmenterService
{
    IEnumerable<string> Cut(string text, bool cutAll = false, bool hmm = true);
    IEnumerable<string> CutForSearchInParallel(string text, bool hmm = true);
    void RefreshUserDict(string text = "");
}
