using Tracker.Common.Enums;
using Tracker.Common.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Device and app information; the version is this assembly's, as major.minor.build.
    /// </summary>
    public class SystemService : ISystemService
    {
        public void Init()
        {
        }

        public string GetVersion() => typeof(SystemService).Assembly.GetName().Version.ToString(3);

        public string GetUniqueDeviceId() => System.Environment.MachineName;

        public string GetPhoneModel() => System.Environment.MachineName;

        public string GetOSVersion() => System.Environment.OSVersion.VersionString;

        public string GetDeviceManufacturer() => System.Environment.OSVersion.Platform.ToString();

        /// <summary>
        /// There is no orientation sensor: the phone is taken as upright.
        /// </summary>
        public DeviceOrientations GetDeviceOrientation() => DeviceOrientations.Portrait;
    }
}
