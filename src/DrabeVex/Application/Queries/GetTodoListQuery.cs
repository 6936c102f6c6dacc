using DrabeVex.Application.Interfaces;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// To-do list of the current user.
    /// </summary>
    public class GetTodoListQuery : IRequest<IEnumerable<TodoModel>>, ICurrentUserId
    {
        public string CurrentUserId { get; set; }
    }
}
