/*
 * Connection states for the device, with Unknown as the zero default.
 */
namespace SmartTracker.Droid
{
    public enum NetworkState
    {
        Unknown = 0,
        ConnectedWifi = 1,
        ConnectedData = 2,
        Disconnected = 3
    }
}
