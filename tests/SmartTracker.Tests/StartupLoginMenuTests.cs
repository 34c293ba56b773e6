// Jobs: the start picks the app's mode from the served device config; log in and log out; the side menu. Rules: config fallback, saved copy, version clean-up, rejected login, menu flags.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using Android;
using Refit;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Services;
using SmartTracker.Views.ExtendedSplash;
using SmartTracker.Views.Login;
using SmartTracker.Views.Master;
using SmartTracker.Views.Tracker;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models;
using Tracker.Common.Models.Api;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xunit;
using Device = SmartTracker.Host.Device;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class StartupLoginMenuTests
    {
        const string ConfigUrl = "https://www.portal.example/outbound/device/1.0/config";
        static readonly HttpClient Portal = new HttpClient();
        static ISettingsService Settings => CustomDependencyService.Instance.Get<ISettingsService>();
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

        /// <summary>Waits until no splash is on the screen (an earlier start has picked its page).</summary>
        static void Settle() => Assert.True(TrackerTests.Eventually(() =>
        {
            TrackerTests.CloseDialog();
            return Device.Showing.Count > 0 && !Device.Showing.Contains("ExtendedSplashView");
        }, 60));

        /// <summary>
        /// The app starts again from its splash, as a new launch does (its dialogs answered); gives the pages shown until it
        /// picked one. The splash picks after its 5 s wait, so a page that an earlier screen puts up sooner is not its pick.
        /// </summary>
        static List<string> Relaunch()
        {
            Settle();
            var before = Device.PagesShown.Count;
            var picked = DateTime.UtcNow.AddSeconds(6);
            Device.OnMain(() => Application.Current.MainPage = new ExtendedSplashView());
            Assert.True(TrackerTests.Eventually(() =>
            {
                TrackerTests.CloseDialog();
                return Device.PagesShown.Skip(before).Contains("ExtendedSplashView") && !Device.Showing.Contains("ExtendedSplashView") && DateTime.UtcNow > picked;
            }, 30));
            Thread.Sleep(300);
            return Device.PagesShown.Skip(before).ToList();
        }

        /// <summary>The device config the server serves from now on ("null": none).</summary>
        static void Serve(string config) => Portal.PutAsync(ConfigUrl, new StringContent(config)).Result.EnsureSuccessStatusCode();

        /// <summary>Runs the action with another served config, then serves the first one again and starts the app with it.</summary>
        static void WithConfig(string config, Action action)
        {
            Settle();
            var served = Portal.GetStringAsync(ConfigUrl).Result;
            try
            {
                Serve(config);
                action();
            }
            finally
            {
                Serve(served);
                Relaunch();
            }
        }

        static double Opacity(string image) => Device.OnMain(() => AndroidDevice.ShownPages.OfType<LoginView>().Last().FindByName<Image>(image).Opacity);

        [Fact]
        public void DriverConfigAsksForLoginThenTheSavedLoginOpensHomeUntilLogout()
        {
            Settle();
            Settings.SecureStoreRemove("LoginData");
            Settings.AddOrUpdateValueForGroup("AppVersion", "0.9.0");
            Settings.AddOrUpdateValueForGroup("AppConfigurationV2", "old");

            Assert.Equal(new[] { "ExtendedSplashView", "LoginView" }, Relaunch());
            Assert.Equal(AppModeEnum.Driver, CommonsSettings.CurrentAppMode);
            Assert.True(Settings.GetValueOrDefaultForGroup<ConfigDeviceModel>("DeviceSetupV1").MessagingModeEnabled);
            // An update clears the old settings and records the version.
            Assert.Null(Settings.GetValueOrDefaultForGroup<string>("AppConfigurationV2"));
            var version = CustomDependencyService.Instance.Get<ISystemService>().GetVersion();
            Assert.Equal(version, Settings.GetValueOrDefaultForGroup<string>("AppVersion"));

            Device.Type("EntryUser", "driver");
            Assert.Equal("BtnDoLoginWithText is disabled", Device.Tap("BtnDoLoginWithText"));
            Device.Type("EntryPassword", "Wrong#2025");
            Assert.Null(Device.Tap("BtnDoLoginWithText"));
            Assert.True(TrackerTests.Eventually(() => Device.Screen().Contains("BtnDoLoginWithText: " + Localization.GetText("LoginDoLoginError"))));
            Assert.True(TrackerTests.Eventually(() => Opacity("ImagePassNotValidated") == 1 && Opacity("ImagePassValidated") == 0));
            Assert.Contains("LoginView", Device.Showing);
            Assert.Null(Settings.SecureStoreRead<LoginData>("LoginData"));

            Device.Type("EntryPassword", "Driver#2025");
            Assert.True(TrackerTests.Eventually(() => Opacity("ImagePassNotValidated") == 0));
            Assert.Null(Device.Tap("BtnDoLoginWithText"));
            Assert.True(Device.WaitFor("HomeView", Wait));
            Assert.Contains("MasterView", Device.Showing);
            Assert.Equal("driver", Settings.SecureStoreRead<LoginData>("LoginData").User);
            Assert.Equal("Dana Driver", Settings.GetValueOrDefaultForGroup<UserConfigurationParams>("UserConfiguration").Name);

            // The next start: the saved login opens Home; the same version keeps the settings.
            Settings.AddOrUpdateValueForGroup("AppConfigurationV2", "old");
            var shown = Relaunch();
            Assert.DoesNotContain("LoginView", shown);
            Assert.Contains("HomeView", shown);
            Assert.Equal("old", Settings.GetValueOrDefaultForGroup<string>("AppConfigurationV2"));
            Settings.RemoveValueForGroup("AppConfigurationV2");

            Assert.Null(Device.Tap("BtnLogOut"));
            Assert.True(Device.WaitFor("LoginView", Wait));
            Assert.Null(Settings.SecureStoreRead<LoginData>("LoginData"));
            Assert.False(CommonsSettings.IS_USER_LOGGED);
            Assert.Null(CommonsSettings.USER_CONFIGURATION_PARAMS);
        }

        [Fact]
        public void PersonalTrackerConfigOpensTheTrackerTabsWithoutLoginOrMenu() => WithConfig(
            "{\"TrackerPersonalModeEnabled\":true,\"Buttons\":[\"CheckIn\"],\"TabsToTackerView\":[\"Status\",\"Events\"]}", () =>
        {
            Assert.Equal(new[] { "ExtendedSplashView", "TrackerView", "TrackerStatusTabView" }, Relaunch());
            Assert.Equal(AppModeEnum.Tracker, CommonsSettings.CurrentAppMode);
            Assert.Null(Device.Tap("Events"));
            Assert.True(Device.WaitFor("TrackerEventsTabView", Wait));
            Assert.Equal("no Vehicle on the screen", Device.Tap("Vehicle"));
            Assert.Equal("no trackerItem on the screen", Device.Tap("trackerItem"));
        });

        [Fact]
        public void WithoutAServedConfigTheSavedOneIsUsedElseTheDefaultDriverConfig() => WithConfig("null", () =>
        {
            Settings.AddOrUpdateValueForGroup("DeviceSetupV1", new ConfigDeviceModel { TrackerDriverModeEnabled = true, MessagingModeEnabled = true });
            Relaunch();
            Assert.True(CommonsSettings.MessagingModeEnabled);

            Settings.RemoveValueForGroup("DeviceSetupV1");
            Relaunch();
            Assert.Equal(AppModeEnum.Driver, CommonsSettings.CurrentAppMode);
            Assert.True(CommonsSettings.TrackerDriverModeEnabled);
            Assert.False(CommonsSettings.MessagingModeEnabled || CommonsSettings.DebugModeEnabled || CommonsSettings.TrackerPersonalModeEnabled);
        });

        [Fact]
        public void OneTrackerTabOpensThatTabsPageAlone()
        {
            Settle();
            var (personal, driver, tabs) = (CommonsSettings.TrackerPersonalModeEnabled, CommonsSettings.TrackerDriverModeEnabled, CommonsSettings.TrackerViewTabs);
            Page before = null;
            try
            {
                var root = Device.OnMain(() =>
                {
                    before = Application.Current.MainPage;
                    (CommonsSettings.TrackerPersonalModeEnabled, CommonsSettings.TrackerDriverModeEnabled) = (true, false);
                    CommonsSettings.TrackerViewTabs = new List<TrackerViewTab> { TrackerViewTab.Vehicle };
                    CustomDependencyService.Instance.Get<ICustomAppStartService>().ConfigureStartup();
                    return ((NavigationPage)Application.Current.MainPage).RootPage;
                });
                Assert.IsType<TrackerVehicleTabView>(root);
            }
            finally
            {
                (CommonsSettings.TrackerPersonalModeEnabled, CommonsSettings.TrackerDriverModeEnabled, CommonsSettings.TrackerViewTabs) = (personal, driver, tabs);
                Device.OnMain(() => Application.Current.MainPage = before);
            }
        }

        [Fact]
        public void ALoginTheServerNoLongerTakesReturnsToTheLoginPage()
        {
            TrackerTests.LogIn();
            var api = CustomDependencyService.Instance.Get<IWebApiProvider>();
            var changed = new HttpClient { BaseAddress = new Uri("https://www.portal.example/outbound/driver/1.0") };
            changed.DefaultRequestHeaders.Add("App-Key", Tracker.Common.AppInfo.API_KEY);
            changed.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("driver:Changed#2026")));
            api.MockApis(api.ApiDeviceConfig, api.ApiDeviceEvents, RestService.For<IApiUserMethods>(changed), api.ApiViewer);

            Assert.Null(Device.Tap("BtnNavigateToGarage"));
            Assert.True(Device.WaitFor("LoginView", Wait));
            Assert.Null(Settings.SecureStoreRead<LoginData>("LoginData"));
        }

        [Fact]
        public void MenuOpensEachPageAsRootAndTheTrackerAsASeparateApp()
        {
            TrackerTests.LogIn();
            var screen = Device.Screen();
            Assert.Contains("LblUserName: Dana Driver", screen);
            Assert.Contains("LblFleetName: driver", screen);
            Assert.Contains("ImgUserImage: https://www.portal.example/images/dana.png", screen);
            Assert.Contains($"LblAppAndVersion: Release: {CustomDependencyService.Instance.Get<ISystemService>().GetVersion()}v.", screen);

            foreach (var (item, page) in new[] { ("Garage", "GarageView"), ("Trips", "TripsView"), ("Statistics", "StatisticsView"), ("Messaging", "MessagingView"), ("Log", "LogView"), ("Home", "HomeView") })
            {
                Assert.Null(Device.Tap("BtnNavigateTo" + item));
                Assert.True(Device.WaitFor(page, Wait), page);
                Assert.Equal(1, Device.OnMain(() => ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.NavigationStack.Count));
                Assert.Equal(Enum.Parse<MenuPagesEnum>("Menu" + item), CommonsSettings.CurrentRootPage);
            }
            Assert.Null(Device.Tap("RndBoxUserImage"));
            Assert.True(Device.WaitFor("SettingsUserView", Wait));
            Assert.Null(Device.Tap("BtnNavigateToHome"));
            Assert.True(Device.WaitFor("HomeView", Wait));

            Assert.Null(Device.Tap("trackerItem"));
            Assert.True(Device.WaitFor("TrackerStatusTabView", Wait));
            Assert.DoesNotContain("MasterView", Device.Showing);
            Assert.Equal(AppModeEnum.Tracker, CommonsSettings.CurrentAppMode);
            Assert.Null(Device.Tap("settingsItem"));
            Assert.True(Device.WaitFor("SettingsAppView", Wait));
            Device.Back();
            Assert.True(TrackerTests.Eventually(() => !Device.Showing.Contains("SettingsAppView") && Device.Showing.Contains("TrackerStatusTabView")));

            Assert.Null(Device.Tap("trackerItem"));
            Assert.True(Device.WaitFor("HomeView", Wait));
            Assert.Contains("MasterView", Device.Showing);
            Assert.Equal(AppModeEnum.Driver, CommonsSettings.CurrentAppMode);
        }

        [Fact]
        public void MenuItemsFollowTheModeFlags()
        {
            TrackerTests.LogIn();
            var flags = (CommonsSettings.TrackerDriverModeEnabled, CommonsSettings.GamificationModeEnabled, CommonsSettings.MessagingModeEnabled, CommonsSettings.DebugModeEnabled);
            try
            {
                var shown = Device.OnMain(() =>
                {
                    (CommonsSettings.TrackerDriverModeEnabled, CommonsSettings.GamificationModeEnabled, CommonsSettings.MessagingModeEnabled, CommonsSettings.DebugModeEnabled) = (false, true, false, false);
                    var menu = new MasterView();
                    menu.SendAppearing();
                    return new[] { "MenuHomeRow", "MenuStatisticsRow", "MenuGarageRow", "MenuTripsRow", "MenuMessagingRow" }
                        .Where(row => menu.FindByName<RowDefinition>(row).Height.Value > 0).Concat(menu.FindByName<View>("MenuLog").IsVisible ? new[] { "MenuLog" } : new string[0]).ToArray();
                });
                Assert.Equal(new[] { "MenuHomeRow", "MenuStatisticsRow" }, shown);
            }
            finally
            {
                (CommonsSettings.TrackerDriverModeEnabled, CommonsSettings.GamificationModeEnabled, CommonsSettings.MessagingModeEnabled, CommonsSettings.DebugModeEnabled) = flags;
            }
        }
    }
}
