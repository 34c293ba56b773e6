using System.Threading.Tasks;
using SmartTracker.Enums;
using SmartTracker.Models;

namespace SmartTracker.Services
{
    /// <summary>
    /// Contract for starting and stopping location tracking and reading the latest position.
    /// Implementations hold both the shared location settings and the native platform settings.
    /// </summary>
    public interface ISmartLocationService
    {
        /// <summary>
        /// Reports whether the location service has been set up. Callers can check it before
        /// relying on the position returned by GetLastPosition.
        /// </summary>
        bool IsInitialized { get; }
        /// <summary>
        /// Current state of activity detection. It is exposed read-only, so callers cannot set it
        /// through this interface.
        /// </summary>
        ActivityStatus ActivityStatus { get; }

        /// <summary>
        ///     Gets or sets the provider.
        /// </summary>
        LocationProvider Provider { get; set; }

        /// <summary>
        ///     Setting used for the location service.
        /// </summary>
        Tracker.Common.Enums.Api.LocationServiceConfiguration ServiceLocationConfiguration { get; set; }

        /// <summary>
        ///     Setting used for Native Services.
        /// </summary>
        NativeLocationServiceConfiguration NativeLocationConfiguration { get; }

        /// <summary>
        /// Check if activity recognition service is available.
        /// </summary>
        bool ActivityRecognitionIsAvailable { get; }

        /// <summary>
        ///     Gets the location asynchronous.
        /// </summary>
        /// <returns></returns>
        Task<bool> InitLocationAsync();

        /// <summary>
        /// Stop location service
        /// </summary>
        /// <returns></returns>
        bool StopLocation();

        /// <summary>
        ///     Refreshes the location service status.
        ///     Use for background -> foreground app trigger.
        /// </summary>
        void RefreshStatus();

        /// <summary>
        ///     Gets the last position.
        /// </summary>
        /// <returns></returns>
        GpsData GetLastPosition();
    }
}
