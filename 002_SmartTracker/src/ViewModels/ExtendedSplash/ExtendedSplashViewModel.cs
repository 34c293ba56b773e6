/*
 * Runs app startup while the splash page shows. It waits for permissions, resolves services,
 * announces initialization and pauses five seconds. It then fetches the device configuration
 * through the base class's network wrapper. CheckConfiguration applies a fetched configuration: it
 * loads stored app, activity and location settings, saves the configuration under DeviceSetupV1,
 * copies its flags into CommonsSettings, and routes to the login flow or the tracker start.
 * Without a fetched configuration it falls back to the saved copy or a default. navigatedToLogin
 * records the route for the status bar colour on disappearing, and the stored app version decides
 * when old stored keys are removed after an update.
 */
using SmartTracker.Common;
using SmartTracker.Services;
using SmartTracker.Services.Api;
using SmartTracker.Services.DeviceTester;
using SmartTracker.Views.Login;
using System;
using System.Threading.Tasks;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models;
using Tracker.Common.Models.Api;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Xamarin.Forms;
using static SmartTracker.Util.Guard;
using SmartTracker.ViewModels.Base;
using System.Linq;
using SmartTracker.Models.Wrappers;
using System.Collections.Generic;
using SmartTracker.Models.Configurations;
using SmartTracker.Enums;
using ReactiveUI;

namespace SmartTracker.ViewModels.ExtendedSplash
{
    public class ExtendedSplashViewModel : BaseReactiveViewModel
    {
        readonly IDialogService dialogService;
        readonly IPermissionsService permissionsService;
        readonly IStatusBarService statusBarService;
        /// <summary>
        /// These fields stay null until InitializeServices runs inside AppearingAsync, so the
        /// private methods below that use them depend on that order.
        /// </summary>
        ICustomAppStartService customAppStartService;
        IWebApiProvider webApiProvider;
        ILocalizationService localizationService;
        IPersistanceService persistanceService;
        ISettingsService settingsService;
        ISmartLocationService smartLocationService;
        ISystemService systemService;
        /// <summary>
        /// DissapearingAsync picks the login colour when this is true and the navigation bar colour
        /// otherwise.
        /// </summary>
        bool navigatedToLogin;

        public ExtendedSplashViewModel() : this(CustomDependencyService.Instance)
        {
        }

        /// <summary>
        /// Starts true so the page shows as busy before AppearingAsync runs.
        /// </summary>
        private bool isBusy = true;
        public ExtendedSplashViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            dialogService = this.dependencyService.Get<IDialogService>();
            permissionsService = this.dependencyService.Get<IPermissionsService>();
            statusBarService = this.dependencyService.Get<IStatusBarService>();

            // Only Android hides the status bar here; DissapearingAsync shows it again on every
            // platform.
            if (Device.RuntimePlatform == Device.Android)
            {
                statusBarService.HideStatusBar();
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set => this.RaiseAndSetIfChanged(ref isBusy, value);
        }

        public override async Task AppearingAsync()
        {
            IsBusy = true;
            // The permission result is not used: startup goes on whether or not permissions are
            // granted, but only after the request finishes.
            await CheckAllNeededPermissions();
            InitializeServices();
            App.InitServices();
            MessagingCenter.Send<object>(App.NotificationService, CommonsSettings.MESSAGE_CENTER_APP_INITIALIZED);
            // Fixed pause, so the splash stays up at least this long before the configuration
            // request.
            await Task.Delay(TimeSpan.FromSeconds(5));

            // A null result means no connection, a token failure or any other error. CheckConfiguration
            // then takes the saved copy through CheckSavedSettings, or the default when none is saved.
            var config = (await ExecuteInternetBoundAsync(webApiProvider.ApiDeviceConfig.GetConfig()))?.Content;

            // In UI test mode the fetched configuration is ignored in favour of a fixed one with
            // every mode on, and stored keys are not cleaned.
            if (CommonsSettings.UITestModeEnabled)
            {
                await StartAppWithUITestsConfigurationAsync();
            }
            else
            {
                await CheckConfiguration(config);
                // Passes the running version; IsAnUpdate decides whether old keys are removed.
                CleanSecureStoreCache(systemService.GetVersion());
            }
        }

        public override async Task DissapearingAsync()
        {
            await base.DissapearingAsync();

            statusBarService.ShowStatusBar();
            if (navigatedToLogin)
            {
                statusBarService.ChangeColor("LoginMainBackgroundColor");
            }
            else
            {
                statusBarService.ChangeColor("NavigationBarColor");
            }

            IsBusy = false;
        }

