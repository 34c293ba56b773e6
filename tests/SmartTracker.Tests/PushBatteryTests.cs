// Job: push notifications and battery events; rules: how a push's command is read, and the notifications' ids.
using System;
using System.Linq;
using Android;
using Android.Content;
using Plugin.Battery;
using Plugin.Battery.Abstractions;
using SmartTracker.Common;
using SmartTracker.Models;
using Xunit;
using Device = SmartTracker.Host.Device;
using static SmartTracker.Tests.TrackerTests;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class PushBatteryTests
    {
        /// <summary>A push as GCM delivers it to the app's receiver, on the main thread.</summary>
        static void Push(Intent intent) => Device.OnMain(() => AndroidDevice.SendBroadcast(intent));

        static Intent Message(string extra, string value) => new Intent(Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE).PutExtra(extra, value);

        [Fact]
        public void APushMessagePostsItsNotificationAndTheNextOneTakesItsPlace()
        {
            LogIn();

            Push(Message("msg", "Fuel the van before noon"));
            Assert.Equal("Fuel the van before noon", AndroidDevice.Notifications[1].Text);

            // Each push is handled by a new service, whose ids start again at 1.
            Push(Message("msg", "Back at the depot by six"));
            Assert.Equal("Back at the depot by six", AndroidDevice.Notifications[1].Text);
            Assert.DoesNotContain(AndroidDevice.Notifications.Values, n => n.Text == "Fuel the van before noon");
        }

        [Fact]
        public void ARegisteredDeviceIsOnTheHubForItsPushes()
        {
            var id = "registration-" + Guid.NewGuid().ToString("N");

            Push(new Intent(Gcm.Client.Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK).PutExtra(Gcm.Client.Constants.EXTRA_REGISTRATION_ID, id));

            Assert.True(Eventually(() => ByteSmith.WindowsAzure.Messaging.NotificationHub.Registrations.Contains(id)));
        }

        [Fact]
        public void APushCommandForThePositionSendsTheCurrentPosition()
        {
            LogIn();
            Device.OnMain(() => { AndroidDevice.ReportLocation(40.9429, -4.1088, 10); return 0; });
            Assert.True(Eventually(() => CurrentGeoposition.CurrentStaticLocation.Latitude == 40.9429));
            var since = DateTime.UtcNow;

            Push(Message(DefaultInfo.PushCommandTypeParemeter, "4"));

            Assert.True(Eventually(() => Frames("positionRequest", since).Any(f => (double)f["latitude"] == 40.9429 && (double)f["longitude"] == -4.1088)));
        }

        [Fact]
        public void ACommandIsReadOnlyWithoutATextAndMustBeANumber()
        {
            LogIn();

            Push(Message("msg", "Call the office").PutExtra(DefaultInfo.PushCommandTypeParemeter, "x"));
            Assert.Equal("Call the office", AndroidDevice.Notifications[1].Text);

            Assert.Throws<FormatException>(() => Push(Message(DefaultInfo.PushCommandTypeParemeter, "x")));
        }

        [Fact]
        public void PluggingAndUnpluggingTheChargerReachTheGatewayWithTheBattery()
        {
            LogIn();
            var battery = (BatteryImplementation)CrossBattery.Current;
            void Change(int level, BatteryStatus status, PowerSource source) => Device.OnMain(() => { battery.Change(level, status, source); return 0; });
            var since = DateTime.UtcNow;
            try
            {
                Change(64, BatteryStatus.Discharging, PowerSource.Battery);
                Change(65, BatteryStatus.Charging, PowerSource.Ac);
                Assert.True(Eventually(() => Frames("chargeOn", since).Any(f => (int)f["battery"] == 65 && (string)f["charging"] == "charging")));

                Change(65, BatteryStatus.Discharging, PowerSource.Battery);
                Assert.True(Eventually(() => Frames("chargeOff", since).Any(f => (int)f["battery"] == 65 && (string)f["charging"] == "discharging")));
            }
            finally
            {
                Change(80, BatteryStatus.Discharging, PowerSource.Battery);
            }
        }
    }
}
