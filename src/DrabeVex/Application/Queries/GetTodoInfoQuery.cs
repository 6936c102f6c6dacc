using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries
{
    public class GetTodoInfoQuery : IRequest<TodoInfo>, ICurrentUserId
    {
        /// <summary>
        /// Id of the to-do to fetch for the current user.
        /// </summary>
        public string Id { get; set; }
        public string CurrentUserId { get; set; }

    }
}
