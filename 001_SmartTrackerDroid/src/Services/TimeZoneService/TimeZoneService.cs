/*
 * Returns one entry per distinct base UTC offset among the system time zones, ordered from the
 * most negative offset to the most positive; daylight-saving adjustments are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartTracker.Helpers.TimeZoneService;

namespace SmartTracker.Droid.Services.TimeZoneService
{
    public class TimeZoneService : ITimeZoneService
    {
		
        public List<TimeZoneOffset> GetAllTimeZone()
        {
            return TimeZoneInfo.GetSystemTimeZones()
                    .GroupBy(x => x.BaseUtcOffset)
                    .OrderBy(x => x.Key)
					.Select(x => new TimeZoneOffset("", x.Key))
                    .ToList();
        }
    }
}
