/*
 * Asks for the current user's mobile to-do count, narrowed by a to-do filter type, and is answered
 * with an integer.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 获取移动端所有待办数量
    /// </summary>
    public class GetMobileTodoListCountQuery : IRequest<int>, ICurrentUserId
    {
        public string CurrentUserId { get; set; }
        public TodoFilterType Type { get; set; }
    }
}
