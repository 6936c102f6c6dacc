/*
 * Carries only the current user id, and the answer is an integer count.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 获取移动端消息未读数量
    /// </summary>
    public class GetMobileUnReadTodoCountQuery : IRequest<int>, ICurrentUserId
    {
        public string CurrentUserId { get; set; }
    }
}
