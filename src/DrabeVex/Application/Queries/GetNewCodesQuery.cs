/*
 * Asks for a batch of new numbers. Count, set by the constructor, is how many are requested.
 */
using MediatR;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 生成批量唯一的新编号
    /// </summary>
    public class GetNewCodesQuery : IRequest<string[]>
    {
        public GetNewCodesQuery(int count)
        {
            Count = count;
        }

        public int Count { get; set; }
    }
}
