using System;
using System.Globalization;

namespace SmartTracker.Common
{
    public static class CommonFunctions
    {
        public static int GetWeekNumberOfMonth(this DateTime date)
        {
            // Uses CurrentUICulture, so week rule and first day follow the display language, not
            // the formatting culture.
            return GetWeekNumberOfMonth(date, CultureInfo.CurrentUICulture);
        }

        public static int GetWeekNumberOfMonth(this DateTime date, CultureInfo culture)
        {
            // Week of month is the year week of the date minus that of the 1st, plus one, so the
            // 1st is always week 1 and days before the first FirstDayOfWeek share it. Weeks are
            // counted from January 1 (CalendarWeekRule.FirstDay), so early January never falls in
            // a week of the year before.
            return culture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, culture.DateTimeFormat.FirstDayOfWeek)
                   - culture.Calendar.GetWeekOfYear(new DateTime(date.Year, date.Month, 1), CalendarWeekRule.FirstDay, culture.DateTimeFormat.FirstDayOfWeek) + 1;
        }

        public static int GetWeekNumber(this DateTime date)
        {
            return GetWeekNumber(date, CultureInfo.CurrentUICulture);
        }

        public static int GetWeekNumber(this DateTime date, CultureInfo culture)
        {
            return culture.Calendar.GetWeekOfYear(date, culture.DateTimeFormat.CalendarWeekRule, culture.DateTimeFormat.FirstDayOfWeek);
        }

        public static long GetEpochDateSeconds(DateTimeOffset date)
        {
            // Converts to UTC first, so offsets don't shift the result; the cast truncates
            // fractional seconds toward zero.
            return (long)(date.UtcDateTime -
                   new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalSeconds;
        }

        public static DateTimeOffset FromEpochSeconds(long epochSeconds)
        {
            // Result is always at offset zero; convert to local time for display.
            return new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero).AddSeconds(epochSeconds);
        }

        public static long GetEpochDateMiliSeconds(DateTimeOffset date)
        {
            // Same as the seconds form but truncated to whole milliseconds, e.g. 1.5 seconds after
            // the epoch gives 1500.
            return (long)(date.UtcDateTime -
                   new DateTimeOffset(1970, 1, 1, 0, 0, 0, 0, TimeSpan.Zero)).TotalMilliseconds;
        }

        public static DateTimeOffset FromEpochMiliSeconds(long epochMiliSeconds)
        {
            return new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero).AddMilliseconds(epochMiliSeconds);
        }
    }
}
