using ReactiveUI;

namespace SmartTracker.Models
{
    /// <summary>
    /// The device's latest position, set by the location service and observed by the tracker views.
    /// </summary>
    public class CurrentGeoposition : ReactiveObject
    {
        private GpsData currentLocation = new GpsData();

        public static CurrentGeoposition CurrentInstance { get; } = new CurrentGeoposition();

        /// <summary>
        /// The same fix as CurrentInstance.CurrentLocation; setting it notifies its observers.
        /// </summary>
        public static GpsData CurrentStaticLocation
        {
            get => CurrentInstance.CurrentLocation;
            set => CurrentInstance.CurrentLocation = value;
        }

        /// <summary>
        /// The last fix with coordinates that went out in an event frame.
        /// </summary>
        public static GpsData PrevSendedLocation { get; set; }

        public GpsData CurrentLocation
        {
            get => currentLocation;
            set => this.RaiseAndSetIfChanged(ref currentLocation, value);
        }
    }
}