        private void InitializeServices()
        {
            smartLocationService = dependencyService.Get<ISmartLocationService>();
            webApiProvider = dependencyService.Get<IWebApiProvider>();
            localizationService = dependencyService.Get<ILocalizationService>();
            persistanceService = dependencyService.Get<IPersistanceService>();
            settingsService = dependencyService.Get<ISettingsService>();
            customAppStartService = dependencyService.Get<ICustomAppStartService>();
            systemService = dependencyService.Get<ISystemService>();
        }

        private async Task StartAppWithUITestsConfigurationAsync()
        {
            logService.Info("StartingApp with UITests configuration.");

            var configDevice = ConfigDeviceModel.CreateDefault();
            configDevice.TrackerPersonalModeEnabled = true;
            configDevice.TrackerDriverModeEnabled = true;
            configDevice.DrivingBehaviourModeEnabled = true;
            configDevice.GamificationModeEnabled = true;
            configDevice.MessagingModeEnabled = true;
            configDevice.DebugModeEnabled = true;

            configDevice.Buttons = new List<TrackerStatusButtons> {
                TrackerStatusButtons.Reset,
                TrackerStatusButtons.StartStopTest,
                TrackerStatusButtons.ShareRoute
            };

            configDevice.TabsToTackerView = new List<TrackerViewTab> {TrackerViewTab.General,
                TrackerViewTab.Score,
                TrackerViewTab.Robbing};

            CommonsSettings.UITestModeEnabled = true;
            await CheckConfiguration(configDevice);
        }

