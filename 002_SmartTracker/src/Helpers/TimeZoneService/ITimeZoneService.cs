using System;
using System.Collections.Generic;

namespace SmartTracker.Helpers.TimeZoneService
{
    public interface ITimeZoneService
    {
        List<TimeZoneOffset> GetAllTimeZone();
    }

    public class TimeZoneOffset
    {
        public TimeZoneOffset(string name, TimeSpan offset)
        {
            Name = name;
            Offset = offset;
        }

        public string Name { get; set; }

        public TimeSpan Offset { get; set; }
    }
}
