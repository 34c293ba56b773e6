using System;

namespace SmartTracker
{
    public class StatusData
    {
        public int Type { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
