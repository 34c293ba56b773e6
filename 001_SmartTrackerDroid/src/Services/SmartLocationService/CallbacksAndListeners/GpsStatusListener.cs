/*
 * Android GPS status listener that only logs the name of each status event, and does nothing when
 * App.LogService is null.
 */
namespace SmartTracker.Droid.Services.SmartLocationService.CallbacksAndListeners
{
    using Android.Locations;
    using Android.OS;
    using Android.Runtime;
    
    public class GpsStatusListener : Java.Lang.Object, GpsStatus.IListener
    {
        public void OnGpsStatusChanged([GeneratedEnum] GpsEvent e)
        {
            App.LogService?.Info("GpsStatus changed to: " + e.ToString());
        }
    }
}
