/*
 * A paged request for the current user's mobile to-do entries under one filter type. Page starts
 * at 1 and Limit defaults to 10 per page.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 获取移动端所有待办
    /// </summary>
    public class GetMobileTodoListQuery : IRequest<IEnumerable<TodoInfo>>, ICurrentUserId, IPageFilter
    {
        public string CurrentUserId { get; set; }
        public TodoFilterType Type { get; set; }
        public int Page { get; set; } = 1;
        public int Limit { get; set; } = 10;
    }
}
