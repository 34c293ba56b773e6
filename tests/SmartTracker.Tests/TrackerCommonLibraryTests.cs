// Job: TrackerCommon used as a library by a caller of its own, against the stand-in server and on the started app's platform.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android;
using SmartTracker.Host;
using Tracker.Common.Enums.Api;
using Tracker.Common.Enums.Extensions;
using Tracker.Common.Enums.Settings;
using Tracker.Common.Extensions;
using Tracker.Common.Models;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Providers;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Tracker.Common.ViewModels.Login;
using Tracker.Common.ViewModels.Settings;
using Tracker.Common.Views.Login;
using Tracker.Common.Views.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;
using Device = SmartTracker.Host.Device;

namespace SmartTracker.Tests
{
    [Collection("App")]
    public class TrackerCommonLibraryTests
    {
        static readonly LoginData Driver = new LoginData { User = "driver", Password = "Driver#2025" };
        readonly CustomDependencyService services = CustomDependencyService.Instance;

        /// <summary>The caller's navigation, handed to the library: the master-detail root is the caller's own page.</summary>
        class CallerNavigation : AbstractNavigationService
        {
            public int RootsPushed;

            public override Task PushDeviceMapViewFromDeviceListView(Position position) => Task.CompletedTask;

            public override void PushMasterDetailAsRoot() => RootsPushed++;

            public override void PushMasterDetailAsRoot<TView, TViewModel>(Action<TViewModel> action = null) => RootsPushed++;
        }

        class CallerConfiguration : IConfigurationService
        {
            public AppConfigurationParams Saved;

            public Task<AppConfigurationParams> GetAppConfigurationAsync() => Task.FromResult(AppConfigurationParams.CreateDefault());

            public Task SaveAppConfigurationAsync(AppConfigurationParams appConfigurationParams) => Task.FromResult(Saved = appConfigurationParams);

            public Task<TrackViewerConfigurationParams> GetTrackViewerConfigurationAsync() => Task.FromResult(new TrackViewerConfigurationParams());

            public Task SaveTrackViewerConfigurationAsync(TrackViewerConfigurationParams trackViewerConfiguration) => Task.CompletedTask;
        }

        static void Until(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done());
        }

        [Fact]
        public async Task HttpProviderReadsDevicesAlertsAndSendsCommands()
        {
            // The servers and key in AppInfo are those the started app set, as a caller sets them.
            var http = new HttpProvider();

            Assert.Equal("driver", (await http.GetUserConfiguration(Driver)).Username);
            var devices = await http.GetDeviceList(Driver, 0, true);
            Assert.Equal(devices.Total, devices.Devices.Count);
            var device = (await http.GetDeviceDetail(Driver, devices.Devices[0].Id)).Device;
            Assert.Equal(devices.Devices[0].Name, device.Name);
            Assert.Equal(devices.Devices[0].ExtractDeviceStatus(), device.ExtractDeviceStatus());

            var alert = (await http.TakeAlertsList(Driver, 1, false)).Alerts.Single();
            Assert.Equal(alert.Name, (await http.GetAlertDetail(Driver, alert.Id)).Alert.Name);

            Assert.True((await http.SendMessageAsync(Driver, device.Id, "1")).Success);
            Assert.True((await http.SendMessageWithValueAsync(Driver, device.Id, "1", false)).Success);
            Assert.Null(await http.SendMessageAsync(Driver, "no-such-device", "1"));
        }

        [Fact]
        public async Task WebApiProviderOpensClearsAndMocksTheLoginApis()
        {
            var webApi = new WebApiProvider();

            Assert.Equal("Dana Driver", (await webApi.InitializeApis(Driver)).Name);
            var devices = await webApi.ApiViewer.GetDevices(2, 0, "asc");
            Assert.Equal(2, devices.Content.Devices.Count);

            webApi.ClearLoginApis();
            Assert.False(webApi.IsUserApiInitialized);
            Assert.Null(webApi.ApiViewer);

            var user = Refit.RestService.For<IApiUserMethods>("https://www.portal.example");
            webApi.MockApis(webApi.ApiDeviceConfig, webApi.ApiDeviceEvents, user, null);
            Assert.Same(user, webApi.ApiUser);
        }

