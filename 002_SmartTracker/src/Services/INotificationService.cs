namespace SmartTracker.Services
{
    /// <summary>
    /// Registers the device for push notifications with a notification hub.
    /// </summary>
    public interface INotificationService
    {
        void Register(string notificationHubName, string listenConnectionString);
    }
}
