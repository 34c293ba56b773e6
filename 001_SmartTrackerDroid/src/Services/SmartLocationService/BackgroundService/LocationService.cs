namespace SmartTracker.Droid.Services.SmartLocationService.BackgroundService
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Android.App;
    using Android.Content;
    using Android.Locations;
    using Android.Gms.Location;
    using Android.OS;
    using Android.Support.V4.Content;
    using Common;
    using Enums;
    using Helpers.Location;
    using Models;
    using SmartTracker.Droid.Services.SmartLocationService.ActivityDetection;
    using Tracker.Common.Enums.Api;

    /// <summary>
    /// Background service that holds the device's location state: the last location, the detected
    /// activity, the provider in use and the GPS configuration. SmartLocationService binds to it and
    /// observes these properties, so each change raises PropertyChanged. It asks the device for
    /// fixes as the configuration chosen from the app setting, activity, speed and battery says,
    /// and for activity updates, which come back through DetectedActivitiesIntentService.
    /// </summary>
    [Service(Exported = false)]
    public class LocationService : Service, INotifyPropertyChanged, ILocationListener
    {
        private LocationManager locationManager;
        private PendingIntent activityIntent;
        private ActivityDetectorBroadcastReceiver activityReceiver;

        private LocationServiceConfiguration locationConfiguration;
        private Location lastLocation;
        private ActivityStatus activityStatus;
        private LocationProvider providerSetted;
        private NativeLocationServiceConfiguration configurationGps;

        public event PropertyChangedEventHandler PropertyChanged;

        public LocationServiceConfiguration LocationConfiguration
        {
            get { return this.locationConfiguration; }
            set
            {
                this.SetProperty(ref this.locationConfiguration, value);
                this.ApplyConfiguration(true);
            }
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

        public override void OnCreate()
        {
            base.OnCreate();
            this.locationManager = (LocationManager)this.GetSystemService(Context.LocationService);
            this.activityReceiver = new ActivityDetectorBroadcastReceiver { OnReceiveImpl = (context, intent) => this.OnActivityDetected(intent) };
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(this.activityReceiver, new IntentFilter("DetectedActivityBroadcast"));
            this.activityIntent = PendingIntent.GetService(this, 0, new Intent(this, typeof(DetectedActivitiesIntentService)), PendingIntentFlags.UpdateCurrent);
            ActivityRecognition.GetClient(this).RequestActivityUpdatesAsync(CommonsSettings.GPS_CONFIGURATION_PARAMS.DetectionIntervalMillis, this.activityIntent);
        }

        /// <summary>
        /// Each start (app start, a saved location setting) requests the fixes anew with the
        /// configuration saved now.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            this.LocationConfiguration = CommonsSettings.APP_CONFIGURATION_PARAMS.LocationConfiguration;
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            this.locationManager.RemoveUpdates(this);
            ActivityRecognition.GetClient(this).RemoveActivityUpdatesAsync(this.activityIntent);
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(this.activityReceiver);
            base.OnDestroy();
        }

        public void OnLocationChanged(Location location)
        {
            this.LastLocation = location;
            this.ApplyConfiguration(false);
        }

        /// <summary>
        /// A failed detection carries no activity; tilting or an unknown activity keeps the last one.
        /// </summary>
        private void OnActivityDetected(Intent intent)
        {
            switch ((intent.GetParcelableExtra("FirstDetectedActivities") as DetectedActivity)?.Type)
            {
                case DetectedActivity.InVehicle:
                    this.ActivityStatus = ActivityStatus.Driving;
                    break;
                case DetectedActivity.OnBicycle:
                case DetectedActivity.OnFoot:
                case DetectedActivity.Walking:
                case DetectedActivity.Running:
                    this.ActivityStatus = ActivityStatus.Walking;
                    break;
                case DetectedActivity.Still:
                    this.ActivityStatus = ActivityStatus.Stopped;
                    break;
                default:
                    return;
            }
            this.ApplyConfiguration(false);
        }

        /// <summary>
        /// Requests fixes from the configured provider at the chosen configuration's interval and
        /// distance, when the choice changed or a restart asks for it.
        /// </summary>
        private void ApplyConfiguration(bool restart)
        {
            var parameters = CommonsSettings.GPS_CONFIGURATION_PARAMS;
            var configuration = SmartLocationHelper.ChooseConfiguration(this.LocationConfiguration, parameters, this.ActivityStatus,
                SmartLocationHelper.MsToKmh(this.LastLocation?.Speed ?? 0), App.BatteryService?.GetBatteryStatus() ?? 100);
            if (!restart && configuration == this.ConfigurationGps)
            {
                return;
            }

            this.ConfigurationGps = configuration;
            this.ProviderSetted = parameters.LocationProvider;
            var (milliseconds, meters) = SmartLocationHelper.Interval(parameters, configuration);
            this.locationManager.RequestLocationUpdates(this.ProviderSetted == LocationProvider.Network ? LocationManager.NetworkProvider : LocationManager.GpsProvider, milliseconds, meters, this);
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
