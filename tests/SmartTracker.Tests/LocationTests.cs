// Job: background location with activity detection (001); rules: the configuration chosen for the fixes, and the device's m/s taken as km/h.
using System;
using System.Linq;
using Android;
using SmartTracker.Common;
using SmartTracker.Droid.Services.SmartLocationService.BackgroundService;
using SmartTracker.Enums;
using SmartTracker.Helpers.Location;
using SmartTracker.Models.Configurations;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models.Configurations;
using Xunit;
using static SmartTracker.Tests.TrackerTests;
using Device = SmartTracker.Host.Device;
using Native = SmartTracker.Enums.NativeLocationServiceConfiguration;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class LocationTests
    {
        [Fact]
        public void PositionsAndActivityChangeReachTheStatusTabAndTheGateway()
        {
            if (Device.Showing.Contains("SettingsAppView"))
                Device.Back();
            if (!Device.WaitFor("TrackerStatusTabView", TimeSpan.FromSeconds(2)))
            {
                LogIn();
                Device.Tap("trackerItem");
                Assert.True(Device.WaitFor("TrackerStatusTabView", TimeSpan.FromSeconds(10)));
            }
            if (!App.SmartLocation.IsInitialized)
                Device.OnMain(() => App.SmartLocation.InitLocationAsync());
            Assert.True(Eventually(() => App.SmartLocation.IsInitialized));
            var since = DateTime.UtcNow;

            AndroidDevice.ReportActivity("Still");
            AndroidDevice.ReportActivity("InVehicle");
            Assert.True(Eventually(() => Device.Screen().Contains("ImgActivity: act_car.png")), Device.Screen());
            AndroidDevice.ReportLocation(40.4168, -3.7038, 10);
            Assert.True(Eventually(() => Device.Screen().Contains("LblSpeed: 36")), Device.Screen());
            AndroidDevice.ReportLocation(40.4268, -3.7038, 20);
            Assert.True(Eventually(() => Device.Screen().Contains("LblSpeed: 72")), Device.Screen());

            Assert.True(Eventually(() => Frames("position", since).Count(f => (double)f["longitude"] == -3.7038) == 2));
            Assert.Equal(new[] { 36.0, 72.0 }, Frames("position", since).Where(f => (double)f["longitude"] == -3.7038).Select(f => (double)f["speed"]));
            Assert.True(Eventually(() => Frames("activityChanged", since).Any(f => (string)f["eventValue"] == "Driving")));

            // With miles chosen, 72 km/h shows as 44 mph.
            var user = CommonsSettings.USER_CONFIGURATION_PARAMS;
            try
            {
                CommonsSettings.USER_CONFIGURATION_PARAMS = new UserConfigurationParams { Distance = Tracker.Common.Enums.Units.DistanceUnits.Miles };
                AndroidDevice.ReportLocation(40.4368, -3.7038, 20);
                Assert.True(Eventually(() => Device.Screen().Contains("LblSpeed: 44")), Device.Screen());
            }
            finally
            {
                CommonsSettings.USER_CONFIGURATION_PARAMS = user;
            }
        }

        [Fact]
        public void SettingBatteryActivityAndSpeedChooseTheConfiguration()
        {
            var parameters = GpsConfigurationParams.CreateDefault();
            Native Choose(LocationServiceConfiguration setting, ActivityStatus activity, double kmh = 0, int battery = 80) =>
                SmartLocationHelper.ChooseConfiguration(setting, parameters, activity, kmh, battery);

            Assert.Equal(Native.LowBattery, Choose(LocationServiceConfiguration.High, ActivityStatus.Driving, 100, parameters.LimitForLowBatteryMode));
            Assert.Equal(Native.LowBattery, Choose(LocationServiceConfiguration.Low, ActivityStatus.Driving, 100));
            Assert.Equal(Native.FastDriving, Choose(LocationServiceConfiguration.High, ActivityStatus.Stopped));
            Assert.Equal(Native.Custom, Choose(LocationServiceConfiguration.Custom, ActivityStatus.Driving));
            Assert.Equal(Native.Walking, Choose(LocationServiceConfiguration.Default, ActivityStatus.Walking));
            Assert.Equal(Native.Stopped, Choose(LocationServiceConfiguration.Default, ActivityStatus.Stopped));
            Assert.Equal(Native.SlowDriving, Choose(LocationServiceConfiguration.Default, ActivityStatus.Unknown));
            parameters.UseActivityRecognition = true;
            Assert.Equal(Native.Stopped, Choose(LocationServiceConfiguration.Custom, ActivityStatus.Stopped));
        }

        [Fact]
        public void DeviceSpeedInMetresPerSecondIsComparedInKilometresPerHour()
        {
            CommonsSettings.GPS_CONFIGURATION_PARAMS ??= GpsConfigurationParams.CreateDefault();
            CommonsSettings.APP_CONFIGURATION_PARAMS ??= AppConfigurationParams.CreateDefault();
            var fast = CommonsSettings.GPS_CONFIGURATION_PARAMS.SpeedForFastDriving / 3.6;
            var service = new LocationService();
            service.OnCreate();
            try
            {
                service.LocationConfiguration = LocationServiceConfiguration.Default;
                service.ActivityStatus = ActivityStatus.Driving;

                service.OnLocationChanged(new Android.Locations.Location("gps") { Speed = (float)fast - 0.5f });
                Assert.Equal(Native.SlowDriving, service.ConfigurationGps);
                service.OnLocationChanged(new Android.Locations.Location("gps") { Speed = (float)fast + 0.5f });
                Assert.Equal(Native.FastDriving, service.ConfigurationGps);
            }
            finally
            {
                service.OnDestroy();
            }
        }
    }
}
