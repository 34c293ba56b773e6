// Job: the tracker pages and the request buffer; rules: the buffer's order, its save and restore, and its failed sends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Android;
using Newtonsoft.Json.Linq;
using SmartTracker.Enums;
using SmartTracker.Models;
using SmartTracker.Services;
using Xunit;
using Device = SmartTracker.Host.Device;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class TrackerTests
    {
        static readonly HttpClient Hub = new HttpClient();

        /// <summary>The frames of one event that the gateway has kept since a time.</summary>
        internal static List<JToken> Frames(string eventId, DateTime since) =>
            JArray.Parse(Hub.GetStringAsync("http://test.devicehub.example/").Result)
                .Where(f => string.Equals((string)f["eventID"], eventId, StringComparison.OrdinalIgnoreCase) && (DateTime)f["created"] >= since).ToList();

        internal static bool Eventually(Func<bool> condition, int seconds = 15)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(200);
            }
            return true;
        }

        /// <summary>Closes the dialog on the screen, if one is open, as the user's back does.</summary>
        internal static void CloseDialog()
        {
            if (Device.OnMain(() => AndroidDevice.Alerts.Count) > 0)
                Device.Back();
        }

        /// <summary>Brings the app to its menu, logging in as the driver where needed.</summary>
        internal static void LogIn()
        {
            var end = DateTime.UtcNow.AddSeconds(60);
            while (!Device.Showing.Contains("MasterView") && DateTime.UtcNow < end)
            {
                CloseDialog();
                if (Device.Showing.Contains("TrackerView"))
                    Device.Tap("trackerItem");
                else if (Device.Showing.Contains("LoginView") && Device.Type("EntryUser", "driver") == null)
                {
                    Device.Type("EntryPassword", "Driver#2025");
                    Device.Tap("BtnDoLoginWithText");
                    Device.WaitFor("MasterView", TimeSpan.FromSeconds(15));
                }
                Thread.Sleep(200);
            }
            Assert.Contains("MasterView", Device.Showing);
        }

        static void OpenTracker()
        {
            LogIn();
            Device.Tap("trackerItem");
            Assert.True(Device.WaitFor("TrackerStatusTabView", TimeSpan.FromSeconds(10)));
        }

        /// <summary>The device cannot reach the gateway while the action runs.</summary>
        static void Offline(Action action)
        {
            try
            {
                Tracker.Common.AppInfo.HTTP_PORT_DEVICE = 9;
                Assert.False(App.Connection.Check());
                action();
            }
            finally
            {
                Tracker.Common.AppInfo.HTTP_PORT_DEVICE = 0;
            }
        }

        static BufferedItem Item(EventIdEnums id, string value = null) => new BufferedItem { EventMessage = new EventMessage { EventID = id, EventValue = value, Created = DateTime.UtcNow } };

        [Fact]
        public void CheckInReachesTheGatewayAndIsListedAmongTheEvents()
        {
            OpenTracker();
            var since = DateTime.UtcNow;
            Assert.Contains("StackButtons: Check in | Photo | Panic" + Environment.NewLine, Device.Screen());

            Assert.Null(Device.Tap("BtnCheckIn"));

            Assert.True(Eventually(() => Frames("checkIn", since).Any()));
            Assert.True(Eventually(() => Device.Screen().Contains("LblStatusNetwork: Check-in sent")));
            var created = (DateTime)Frames("checkIn", since).First()["created"];
            Assert.Null(Device.Tap("Events"));
            var row = $"CheckIn | {created.ToString("d", CultureInfo.CurrentUICulture)} | {created.ToString("T", CultureInfo.CurrentUICulture)}";
            Assert.True(Eventually(() => Device.Screen().Contains(row)), Device.Screen());
        }

        [Fact]
        public void OfflineCheckInWaitsInTheBufferAndGoesOutWhenTheConnectionReturns()
        {
            OpenTracker();
            var since = DateTime.UtcNow;

            Offline(() =>
            {
                Device.Tap("BtnCheckIn");
                Assert.True(Eventually(() => RequestsBuffer.Instance.Any(i => i.EventMessage.EventID == EventIdEnums.CheckIn)));
                Assert.True(Eventually(() => Device.Screen().Contains("items waiting to be sent")));
            });
            Assert.Empty(Frames("checkIn", since));

            // The device's network check, which runs every few seconds, finds the connection back.
            Assert.True(App.Connection.Check());
            Assert.True(Eventually(() => Frames("checkIn", since).Any() && !RequestsBuffer.Instance.Any()));
        }

        [Fact]
        public void PanicsGoAheadOfTheWaitingItemsInTheOrderTheyCame()
        {
            var saved = RequestsBuffer.Instance;
            RequestsBuffer.Instance = new LinkedList<BufferedItem>();
            try
            {
                foreach (var (id, value) in new[] { (EventIdEnums.Position, "a"), (EventIdEnums.Panic, "b"), (EventIdEnums.CheckIn, "c"), (EventIdEnums.Panic, "d") })
                    RequestsBuffer.AddToBuffer(Item(id, value));

                Assert.Equal(new[] { "b", "d", "a", "c" }, RequestsBuffer.Instance.Select(i => i.EventMessage.EventValue));
                Assert.Equal(4, App.RequestBufferService.Instance.Count);
            }
            finally
            {
                RequestsBuffer.Instance = saved;
            }
        }

        [Fact]
        public void TheBufferSavedWhenTheAppSleepsIsRestoredAfterARestart()
        {
            var saved = RequestsBuffer.Instance;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), RequestsBuffer.FolderName);
            try
            {
                Offline(() =>
                {
                    RequestsBuffer.Instance = new LinkedList<BufferedItem>();
                    RequestsBuffer.AddToBuffer(Item(EventIdEnums.Position, "a"));
                    RequestsBuffer.AddToBuffer(Item(EventIdEnums.CheckIn, "b"));
                    Device.OnMain(() => { AndroidDevice.Background(Device.Activity); return 0; });
                    Assert.Single(Directory.GetFiles(folder));
                    // A later save of the same queue replaces the first.
                    Thread.Sleep(1100);
                    App.RequestBufferService.SerializeBuffer().Wait();
                    Assert.Single(Directory.GetFiles(folder));

                    // The process ends; the next start restores what was saved.
                    RequestsBuffer.Instance = new LinkedList<BufferedItem>();
                    App.RequestBufferService.RestoreBuffer().Wait();

                    Assert.Equal(new[] { "a", "b" }, RequestsBuffer.Instance.Select(i => i.EventMessage.EventValue));
                    Assert.Empty(Directory.GetFiles(folder));
                });
            }
            finally
            {
                Device.OnMain(() => { AndroidDevice.Foreground(Device.Activity); return 0; });
                RequestsBuffer.Instance = saved;
            }
        }

        [Fact]
        public void AFailedSendIsQueuedAgainButAPhotoWithoutItsFileIsDropped()
        {
            var saved = RequestsBuffer.Instance;
            RequestsBuffer.Instance = new LinkedList<BufferedItem>();
            try
            {
                Assert.True(App.Connection.Check());
                RequestsBuffer.AddToBuffer(Item(EventIdEnums.Photo));
                RequestsBuffer.AddToBuffer(Item(EventIdEnums.LogFile));

                RequestsBuffer.DequeueAsync().Wait();
                RequestsBuffer.DequeueAsync().Wait();

                Assert.Equal(new[] { EventIdEnums.LogFile }, RequestsBuffer.Instance.Select(i => i.EventMessage.EventID));

                // A drain, as after a restore, tries the rejected item once and ends, keeping it.
                App.RequestBufferService.SerializeBuffer().Wait();
                RequestsBuffer.Instance = new LinkedList<BufferedItem>();
                Assert.True(System.Threading.Tasks.Task.Run(() => App.RequestBufferService.RestoreBuffer()).Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal(new[] { EventIdEnums.LogFile }, RequestsBuffer.Instance.Select(i => i.EventMessage.EventID));
            }
            finally
            {
                RequestsBuffer.Instance = saved;
            }
        }
    }
}
