/*
 * Groups a SQL fragment with date range bounds, an end time and a user id.
 */
using NodaTime;
using System;

namespace DrabeVex.Application.Queries.Handlers
{
    public record RangeFilterModel(string Sql, LocalDate Begin, LocalDate End, DateTime EndTime, string CurrentUserId);
}
