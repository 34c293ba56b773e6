/*
 * Formats the time since a moment as a short age string, choosing the first unit whose limit the
 * elapsed span has not passed, from seconds up to years.
 */
using System;

namespace Tracker.Common.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        public static string TimeAgo(this DateTimeOffset dateTime)
        {
            // Get time span elapsed since the date and time
            string result = string.Empty;
            var timeSpan = DateTimeOffset.Now.Subtract(dateTime);

            // Each branch prints only that component of the span, not its total: exactly 60
            // seconds prints "0s", 90 seconds prints "1m". A future moment gives a negative span,
            // which lands here, e.g. "-5s".
            if (timeSpan <= TimeSpan.FromSeconds(60))
            {
                result = string.Format("{0}s", timeSpan.Seconds);
            }
            else if (timeSpan <= TimeSpan.FromMinutes(60))
            {
                result = string.Format("{0}m", timeSpan.Minutes);
            }
            else if (timeSpan <= TimeSpan.FromHours(24))
            {
                result = string.Format("{0}h", timeSpan.Hours);
            }
            else if (timeSpan <= TimeSpan.FromDays(30))
            {
                result = string.Format("{0}d", timeSpan.Days);
            }
            else if (timeSpan <= TimeSpan.FromDays(365))
            {
                // Months and years use integer division of the day count: 45 days gives "1
                // months", 400 days "1 years".
                result = string.Format("{0} months", timeSpan.Days / 30);
            }
            else
            {
                result = string.Format("{0} years", timeSpan.Days / 365);
            }

            return result;
        }
    }
}
