// Stand-in for the package Dapper.NodaTime, which isn't served here: the two Dapper type handlers
// that the program registers, for PostgreSQL date and time columns.
using System.Data;
using NodaTime;

namespace Dapper.NodaTime;

public sealed class LocalDateHandler : SqlMapper.TypeHandler<LocalDate>
{
    public static readonly LocalDateHandler Default = new();

    public override void SetValue(IDbDataParameter parameter, LocalDate value)
    {
        parameter.DbType = DbType.Date;
        parameter.Value = value.ToDateTimeUnspecified();
    }

    public override LocalDate Parse(object value) => value switch
    {
        DateTime dateTime => LocalDate.FromDateTime(dateTime),
        DateOnly date => LocalDate.FromDateOnly(date),
        _ => throw new DataException($"Cannot convert {value.GetType()} to {typeof(LocalDate)}"),
    };
}

public sealed class LocalTimeHandler : SqlMapper.TypeHandler<LocalTime>
{
    public static readonly LocalTimeHandler Default = new();

    public override void SetValue(IDbDataParameter parameter, LocalTime value)
    {
        parameter.DbType = DbType.Time;
        parameter.Value = TimeSpan.FromTicks(value.TickOfDay);
    }

    public override LocalTime Parse(object value) => value switch
    {
        TimeSpan time => LocalTime.FromTicksSinceMidnight(time.Ticks),
        TimeOnly time => LocalTime.FromTimeOnly(time),
        DateTime dateTime => LocalTime.FromTicksSinceMidnight(dateTime.TimeOfDay.Ticks),
        _ => throw new DataException($"Cannot convert {value.GetType()} to {typeof(LocalTime)}"),
    };
}
