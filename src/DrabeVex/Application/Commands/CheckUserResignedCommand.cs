/*
 * Request to check whether the user on a given to-do has resigned. Its only constructor takes both
 * the user id and the to-do id.
 */
using MediatR;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 检查离职人员
    /// </summary>
    public class CheckUserResignedCommand : IRequest
    {
        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 待办Id
        /// </summary>
        public string TodoId { get; set; }

        public CheckUserResignedCommand(string userId, string todoId)
        {
            UserId = userId;
            TodoId = todoId;
        }
    }
}