        /// <summary>
        /// Recurses at most one level: a null config goes through CheckSavedSettings, which calls
        /// back with a saved or default config that is never null. Any exception is logged through
        /// App.LogService and not rethrown.
        /// </summary>
        private async Task CheckConfiguration(ConfigDeviceModel config)
        {
            try
            {
                if (config != null)
                {
                    subscription?.Dispose();
                    subscription = null;

                    // Order matters here: CheckSettingsAppConfiguration sets
                    // APP_CONFIGURATION_PARAMS, and CheckLocationConfiguration reads it next.
                    CheckSettingsAppConfiguration();
                    await CheckLastActivityAsync();
                    await CheckLocationConfiguration();
                    CheckNotificationInit();

                    settingsService.Init();
                    // Saved under the key that CheckSavedSettings reads, so a later start without
                    // a fetched configuration reuses this one.
                    settingsService.AddOrUpdateValueForGroup("DeviceSetupV1", config);

                    ConfigurateApplication(config);

                    // Any one of these four flags sends startup to the login flow in Driver mode.
                    // A config with only TrackerPersonalModeEnabled, or with no flag set, starts
                    // in Tracker mode with a null start page.
                    if (config.GamificationModeEnabled || config.DrivingBehaviourModeEnabled || config.MessagingModeEnabled || config.TrackerDriverModeEnabled)
                    {
                        CommonsSettings.CurrentAppMode = AppModeEnum.Driver;
                        navigatedToLogin = true;
                        await DoLoginAsync();
                    }
                    else
                    {
                        CommonsSettings.CurrentAppMode = AppModeEnum.Tracker;
                        // The route is queued to the main thread, so navigatedToLogin is set only
                        // when the queued call runs.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            navigatedToLogin = false;
                            customAppStartService.ConfigureStartup(null);
                        });
                    }
                }
                else
                {
                    navigatedToLogin = true;
                    await CheckSavedSettings();
                }
            }
            catch (Exception ex)
            {
                App.LogService.Info("Error checking configuration. Exception: " + ex.Message, ex);
            }
        }

        private void CheckNotificationInit()
        {
            // Keeps an existing NotificationService and resolves one only when none is set.
            // IsConnected is read without calling Check, so it reflects the check made during the
            // configuration request.
            App.NotificationService = App.NotificationService ?? dependencyService.Get<INotificationService>();
            if (networkConnectionChecker.IsConnected)
            {
                App.NotificationService?.Register(null, null);
            }
        }

        private async Task CheckSavedSettings()
        {
            settingsService.Init();

            // CheckConfiguration writes DeviceSetupV1 on each run with a configuration, so a first
            // start that has no configuration finds nothing here.
            var savedConfig = settingsService.GetValueOrDefaultForGroup<ConfigDeviceModel>("DeviceSetupV1");

            if (savedConfig != null)
            {
                await CheckConfiguration(savedConfig);
            }
            else
            {
                // With neither a fetched nor a saved configuration, the user is told the server is
                // unreachable and the default is applied. IsBusy is cleared here, while the other
                // paths leave that to DissapearingAsync.
                await dialogService.ShowDialogAsync(string.Empty, localizationService.GetText("NotConnectedToServer"), "OK");

                await CheckConfiguration(ConfigDeviceModel.CreateDefault());
                IsBusy = false;
            }
        }

        private void ConfigurateApplication(ConfigDeviceModel config)
        {
            try
            {
                CommonsSettings.TrackerPersonalModeEnabled = config.TrackerPersonalModeEnabled;
                CommonsSettings.TrackerDriverModeEnabled = config.TrackerDriverModeEnabled;
                CommonsSettings.DrivingBehaviourModeEnabled = config.DrivingBehaviourModeEnabled;
                CommonsSettings.GamificationModeEnabled = config.GamificationModeEnabled;
                CommonsSettings.MessagingModeEnabled = config.MessagingModeEnabled;
                CommonsSettings.DebugModeEnabled = config.DebugModeEnabled;
                // ToList copies the lists, and a null list falls back to three buttons and three
                // tabs. Flags already copied stay set if a later line throws, since the catch only
                // logs.
                CommonsSettings.TrackerStatusButtons = config.Buttons?.ToList() ?? new List<TrackerStatusButtons> { TrackerStatusButtons.Reset, TrackerStatusButtons.ShareRoute, TrackerStatusButtons.StartStopTest };
                CommonsSettings.TrackerViewTabs = config.TabsToTackerView?.ToList() ?? new List<TrackerViewTab> { TrackerViewTab.General, TrackerViewTab.Score, TrackerViewTab.Robbing };
            }
            catch (Exception ex)
            {
                logService.Error("ERROR in ConfigurateApplication.", ex);
            }
        }

        private async Task DoLoginAsync()
        {
            // Null after a sign-out has stored null here, or when nothing was saved; the login
            // page then opens directly.
            var loginData = settingsService.SecureStoreRead<LoginData>("LoginData");

            if (loginData != null)
            {
                UserConfigurationParams userConfiguration = null;

                // The wrapper swallows failures, so success is judged only by whether the lambda
                // set userConfiguration. Being offline, a token failure or any other error leaves
                // it null.
                await ExecuteInternetBoundAsync(async () =>
                {
                    userConfiguration = await webApiProvider.InitializeApis(loginData);
                });

                if (userConfiguration == null)
                {
                    navigatedToLogin = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        customAppStartService.ConfigureStartup(new LoginView());
                    });
                }
                else
                {
                    CommonsSettings.IS_USER_LOGGED = true;

                    CommonsSettings.USER_CONFIGURATION_PARAMS = userConfiguration;

                    settingsService.AddOrUpdateValueForGroup("UserConfiguration", userConfiguration);

                    CommonsSettings.CurrentAppMode = AppModeEnum.Driver;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        customAppStartService.ConfigureStartup(null);
                    });
                }
            }
            else
            {
                navigatedToLogin = true;
                // Unlike the other routes, this call is not queued to the main thread and runs on
                // the current one.
                customAppStartService.ConfigureStartup(new LoginView());
            }
        }

        /// <summary>
        /// Polls every 500 ms while another permission request is in progress, with no time limit,
        /// then requests all permissions. Exceptions are logged and give false.
        /// </summary>
        async Task<bool> CheckAllNeededPermissions()
        {
            try
            {
                while (permissionsService.IsExecuting)
                {
                    await Task.Delay(500);
                }

                logService.Info("Requesting permissions.");
                return await permissionsService.RequestAllPermission();
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
                return false;
            }
        }

        private async Task CheckLocationConfiguration()
        {
            // Keeps parameters already in memory, else the stored AppConfigurationV3, else a
            // default; on the normal path CheckSettingsAppConfiguration has just set them.
            CommonsSettings.APP_CONFIGURATION_PARAMS = CommonsSettings.APP_CONFIGURATION_PARAMS
                                                        ?? settingsService.GetValueOrDefaultForGroup<AppConfigurationParams>("AppConfigurationV3")
                                                        ?? AppConfigurationParams.CreateDefault();

            // Only the Custom location setting reads stored GPS parameters from GpsCustomParams-0,
            // with a default when nothing is stored; every other setting uses the default.
            if (CommonsSettings.APP_CONFIGURATION_PARAMS.LocationConfiguration == LocationServiceConfiguration.Custom)
            {
                CommonsSettings.GPS_CONFIGURATION_PARAMS = await persistanceService.GetOrFetchObjectAsync("GpsCustomParams-0", () =>
                                                                                                    Task.FromResult(GpsConfigurationParams.CreateDefault()));
            }
            else
            {
                CommonsSettings.GPS_CONFIGURATION_PARAMS = GpsConfigurationParams.CreateDefault();
            }

            // Starts location when either tracker mode flag is set and stops it otherwise. The
            // flags are read when the main thread runs this, and InitLocationAsync is not awaited.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (CommonsSettings.TrackerDriverModeEnabled || CommonsSettings.TrackerPersonalModeEnabled)
                {
                    smartLocationService.InitLocationAsync();
                }
                else
                {
                    smartLocationService.StopLocation();
                }
            });
        }

        private async Task CheckLastActivityAsync()
        {
            // When nothing is stored, the value falls back to ActivityStatus.Unknown.
            CommonsSettings.LAST_ACTIVITY = (await persistanceService.GetOrFetchObjectAsync("LastActivity",
                                                                                     () => Task.FromResult(new GenericWrapper<ActivityStatus>(ActivityStatus.Unknown)))).Value;
        }

        private void CheckSettingsAppConfiguration()
        {
            // A missing AppConfigurationV3 is replaced by a default that is also stored, so the
            // next start reads it instead of resetting again.
            var config = settingsService.GetValueOrDefaultForGroup<AppConfigurationParams>("AppConfigurationV3");

            if (config == null)
            {
                config = AppConfigurationParams.CreateDefault();
                App.LogService.Info("App configuration reset to default.");

                settingsService.AddOrUpdateValueForGroup("AppConfigurationV3", config);
            }

            CommonsSettings.APP_CONFIGURATION_PARAMS = config;
            App.LogService.Info("App configuration readed.");
        }

        private void CleanSecureStoreCache(string version)
        {
            try
            {
                // Removes only the keys in this list; keys used elsewhere here, such as
                // DeviceSetupV1, AppConfigurationV3, LoginData and UserConfiguration, are not in
                // it and survive an update.
                if (IsAnUpdate(version))
                {
                    settingsService.RemoveValueForGroup("DeviceSetup");
                    settingsService.RemoveValueForGroup("AppConfiguration");
                    settingsService.RemoveValueForGroup("AppConfigurationV1");
                    settingsService.RemoveValueForGroup("AppConfigurationV2");
                    settingsService.RemoveValueForGroup("LastActivity");
                    settingsService.RemoveValueForGroup("GpsConfiguration");
                    settingsService.RemoveValueForGroup("GPS_CONFIGURATION_PARAMS");
                    settingsService.RemoveValueForGroup("APP_CONFIGURATION_PARAMS");
                    settingsService.RemoveValueForGroup("device_setup");
                    settingsService.RemoveValueForGroup("user_data");
                    settingsService.SecureStoreRemove("login_data");
                }

                // The running version is stored on every call, update or not, so the next start
                // compares against it. If IsAnUpdate throws, the version is not stored.
                settingsService.AddOrUpdateValueForGroup("AppVersion", version);
            }
            catch (Exception ex)
            {
                logService.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns true when no version is stored, when the part counts differ, or when the first
        /// part that differs is larger. Examples: "4.1.0" after "4.0.9" gives true, "4.0.10" after
        /// "4.1.0" gives false, and "4.1" after "4.1.0" gives true. Parts that are not numbers
        /// throw from int.Parse.
        /// </summary>
        private bool IsAnUpdate(string version)
        {
            // A null version gives an empty list.
            var currentVersionInt = version?.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList()
                                    ?? new List<int>();

            var lastVersion = settingsService.GetValueOrDefaultForGroup<string>("AppVersion");

            if (lastVersion == null)
            {
                return true;
            }
            var lastVersionInt = lastVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList();

            // An empty current list skips this check and the loop below, so a null version with a
            // stored one gives false.
            if (currentVersionInt.Any() && (currentVersionInt.Count() != lastVersionInt.Count()))
            {
                return true;
            }

            // Counts are equal whenever this loop runs, so indexing lastVersionInt stays in range;
            // identical versions end in false.
            for (int i = 0; i < currentVersionInt.Count(); i++)
            {
                if (currentVersionInt[i] != lastVersionInt[i])
                {
                    return currentVersionInt[i] > lastVersionInt[i];
                }
            }

            return false;
        }
    }
}
