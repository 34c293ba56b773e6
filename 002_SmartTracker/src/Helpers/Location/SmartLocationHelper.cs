using SmartTracker.Enums;
using SmartTracker.Models.Configurations;
using Tracker.Common.Enums.Api;

namespace SmartTracker.Helpers.Location
{
    public static class SmartLocationHelper
    {
        public static double MsToKmh(double metersPerSecond)
        {
            return metersPerSecond * 3.6;
        }

        /// <summary>
        /// Low, or a battery at or below its limit, saves power; High asks for the fastest fixes;
        /// Custom without activity recognition uses its own values; otherwise the activity chooses,
        /// and driving is fast from SpeedForFastDriving (km/h) on.
        /// </summary>
        public static NativeLocationServiceConfiguration ChooseConfiguration(LocationServiceConfiguration configuration, GpsConfigurationParams parameters,
            ActivityStatus activity, double speedKmh, int battery)
        {
            if (configuration == LocationServiceConfiguration.Low || battery <= parameters.LimitForLowBatteryMode)
                return NativeLocationServiceConfiguration.LowBattery;
            if (configuration == LocationServiceConfiguration.High)
                return NativeLocationServiceConfiguration.FastDriving;
            if (configuration == LocationServiceConfiguration.Custom && !parameters.UseActivityRecognition)
                return NativeLocationServiceConfiguration.Custom;
            switch (activity)
            {
                case ActivityStatus.Driving:
                    return speedKmh >= parameters.SpeedForFastDriving ? NativeLocationServiceConfiguration.FastDriving : NativeLocationServiceConfiguration.SlowDriving;
                case ActivityStatus.Walking:
                    return NativeLocationServiceConfiguration.Walking;
                case ActivityStatus.Stopped:
                    return NativeLocationServiceConfiguration.Stopped;
                default:
                    return NativeLocationServiceConfiguration.SlowDriving;
            }
        }

        /// <summary>
        /// The interval and distance between fixes of a configuration; low battery takes the stopped ones.
        /// </summary>
        public static (long Milliseconds, float Meters) Interval(GpsConfigurationParams parameters, NativeLocationServiceConfiguration configuration)
        {
            switch (configuration)
            {
                case NativeLocationServiceConfiguration.FastDriving:
                    return (parameters.FastDrivingStatusMilliseconds, parameters.FastDrivingStatusMeters);
                case NativeLocationServiceConfiguration.Walking:
                    return (parameters.WalkingStatusMilliseconds, parameters.WalkingStatusMeters);
                case NativeLocationServiceConfiguration.Stopped:
                case NativeLocationServiceConfiguration.LowBattery:
                    return (parameters.StoppedStatusMilliseconds, parameters.StoppedStatusMeters);
                case NativeLocationServiceConfiguration.Custom:
                    return (parameters.CustomConfigurationMilliseconds, parameters.CustomConfigurationMeters);
                default:
                    return (parameters.SlowDrivingStatusMilliseconds, parameters.SlowDrivingStatusMeters);
            }
        }
    }
}
