using System;
using System.Collections.Generic;

namespace SmartTracker.Models.TrackerViews
{
    public class TrackerEventData
    {
        public DateTime Created { get; set; }

        public List<EventData> Events { get; set; }
    }
}
