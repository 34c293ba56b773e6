using SmartTracker.Droid.Services.HubServices;
using SmartTracker.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Push notification registration through HubService, which names its hub and key itself.
    /// </summary>
    public class NotificationService : INotificationService
    {
        private readonly HubService hubService = new HubService();

        public void Register(string notificationHubName, string listenConnectionString)
        {
            hubService.Register();
        }
    }
}
