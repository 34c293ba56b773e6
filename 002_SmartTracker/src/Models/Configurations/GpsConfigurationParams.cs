using SmartTracker.Enums;

namespace SmartTracker.Models.Configurations
{
    /// <summary>
    /// Location update intervals and distances for each activity, kept under "GpsCustomParams-0".
    /// </summary>
    public class GpsConfigurationParams
    {
        public LocationProvider LocationProvider { get; set; }

        public long FastDrivingStatusMilliseconds { get; set; }

        public float FastDrivingStatusMeters { get; set; }

        public long SlowDrivingStatusMilliseconds { get; set; }

        public float SlowDrivingStatusMeters { get; set; }

        public long WalkingStatusMilliseconds { get; set; }

        public float WalkingStatusMeters { get; set; }

        public long StoppedStatusMilliseconds { get; set; }

        public float StoppedStatusMeters { get; set; }

        public long CustomConfigurationMilliseconds { get; set; }

        public float CustomConfigurationMeters { get; set; }

        public int SpeedForFastDriving { get; set; }

        public int LimitForLowBatteryMode { get; set; }

        public double LimitForAccuracyMetters { get; set; }

        public int DetectionIntervalMillis { get; set; }

        public bool UseActivityRecognition { get; set; }

        public static GpsConfigurationParams CreateDefault()
        {
            return new GpsConfigurationParams
            {
                LocationProvider = LocationProvider.Gps,
                FastDrivingStatusMilliseconds = 5000,
                FastDrivingStatusMeters = 50,
                SlowDrivingStatusMilliseconds = 10000,
                SlowDrivingStatusMeters = 25,
                WalkingStatusMilliseconds = 30000,
                WalkingStatusMeters = 10,
                StoppedStatusMilliseconds = 120000,
                StoppedStatusMeters = 0,
                CustomConfigurationMilliseconds = 15000,
                CustomConfigurationMeters = 20,
                SpeedForFastDriving = 60,
                LimitForLowBatteryMode = 20,
                LimitForAccuracyMetters = 100,
                DetectionIntervalMillis = 10000
            };
        }
    }
}
