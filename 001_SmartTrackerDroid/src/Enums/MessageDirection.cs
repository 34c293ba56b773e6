namespace SmartTracker.Enums
{
    /// <summary>
    /// Values of Message.Direction: 1 for a message the driver sent, 2 for one from the server.
    /// </summary>
    public enum MessageDirection
    {
        ClientSide = 1,
        ServerSide = 2
    }
}
