/*
 * Declares subscribing to a notification hub by path, connection string and tags, and
 * unsubscribing from it. It also holds a subscription flag and a registration id.
 */
using System.Collections.Generic;

namespace Tracker.Common.Services.NotificationService
{
    public interface INotificationService
    {
        bool IsSubscribed { get; }

        object RegistrationID { get; set; }

        void Subscribe(string hubNotificationPath, string connectionString, List<string> tags);

        void Unsubscribe(string hubNotificationPath, string connectionString);
    }
}
