/*
 * Converts between times and text: duration strings such as "1h30m5.250s" in both directions,
 * relative and calendar display labels, and LocalDate formatting, plus date-window checks.
 * ShouldSend builds on IsWithinDays, and both count days from the local clock unless a reference
 * time is passed.
 */
using NodaTime;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace DrabeVex
{
    public static class DateTimeExtension
    {
        internal const double Nanosecond = 1E-06;
        internal const double Microsecond = 0.001;
        internal const double Millisecond = 1.0;
        internal const double Second = 1000.0;
        internal const double Minute = 60000.0;
        internal const double Hour = 3600000.0;

        /// <summary>
        /// Maps each unit suffix to its size in milliseconds, the base FromGoDuration sums in; a
        /// suffix not listed makes it throw.
        /// </summary>
        internal static readonly Dictionary<string, double> UnitMap = new Dictionary<string, double>
        {
            { "ns", 1E-06 },
            { "us", 0.001 },
            { "µs", 0.001 },
            { "μs", 0.001 },
            { "ms", 1.0 },
            { "s", 1000.0 },
            { "m", 60000.0 },
            { "h", 3600000.0 }
        };

        public static WestDate ToWestDate(this string s)
        {
            return new WestDate(s);
        }

        /// <summary>
        /// A Utc-kind value is used as is; other kinds go through ToUniversalTime, which treats
        /// Unspecified as local.
        /// </summary>
        public static int Timestamp(this DateTime dt)
        {
            return dt.Kind == DateTimeKind.Utc
                ? ObjectId.GetTimestampFromDateTime(dt)
                : ObjectId.GetTimestampFromDateTime(dt.ToUniversalTime());
        }

        /// <summary>
        /// Raises any value below the fixed floor built on the next line up to that floor; later
        /// values pass through unchanged.
        /// </summary>
        public static DateTime TimeExaminationLegality(this DateTime dt)
        {
            var df = new DateTime(1753,1,1,12,0,0);
            return dt < df
                ? df
                : dt;
        }

        /// <summary>
        /// Null counts as due. Otherwise the date is due when it is today or earlier, or inside the
        /// IsWithinDays window; with days = 3, today+2 is due and today+3 is not.
        /// </summary>
        public static bool ShouldSend(this LocalDate? date, DateTime? now = null, int days = 3)
        {
            if (!date.HasValue) return true;

            var today = LocalDate.FromDateTime(now ?? DateTime.Now);
            return date.Value <= today || date.IsWithinDays(now, days);
        }

        /// <summary>
        /// Uses a half-open window [today, today + days): days = 3 accepts today through today+2.
        /// Null, past dates and days &lt;= 0 give false.
        /// </summary>
        public static bool IsWithinDays(this LocalDate? date, DateTime? now = null, int days = 3)
        {
            if (!date.HasValue) return false;

            var today = LocalDate.FromDateTime(now ?? DateTime.Now);

            return date >= today && date < today.PlusDays(days);
        }

        /// <summary>
        /// Zero gives "0", and under a second gives whole milliseconds like "250ms". Otherwise
        /// hours come from TotalHours, so days fold into hours, followed by minutes, seconds and a
        /// three-digit fraction: 1 h 30 min 5.25 s gives "1h30m5.250s".
        /// </summary>
        public static string ToGoDuration(this TimeSpan ts)
        {
            if (ts == TimeSpan.Zero)
                return "0";
            if (ts.TotalSeconds < 1)
                return ts.TotalMilliseconds.ToString("#ms");
            var stringBuilder = new StringBuilder();
            if ((int)ts.TotalHours > 0)
                stringBuilder.Append(((int)ts.TotalHours).ToString("#h"));
            if (ts.Minutes > 0)
                stringBuilder.Append(ts.ToString("%m'm'"));
            if (ts.Seconds > 0)
                stringBuilder.Append(ts.ToString("%s"));
            if (ts.Milliseconds > 0)
            {
                stringBuilder.Append('.');
                stringBuilder.Append(ts.ToString("fff"));
            }

            if (ts.Seconds > 0)
                stringBuilder.Append('s');
            return stringBuilder.ToString();
        }

        public static TimeSpan FromGoDuration(this string value)
        {
            if (string.IsNullOrEmpty(value) || value == "0")
                return TimeSpan.Zero;
            // A bare unsigned integer is divided by 100 into 100 ns ticks, so "1500000000" gives
            // 1.5 s.
            if (ulong.TryParse(value, out var ticks))
                return TimeSpan.FromTicks((long)(ticks / 100UL));
            // Each match is an optional decimal and a lowercase unit: "1h30m" gives 3600000 +
            // 1800000 = 5400000 ms. Input with no match throws, as does a unit with no digits
            // before it.
            var matchCollection = Regex.Matches(value, "([0-9]*(?:\\.[0-9]*)?)([a-z]+)");
            if (matchCollection.Count == 0)
                throw new ArgumentException("Invalid duration", value);
            var milliseconds = 0.0;
            foreach (Match match in matchCollection)
            {
                if (double.TryParse(match.Groups[1].Value, out var number))
                {
                    if (UnitMap.ContainsKey(match.Groups[2].Value))
                        milliseconds += number * UnitMap[match.Groups[2].Value];
                    else
                        throw new ArgumentException("Invalid duration unit", value);
                }
                else
                    throw new ArgumentException("Invalid duration number", value);
            }

            var timeSpan = TimeSpan.FromMilliseconds(milliseconds);
            // The pattern never captures '-', so "-1.5s" sums to 1500 ms and is negated here.
            return value[0] == '-' ? timeSpan.Negate() : timeSpan;
        }

        public static string ToDateString(this LocalDate date, string format = "yyyy-MM-dd") =>
            date.ToString(format, null);

        public static string ToDateString(this LocalDate? date, string format = "yyyy-MM-dd") =>
            date.HasValue ? date.Value.ToString(format, null) : string.Empty;

        public static LocalDate ToDate(this DateTime today) => LocalDate.FromDateTime(today);


        /// <summary>
        /// Takes the first range the elapsed span fits (60 s, 60 min, 24 h, 30 days, 365 days,
        /// beyond). It prints that span component, or Days / 30 or Days / 365; 400 days gives 1
        /// year.
        /// </summary>
        public static string TimeAgo(this DateTime dateTime)
        {
            string result;
            var timeSpan = DateTime.Now.Subtract(dateTime);
            if (timeSpan <= TimeSpan.FromSeconds(60))
            {
                result = string.Format(" {0} 秒前", timeSpan.Seconds);
            }
            else if (timeSpan <= TimeSpan.FromMinutes(60))
            {
                result = timeSpan.Minutes > 1 ? string.Format(" {0} 分钟前", timeSpan.Minutes) : " 1 分钟前";
            }
            else if (timeSpan <= TimeSpan.FromHours(24))
            {
                result = timeSpan.Hours > 1 ? string.Format(" {0} 小时前", timeSpan.Hours) : " 1 小时前";
            }
            else if (timeSpan <= TimeSpan.FromDays(30))
            {
                result = timeSpan.Days > 1 ? string.Format(" {0} 天前", timeSpan.Days) : "昨天";
            }
            else if (timeSpan <= TimeSpan.FromDays(365))
            {
                result = timeSpan.Days > 30 ? string.Format("about {0} months ago", timeSpan.Days / 30) : " 1 个月前";
            }
            else
            {
                result = timeSpan.Days > 365 ? string.Format(" {0} 年前", timeSpan.Days / 365) : " 1 年前";
            }

            return result;
        }

        /// <summary>
        /// Compares calendar dates with the local now: same date, exactly one day earlier, same
        /// year, or otherwise a format that includes the year.
        /// </summary>
        public static string GetDisplayText(this DateTime time)
        {
            var now = DateTime.Now;

            if (LocalDate.FromDateTime(now) == LocalDate.FromDateTime(time))
            {
                return time.ToString("今天 HH:mm");
            }
            else if (LocalDate.FromDateTime(now) - LocalDate.FromDateTime(time) == Period.FromDays(1))
            {
                return time.ToString("昨天 HH:mm");
            }
            else if (time.Year == now.Year)
            {
                return time.ToString("M月d日 HH:mm");
            }
            else
            {
                return time.ToString("yyyy年MM月dd日 HH:mm");
            }
        }
    }
}
