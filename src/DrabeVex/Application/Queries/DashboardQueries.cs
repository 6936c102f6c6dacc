/*
 * Dashboard request types and the shapes they return. GetDashboardQuery yields a DashboardModel.
 * GetDashboardProjectRangeQuery takes an optional Begin and End date and yields items keyed by
 * LocalDate. Each item has a type label and a list of key-to-count pairs.
 */
using DrabeVex;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using MediatR;
using NodaTime;
using System.Collections.Generic;

namespace DrabeVex.Application.Queries
{
    public class GetDashboardQuery : IRequest<DashboardModel>, ICurrentUserId
    {
        public string CurrentUserId { get; set; }
    }

    /// <summary>
    /// Begin and End are nullable LocalDate values, so either end of the range may be left open.
    /// </summary>
    public class GetDashboardProjectRangeQuery : IRequest<List<DashboardModelItem<LocalDate>>>, ICurrentUserId
    {
        public string CurrentUserId { get; set; }
        public LocalDate? Begin { get; set; }
        public LocalDate? End { get; set; }
    }

    public class DashboardModel
    {
        /// <summary>
        /// Each new DashboardModel starts these three items with the keys "20", "30" and "40", all
        /// at count 0. Those keys are therefore present even when no data is filled in. The
        /// initializers run per instance, so models do not share lists.
        /// </summary>
        public DashboardModelItem<string> PersonLiableItems { get; set; } = new DashboardModelItem<string>("我负责的") { Items = new List<KeyValuePair<string, int>>() { new("20", 0), new("30", 0), new("40", 0) } };

        public DashboardModelItem<string> ManagedItems { get; set; } = new DashboardModelItem<string>("我管理的") { Items = new List<KeyValuePair<string, int>>() { new("20", 0), new("30", 0), new("40", 0) } };

        public DashboardModelItem<string> AssignedItems { get; set; } = new DashboardModelItem<string>("我指令的") { Items = new List<KeyValuePair<string, int>>() { new("20", 0), new("30", 0), new("40", 0) } };

        /// <summary>
        /// ProjectTypes and ProjectLevels start with an empty Items list from DashboardModelItem's
        /// own initializer.
        /// </summary>
        public DashboardModelItem<string> ProjectTypes { get; set; } = new DashboardModelItem<string>("项目类型");

        public DashboardModelItem<string> ProjectLevels { get; set; } = new DashboardModelItem<string>("项目级别");

        public List<DashboardModelItem<string>> ProjectTypesWithStatus { get; set; } = new ();
    }

    public class DashboardModelItem<T>
    {
        public DashboardModelItem(string type)
        {
            Type = type;
        }

        public string Type { get; set; }

        public List<KeyValuePair<T, int>> Items { get; set; } = new ();
    }

    /// <summary>
    /// Status, Type and Count are settable, so this record is built by property assignment rather
    /// than by a positional constructor.
    /// </summary>
    public record ProjectStatusModel<T>
    {
        public string Status { get; set; } = default;

        public T Type { get; set; } = default;

        public int Count { get; set; } = 0;
    }
}
