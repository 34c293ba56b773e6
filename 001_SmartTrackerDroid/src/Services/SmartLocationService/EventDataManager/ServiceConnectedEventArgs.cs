namespace SmartTracker.Droid.Services.SmartLocationService.EventDataManager
{
    using System;
    using Android.OS;

    /// <summary>
    /// Data of a connection's ServiceConnected event: the binder the service returned.
    /// </summary>
    public class ServiceConnectedEventArgs : EventArgs
    {
        public IBinder Binder { get; set; }
    }
}
