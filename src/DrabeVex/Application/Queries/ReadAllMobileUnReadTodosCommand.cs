using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 将移动端未读消息设为已读
    /// </summary>
    public class ReadAllMobileUnReadTodosCommand : IRequest, ICurrentUserId
    {
        public string CurrentUserId { get; set; }

        /// <summary>
        /// Ids of the unread to-dos to mark as read for the current user.
        /// </summary>
        public string[] Ids { get; set; }
    }
}
