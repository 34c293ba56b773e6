// Job: user, app and location settings; rules: what SettingsDetailViewModel refuses, with its message, and how it saves a GPS value.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using SmartTracker.Common;
using SmartTracker.Models.Configurations;
using SmartTracker.Services;
using SmartTracker.ViewModels.Settings;
using Tracker.Common.Enums.Settings;
using Tracker.Common.Enums.Units;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Services;
using Xunit;
using static SmartTracker.Tests.TrackerTests;
using Device = SmartTracker.Host.Device;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        readonly List<string> calls = new List<string>();

        [Fact]
        public void DistanceUnitAndGpsValueAreSavedAndTheGpsValueOutlivesARestart()
        {
            LogIn();
            var user = CommonsSettings.USER_CONFIGURATION_PARAMS;
            try
            {
                Assert.Null(Device.Tap("StackUserName"));
                Assert.True(Device.WaitFor("SettingsUserView", TimeSpan.FromSeconds(10)));
                Assert.Null(Device.Tap("CellDistanceUnits"));
                Assert.True(Device.WaitFor("SettingsDetailView", TimeSpan.FromSeconds(10)));
                Assert.Null(Device.Tap("PickerOptions", 1));
                Assert.Null(Device.Tap("BtnSend"));
                Assert.True(Eventually(() => !Device.Showing.Contains("SettingsDetailView") && Device.Screen().Contains("CellDistanceUnits: Miles")), Device.Screen());
                Assert.Equal(DistanceUnits.Miles, CommonsSettings.USER_CONFIGURATION_PARAMS.Distance);

                // The tracker's Settings item: the Custom location configuration, then its distance.
                Device.Tap("BtnNavigateToHome");
                Assert.True(Device.WaitFor("HomeView", TimeSpan.FromSeconds(10)));
                Assert.Null(Device.Tap("trackerItem"));
                Assert.True(Device.WaitFor("TrackerStatusTabView", TimeSpan.FromSeconds(10)));
                Assert.Null(Device.Tap("settingsItem"));
                Assert.True(Device.WaitFor("SettingsAppView", TimeSpan.FromSeconds(10)));
                Assert.Null(Device.Tap("CellLocationConfiguration"));
                Assert.True(Device.WaitFor("SettingsLocationView", TimeSpan.FromSeconds(10)));
                Assert.Null(Device.Tap("GridCustomConfiguration"));
                Thread.Sleep(1000); // the choice is taken when its 250 ms animation ends
                Assert.Null(Device.Tap("BtnSend"));
                Assert.True(Eventually(() => Device.Screen().Contains("CellCustomMeters:")), Device.Screen());
                Assert.Null(Device.Tap("CellCustomMeters"));
                Assert.True(Device.WaitFor("SettingsDetailView", TimeSpan.FromSeconds(10)));
                Assert.Null(Device.Type("TxtInputText", "35"));
                Assert.Null(Device.Tap("BtnSend"));
                Assert.True(Eventually(() => !Device.Showing.Contains("SettingsDetailView") && Device.Screen().Contains("CellCustomMeters: 35")), Device.Screen());

                var restarted = RestartAndShowAppSettings();
                Assert.Contains("CellLocationConfiguration: Custom", restarted);
                Assert.Contains("CellCustomMeters: 35", restarted);
            }
            finally
            {
                if (Device.Showing.Contains("SettingsAppView"))
                    Device.Back();
                CommonsSettings.USER_CONFIGURATION_PARAMS = user;
                CustomDependencyService.Instance.Get<ISettingsService>().AddOrUpdateValueForGroup("UserConfiguration", user);
            }
        }

        /// <summary>The app started again as a new process over a copy of the stored data; gives its app settings page.</summary>
        static string RestartAndShowAppSettings()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            var copy = Path.Combine(Path.GetTempPath(), "smarttracker-restart-" + Guid.NewGuid().ToString("N"));
            foreach (var variable in new[] { "SMARTTRACKER_DATA", "XDG_DATA_HOME", "XDG_CONFIG_HOME" })
            {
                var from = Environment.GetEnvironmentVariable(variable);
                foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                {
                    var to = Path.Combine(copy, variable, Path.GetRelativePath(from, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(file, to);
                }
                start.Environment[variable] = Path.Combine(copy, variable);
            }
            var output = new StringBuilder();
            using var host = Process.Start(start);
            host.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            host.ErrorDataReceived += (s, e) => { };
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();
            bool Shows(string text) => Eventually(() => { lock (output) return output.ToString().Contains(text); }, 60);
            try
            {
                Assert.True(Shows("page: HomeView") || output.ToString().Contains("page: Tracker"), output.ToString());
                if (!output.ToString().Contains("page: Tracker"))
                    host.StandardInput.WriteLine("tap trackerItem");
                Assert.True(Shows("page: TrackerStatusTabView"), output.ToString());
                host.StandardInput.WriteLine("tap settingsItem");
                Assert.True(Shows("page: SettingsAppView"), output.ToString());
                host.StandardInput.WriteLine("screen");
                Assert.True(Shows("CellCustomMeters:"), output.ToString());
                lock (output) return output.ToString();
            }
            finally
            {
                host.Kill(true);
                host.WaitForExit();
                Directory.Delete(copy, true);
            }
        }

        SettingsDetailViewModel Detail(SettingsNavigationType type)
        {
            var services = new FakeServices();
            Func<MethodInfo, object[], object> record = (m, a) => { lock (calls) calls.Add(m.Name); return null; };
            services.Map[typeof(ILocalizationService)] = Fake.Of<ILocalizationService>((m, a) => m.Name == "GetText" ? a[0] : null);
            services.Map[typeof(IReactiveNavigationService)] = Fake.Of<IReactiveNavigationService>(record);
            services.Map[typeof(IPersistanceService)] = Fake.Of<IPersistanceService>(record);
            services.Map[typeof(ISmartLocationService)] = Fake.Of<ISmartLocationService>(record);
            return new SettingsDetailViewModel(services) { TypeDetail = type };
        }

        /// <summary>Touches Send and gives the message shown (it stays 2.5 s).</summary>
        static string Send(SettingsDetailViewModel detail)
        {
            detail.SendCommand.Execute().Subscribe(_ => { }, _ => { });
            for (var i = 0; i < 50 && detail.Notification == null; i++)
                Thread.Sleep(20);
            return detail.Notification;
        }

        [Fact]
        public void EmptyTextIsRefused()
        {
            var detail = Detail(SettingsNavigationType.Input);
            detail.TextForInput = " ";

            Assert.Equal("NotificationEmptyFields", Send(detail));
            Assert.True(detail.ErrorResult);
        }

        [Fact]
        public void GpsValueMustBeANumber()
        {
            var detail = Detail(SettingsNavigationType.InputGpsConfiguration);
            detail.OptionSelected = nameof(GpsConfigurationParams.WalkingStatusMeters);
            detail.TextForInput = "ten";

            Assert.Equal("NotANumber", Send(detail));
            Assert.DoesNotContain("SaveAsync", calls);
        }

        [Fact]
        public void NewPasswordMustBeRepeatedExactly()
        {
            var detail = Detail(SettingsNavigationType.Password);
            detail.CurrentPassword = "Driver#2025";
            detail.NewPassword = "Secret#1";
            detail.RepeatPassword = "secret#1";

            Assert.Equal("NotificationNewPasswordIsWrong", Send(detail));
        }

        [Fact]
        public void OptionNotOfferedIsRefused()
        {
            var detail = Detail(SettingsNavigationType.PopUp);
            detail.OptionName = "Distance";
            detail.Options = new ObservableCollection<string> { "Km", "Miles" };
            detail.OptionSelected = "Yards";

            Assert.Equal("NotificationSettingsKo", Send(detail));
        }

        [Fact]
        public void GpsSecondsAreKeptAsMillisecondsThenLocationRestarts()
        {
            var saved = CommonsSettings.GPS_CONFIGURATION_PARAMS;
            CommonsSettings.GPS_CONFIGURATION_PARAMS = GpsConfigurationParams.CreateDefault();
            try
            {
                var detail = Detail(SettingsNavigationType.InputGpsConfiguration);
                detail.OptionSelected = nameof(GpsConfigurationParams.CustomConfigurationMilliseconds);
                detail.TextForInput = "7";

                Assert.Equal("NotificationSettingsOk", Send(detail));
                Assert.Equal(7000, CommonsSettings.GPS_CONFIGURATION_PARAMS.CustomConfigurationMilliseconds);
                Assert.Equal(new[] { "SaveAsync", "InitLocationAsync" }, calls);
            }
            finally
            {
                CommonsSettings.GPS_CONFIGURATION_PARAMS = saved;
            }
        }
    }
}
