/*
 * A type, name and value triple with no behavior or validation.
 */
using System;

namespace SmartTracker.Models.TrackerViews
{
    public class EventData
    {
        public int Type { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
