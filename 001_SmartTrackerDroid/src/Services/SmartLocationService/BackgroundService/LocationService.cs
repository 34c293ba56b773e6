namespace SmartTracker.Droid.Services.SmartLocationService.BackgroundService
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Android.App;
    using Android.Content;
    using Android.Locations;
    using Android.OS;
    using Enums;
    using Models;
    using Tracker.Common.Enums.Api;

    /// <summary>
    /// Background service that holds the device's location state: the last location, the detected
    /// activity, the provider in use and the GPS configuration. SmartLocationService binds to it and
    /// observes these properties, so each change raises PropertyChanged.
    /// </summary>
    [Service(Exported = false)]
    public class LocationService : Service, INotifyPropertyChanged
    {
        private LocationServiceConfiguration locationConfiguration;
        private Location lastLocation;
        private ActivityStatus activityStatus;
        private LocationProvider providerSetted;
        private NativeLocationServiceConfiguration configurationGps;

        public event PropertyChangedEventHandler PropertyChanged;

        public LocationServiceConfiguration LocationConfiguration
        {
            get { return this.locationConfiguration; }
            set { this.SetProperty(ref this.locationConfiguration, value); }
        }

        public Location LastLocation
        {
            get { return this.lastLocation; }
            set { this.SetProperty(ref this.lastLocation, value); }
        }

        public ActivityStatus ActivityStatus
        {
            get { return this.activityStatus; }
            set { this.SetProperty(ref this.activityStatus, value); }
        }

        public LocationProvider ProviderSetted
        {
            get { return this.providerSetted; }
            set { this.SetProperty(ref this.providerSetted, value); }
        }

        public NativeLocationServiceConfiguration ConfigurationGps
        {
            get { return this.configurationGps; }
            set { this.SetProperty(ref this.configurationGps, value); }
        }

        public override IBinder OnBind(Intent intent)
        {
            return new LocationServiceBinder(this);
        }

        /// <summary>
        /// Announces the last location again, so observers read it anew.
        /// </summary>
        public void UpdateLocation()
        {
            this.OnPropertyChanged(nameof(this.LastLocation));
        }

        private void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            this.OnPropertyChanged(propertyName);
        }

        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
