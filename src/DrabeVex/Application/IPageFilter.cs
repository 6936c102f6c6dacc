/*
 * Carries the Page and Limit values that a paged query reads.
 */
namespace DrabeVex.Application
{
    public interface IPageFilter
    {
        int Page { get; set; }

        int Limit { get; set; }
    }
}