        [Fact]
        public void LoginViewLogsInAndHandsTheRootToTheCallersNavigation()
        {
            TrackerTests.LogIn();
            var navigation = new CallerNavigation();
            services.Register<INavigationService>(navigation);
            services.Register<ILoginService>(new LoginService());

            Device.OnMain(() => navigation.PushModalAsync<LoginView, LoginViewModel>());
            Assert.True(Device.WaitFor("LoginView", TimeSpan.FromSeconds(5)));
            var view = Device.OnMain(() => AndroidDevice.ShownPages.OfType<LoginView>().Single());
            try
            {
                Assert.Null(Device.Type("EntryUser", "driver"));
                Device.Type("EntryPassword", "wrong");
                Device.Tap("LblPasswordTouchHere");
                Until(() => !view.ViewModel.IsValidated);
                Assert.Equal(0, navigation.RootsPushed);

                Device.Type("EntryPassword", "Driver#2025");
                Assert.True(view.ViewModel.IsValidated);
                Device.Tap("LblPasswordTouchHere");
                Until(() => navigation.RootsPushed == 1);
            }
            finally
            {
                Device.OnMain(() => navigation.PopModalAsync());
            }
        }

        [Fact]
        public void SettingsDetailViewSavesTheChosenOptionAndCloses()
        {
            TrackerTests.LogIn();
            var navigation = new CallerNavigation();
            var configuration = new CallerConfiguration();
            services.Register<INavigationService>(navigation);
            services.Register<IConfigurationService>(configuration);
            var before = Device.OnMain(() => navigation.FormsNavigation.NavigationStack.Count);

            Device.OnMain(() => navigation.PushAsync<SettingsDetailView, SettingsDetailViewModel>(vm =>
            {
                vm.TypeDetail = SettingsNavigationType.Enum;
                vm.Options = new ObservableCollection<string> { "Default", "Low", "High" };
                vm.OptionName = nameof(AppConfigurationParams.LocationConfiguration);
            }));
            Assert.True(Device.WaitFor("SettingsDetailView", TimeSpan.FromSeconds(5)));
            Device.OnMain(() =>
            {
                var form = (SettingsDetailEnumView)((ContentView)navigation.CurrentPage.FindByName("MainContent")).Content;
                form.FindByName<Picker>("PickerOptions").SelectedItem = "High";
                ((IMenuItemController)navigation.CurrentPage.FindByName<ToolbarItem>("BtnSend")).Activate();
                return 0;
            });

            Until(() => configuration.Saved != null);
            Assert.Equal(LocationServiceConfiguration.High, configuration.Saved.LocationConfiguration);
            Until(() => Device.OnMain(() => navigation.FormsNavigation.NavigationStack.Count) == before);
        }

        [Fact]
        public async Task PersistanceProviderFetchesOnlyWhatItDoesNotHold()
        {
            var persistance = new PersistanceProvider();
            var key = "library-test-" + Guid.NewGuid();
            var fetches = 0;
            Func<Task<UserConfigurationParams>> fetch = () => Task.FromResult(new UserConfigurationParams { Name = "fetched " + ++fetches });

            Assert.Equal("fetched 1", (await persistance.GetSecureStoreOrFetchObjectAsync(key, fetch)).Name);
            Assert.Equal("fetched 1", (await persistance.GetSecureStoreOrFetchObjectAsync(key, fetch)).Name);
            await persistance.SaveSecureStoreAsync(key, new UserConfigurationParams { Name = "saved" });
            Assert.Equal("saved", (await persistance.GetSecureStoreOrFetchObjectAsync(key, fetch)).Name);
            await persistance.DeleteImageFromCache(key);
            Assert.Equal("fetched 2", (await persistance.GetSecureStoreOrFetchObjectAsync(key, fetch)).Name);
        }

        [Fact]
        public async Task LogServiceWritesWhatItIsToldToItsFile()
        {
            var log = new Tracker.Common.Services.LogService.LogService();
            var line = "library-test " + Guid.NewGuid();

            log.Error(line, new ArgumentException("bad", "arg"));

            Assert.Equal(line, log.LastLogText);
            var text = "";
            for (var i = 0; i < 50 && !text.Contains("EXCEPTION PARAM NAME: arg"); i++)
                text = await log.GetFileText(false);
            Assert.Contains("|ERROR|AppLoger|" + line, text);
            Assert.Contains("EXCEPTION PARAM NAME: arg", text);
        }

        [Fact]
        public async Task PermissionsAreNotAskedTwiceAtOnce()
        {
            var permissions = new PermissionsService { IsExecuting = true };
            Assert.False(await permissions.RequestAllPermission());

            permissions.IsExecuting = false;
            Assert.True(await permissions.RequestAllPermission());
        }

        [Fact]
        public void DatesAndDistancesReadAsTheUserSeesThem()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("1h", DateTimeOffset.Now.AddMinutes(-90).TimeAgo());
            Assert.Equal("6 months", DateTimeOffset.Now.AddDays(-200).TimeAgo());
            Assert.Equal("2.5 km", 2500000d.ToKilometers(DistanceTypeUnits.Millimeter));
            Assert.Equal("1970-01-01", 86399.ToDateTimeOffset().ToString("yyyy-MM-dd"));
        }
    }
}
