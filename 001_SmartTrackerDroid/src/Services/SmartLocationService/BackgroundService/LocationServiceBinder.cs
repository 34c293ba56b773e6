/*
 * Binder returned to clients that bind the background location service, giving them direct access
 * to the LocationService object it was built with.
 */
namespace SmartTracker.Droid.Services.SmartLocationService.BackgroundService
{
    using Android.OS;

    public class LocationServiceBinder : Binder
    {
        protected LocationService service;

        public LocationServiceBinder(LocationService service)
        {
            this.service = service;
        }

        public LocationService Service
        {
            get { return this.service; }
        }

        public bool IsBound { get; set; }
    }
}
