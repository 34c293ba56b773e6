namespace SmartTracker.Droid.Services.SmartLocationService
{
    using System;
    using Android.Content;
    using Android.OS;
    using SmartTracker.Droid.Services.SmartLocationService.BackgroundService;
    using SmartTracker.Droid.Services.SmartLocationService.EventDataManager;

    /// <summary>
    /// Connection to the bound LocationService. It keeps the binder the service returns, so the
    /// service is reachable through Binder.Service once connected.
    /// </summary>
    public class LocationServiceConnection : Java.Lang.Object, IServiceConnection
    {
        public event EventHandler<ServiceConnectedEventArgs> ServiceConnected = delegate { };

        public LocationServiceConnection(LocationServiceBinder binder)
        {
            this.Binder = binder;
        }

        public LocationServiceBinder Binder { get; private set; }

        /// <summary>
        /// Only a binder of the in-process LocationServiceBinder type is accepted.
        /// </summary>
        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            var serviceBinder = service as LocationServiceBinder;
            if (serviceBinder != null)
            {
                this.Binder = serviceBinder;
                this.Binder.IsBound = true;
                this.ServiceConnected(this, new ServiceConnectedEventArgs() { Binder = service });
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            if (this.Binder != null)
            {
                this.Binder.IsBound = false;
            }
        }
    }
}
