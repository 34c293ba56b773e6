namespace SmartTracker.Models
{
    /// <summary>
    /// An event waiting in the request buffer, with the photo file for a Photo event.
    /// </summary>
    public class BufferedItem
    {
        public EventMessage EventMessage { get; set; }

        public string ImageName { get; set; }

        public bool ImageResized { get; set; }

        public int MessageDirection { get; set; }
    }
}
