using System;
using System.Globalization;

namespace SmartTracker.Models
{
    /// <summary>
    /// A chat message. Direction 1 is written on this phone (MessageDirection.ClientSide).
    /// </summary>
    public class Message
    {
        public Message(int direction, string value, DateTime created)
        {
            Direction = direction;
            Value = value;
            Created = created;
        }

        public int Direction { get; set; }

        public string Value { get; set; }

        public DateTime Created { get; set; }

        public string CreatedFormatted => Created.ToString("g", CultureInfo.CurrentCulture);
    }
}
