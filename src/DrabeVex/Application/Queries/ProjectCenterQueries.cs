using System.ComponentModel;
using DrabeVex.Application;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Queries
{
    public enum TodoFilterType
    {
        [Description("待办")]
        SentTodo = 0,

        /// <summary>
        /// Values step by ten (0, 10, 20), so casting an int such as 1 gives an unnamed value.
        /// </summary>
        [Description("已办")]
        DoneTodo = 10,

        [Description("待阅")]
        ReadTodo = 20
    }

    public enum SearchMode
    {
        Default = 0,
        Precious = 1
    }
}

namespace DrabeVex
{
    public interface IPagedProjectsSearch : IPageFilter
    {
        ProjectOrder Order { get; set; }
    }
}
