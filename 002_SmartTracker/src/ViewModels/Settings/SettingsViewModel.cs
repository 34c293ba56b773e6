using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Helpers.TimeZoneService;
using SmartTracker.Models.Configurations;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using SmartTracker.Views.Log;
using SmartTracker.Views.Settings;
using Tracker.Common.Enums.Settings;
using Tracker.Common.Enums.Units;
using Tracker.Common.Models.Configurations;
using Tracker.Common.Services;
using Xamarin.Forms;

namespace SmartTracker.ViewModels.Settings
{
    /// <summary>
    /// View model of the app settings (SettingsAppView) and user settings (SettingsUserView) pages.
    /// Values are read again on each appearing; each NavigateTo command opens the editor of one option.
    /// </summary>
    public class SettingsViewModel : BaseReactiveViewModel
    {
        private readonly IReactiveNavigationService reactiveNavigationService;
        private readonly ILocalizationService localizationService;
        private readonly IPersistanceService persistanceService;
        private readonly ISettingsService settingsService;
        private readonly ISystemService systemService;
        private readonly ISmartLocationService smartLocationService;

        private string uidDevice;
        private string appVersion;
        private string locationConfiguration;
        private string staticZoomMap;
        private string dynamicZoomMap1;
        private string dynamicZoomMap2;
        private string dynamicZoomMap3;
        private bool locationIsEnabled;
        private GpsConfigurationParams gpsConfiguration;
        private UserConfigurationParams settings;

        public SettingsViewModel() : this(CustomDependencyService.Instance)
        {
        }

        public SettingsViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            reactiveNavigationService = this.dependencyService.Get<IReactiveNavigationService>();
            localizationService = this.dependencyService.Get<ILocalizationService>();
            persistanceService = this.dependencyService.Get<IPersistanceService>();
            settingsService = this.dependencyService.Get<ISettingsService>();
            systemService = this.dependencyService.Get<ISystemService>();
            smartLocationService = this.dependencyService.Get<ISmartLocationService>();

            // App options: map zooms are typed in, GPS values are typed in seconds or metres.
            NavigateToLogCommand = ReactiveCommand.CreateFromTask(() => reactiveNavigationService.PushAsync<LogView, LogViewModel>());
            CopyIdToClipBoardCommand = ReactiveCommand.Create(() => this.dependencyService.Get<IClipboardService>().SetText(UIDDevice));
            NavigateToLocationConfigurationCommand = ReactiveCommand.CreateFromTask(() => reactiveNavigationService.PushAsync<SettingsLocationView, SettingsLocationViewModel>(
                vm => vm.SelectedConfiguration = CommonsSettings.APP_CONFIGURATION_PARAMS.LocationConfiguration));
            NavigateToProviderConfigurationCommand = Open(() => OpenDetailAsync(SettingsNavigationType.InputLocationProvider, "SettingsProvider",
                nameof(GpsConfigurationParams.LocationProvider),
                options: Enum.GetValues(typeof(LocationProvider)).Cast<LocationProvider>().Select(ProviderText),
                optionSelected: ProviderText(CommonsSettings.GPS_CONFIGURATION_PARAMS.LocationProvider)));
            NavigateToStaticZoomMapsConfigurationCommand = Open(() => OpenInputAsync("SettingsStaticZoomMap", "StaticZoomMap", StaticZoomMap, Keyboard.Numeric));
            NavigateToDynamicZoomMaps1ConfigurationCommand = Open(() => OpenInputAsync("SettingsDynamicZoomMap1", "DynamicZoomMap1", DynamicZoomMap1, Keyboard.Numeric));
            NavigateToDynamicZoomMaps2ConfigurationCommand = Open(() => OpenInputAsync("SettingsDynamicZoomMap2", "DynamicZoomMap2", DynamicZoomMap2, Keyboard.Numeric));
            NavigateToDynamicZoomMaps3ConfigurationCommand = Open(() => OpenInputAsync("SettingsDynamicZoomMap3", "DynamicZoomMap3", DynamicZoomMap3, Keyboard.Numeric));
            NavigateToFastDrivingMilisecondsCommand = OpenGps("SettingsFastDrivingSeconds", nameof(GpsConfigurationParams.FastDrivingStatusMilliseconds), () => GpsConfiguration.FastDrivingStatusMilliseconds / 1000d);
            NavigateToSlowDrivingMilisecondsCommand = OpenGps("SettingsSlowDrivingSeconds", nameof(GpsConfigurationParams.SlowDrivingStatusMilliseconds), () => GpsConfiguration.SlowDrivingStatusMilliseconds / 1000d);
            NavigateToWalkingMilisecondsCommand = OpenGps("SettingsWalkingSeconds", nameof(GpsConfigurationParams.WalkingStatusMilliseconds), () => GpsConfiguration.WalkingStatusMilliseconds / 1000d);
            NavigateToStoppedMilisecondsCommand = OpenGps("SettingsStoppedSeconds", nameof(GpsConfigurationParams.StoppedStatusMilliseconds), () => GpsConfiguration.StoppedStatusMilliseconds / 1000d);
            NavigateToFastDrivingMetersCommand = OpenGps("SettingsFastDrivingMeters", nameof(GpsConfigurationParams.FastDrivingStatusMeters), () => GpsConfiguration.FastDrivingStatusMeters);
            NavigateToSlowDrivingMetersCommand = OpenGps("SettingsSlowDrivingMeters", nameof(GpsConfigurationParams.SlowDrivingStatusMeters), () => GpsConfiguration.SlowDrivingStatusMeters);
            NavigateToWalkingMetersCommand = OpenGps("SettingsWalkingMeters", nameof(GpsConfigurationParams.WalkingStatusMeters), () => GpsConfiguration.WalkingStatusMeters);
            NavigateToStoppedMetersCommand = OpenGps("SettingsStoppedMeters", nameof(GpsConfigurationParams.StoppedStatusMeters), () => GpsConfiguration.StoppedStatusMeters);
            NavigateToSpeedToSetFastDrivingCommand = OpenGps("SettingsSpeedForFastDriving", nameof(GpsConfigurationParams.SpeedForFastDriving), () => GpsConfiguration.SpeedForFastDriving);
            NavigateToLimitForLowBatteryCommand = OpenGps("SettingsLimitForLowBatteryMode", nameof(GpsConfigurationParams.LimitForLowBatteryMode), () => GpsConfiguration.LimitForLowBatteryMode);
            NavigateToLimitForAccuracyMeters = OpenGps("SettingsLimitForAccuracyMeters", nameof(GpsConfigurationParams.LimitForAccuracyMetters), () => GpsConfiguration.LimitForAccuracyMetters);
            NavigateToDetectionIntervalMilliseconds = OpenGps("SettingsDetectionIntervalSeconds", nameof(GpsConfigurationParams.DetectionIntervalMillis), () => GpsConfiguration.DetectionIntervalMillis / 1000d);
            NavigateToCustomMetersCommand = OpenGps("SettingsCustomMeters", nameof(GpsConfigurationParams.CustomConfigurationMeters), () => GpsConfiguration.CustomConfigurationMeters);
            NavigateToCustomMilisecondsCommad = OpenGps("SettingsCustomSeconds", nameof(GpsConfigurationParams.CustomConfigurationMilliseconds), () => GpsConfiguration.CustomConfigurationMilliseconds / 1000d);

            // User options: texts are typed in; units are picked by their enum names, stored as they are.
            NavigateToEmailOptionCommand = Open(() => OpenInputAsync("SettingsEmail", nameof(UserConfigurationParams.Email), Settings?.Email, Keyboard.Email));
            NavigateToFullnameOptionCommand = Open(() => OpenInputAsync("SettingsFullName", nameof(UserConfigurationParams.Name), Settings?.Name, Keyboard.Text));
            NavigateToMobileOptionCommand = Open(() => OpenInputAsync("SettingsMobile", nameof(UserConfigurationParams.Mobile), Settings?.Mobile, Keyboard.Telephone));
            NavigateToPasswordOptionCommand = Open(() => OpenDetailAsync(SettingsNavigationType.Password, "SettingsChangePassword"));
            NavigateToPhotoOptionCommand = Open(() => OpenDetailAsync(SettingsNavigationType.ChangeImageUser, "SettingsChangePhoto", nameof(UserConfigurationParams.UserImageUrl)));
            NavigateToDistanceOptionCommand = OpenUnits("SettingsDistanceUnits", nameof(UserConfigurationParams.Distance), typeof(DistanceUnits), () => Settings?.Distance);
            NavigateToTemperatureOptionCommand = OpenUnits("SettingsTemperatureUnits", nameof(UserConfigurationParams.Temperature), typeof(TemperatureUnits), () => Settings?.Temperature);
            NavigateToFuelOptionCommand = OpenUnits("SettingsFuelUnits", nameof(UserConfigurationParams.Consumption), typeof(ConsupmtionUnits), () => Settings?.Consumption);
            NavigateToWeightOptionCommand = OpenUnits("SettingsWeightUnits", nameof(UserConfigurationParams.Weight), typeof(WeightUnits), () => Settings?.Weight);
            NavigateToAreaOptionCommand = OpenUnits("SettingsAreaUnits", nameof(UserConfigurationParams.Area), typeof(AreaUnits), () => Settings?.Area);
            NavigateToCoordinatesOptionCommand = OpenUnits("SettingsCoordinates", nameof(UserConfigurationParams.Coordinate), typeof(CoordinatesStyles), () => Settings?.Coordinate);
            // The stored zone is an offset in hours, so the choices are the offsets the device knows, as numbers.
            NavigateToTimeZoneOptionCommand = Open(() => OpenDetailAsync(SettingsNavigationType.PopUp, "SettingsTimeZone", nameof(UserConfigurationParams.UTCZone),
                options: this.dependencyService.Get<ITimeZoneService>().GetAllTimeZone().Select(x => x.Offset.TotalHours.ToString(CultureInfo.InvariantCulture)),
                optionSelected: Settings?.UTCZone?.ToString(CultureInfo.InvariantCulture)));
        }

        #region Values

        public string UIDDevice { get => uidDevice; set => this.RaiseAndSetIfChanged(ref uidDevice, value); }

        public string AppVersion { get => appVersion; set => this.RaiseAndSetIfChanged(ref appVersion, value); }

        public string LocationConfiguration { get => locationConfiguration; set => this.RaiseAndSetIfChanged(ref locationConfiguration, value); }

        public string StaticZoomMap { get => staticZoomMap; set => this.RaiseAndSetIfChanged(ref staticZoomMap, value); }

        public string DynamicZoomMap1 { get => dynamicZoomMap1; set => this.RaiseAndSetIfChanged(ref dynamicZoomMap1, value); }

        public string DynamicZoomMap2 { get => dynamicZoomMap2; set => this.RaiseAndSetIfChanged(ref dynamicZoomMap2, value); }

        public string DynamicZoomMap3 { get => dynamicZoomMap3; set => this.RaiseAndSetIfChanged(ref dynamicZoomMap3, value); }

        public GpsConfigurationParams GpsConfiguration { get => gpsConfiguration; set => this.RaiseAndSetIfChanged(ref gpsConfiguration, value); }

        public UserConfigurationParams Settings { get => settings; set => this.RaiseAndSetIfChanged(ref settings, value); }

        #endregion

        #region Switches

        /// <summary>
        /// Whether the location service runs; switching starts or stops it.
        /// </summary>
        public bool LocationIsEnabled
        {
            get => locationIsEnabled;
            set
            {
                if (value == locationIsEnabled)
                    return;
                locationIsEnabled = value;
                this.RaisePropertyChanged();
                if (value)
                    smartLocationService.InitLocationAsync();
                else
                    smartLocationService.StopLocation();
            }
        }

        public bool ScreenAlwaysOn
        {
            get => CommonsSettings.APP_CONFIGURATION_PARAMS.ScreenAlwaysOn;
            set => SetAppConfiguration(CommonsSettings.APP_CONFIGURATION_PARAMS.ScreenAlwaysOn, value, x => x.ScreenAlwaysOn = value);
        }

        public bool DrawLinesInMapEnabled
        {
            get => CommonsSettings.APP_CONFIGURATION_PARAMS.EnableMapLines;
            set => SetAppConfiguration(CommonsSettings.APP_CONFIGURATION_PARAMS.EnableMapLines, value, x => x.EnableMapLines = value);
        }

        public bool ShowActivityRecognition
        {
            get => CommonsSettings.APP_CONFIGURATION_PARAMS.ShowActivityRecognition;
            set => SetAppConfiguration(CommonsSettings.APP_CONFIGURATION_PARAMS.ShowActivityRecognition, value, x => x.ShowActivityRecognition = value);
        }

        public bool UseStaticZoomMap
        {
            get => CommonsSettings.APP_CONFIGURATION_PARAMS.UseStaticCameraMap;
            set => SetAppConfiguration(CommonsSettings.APP_CONFIGURATION_PARAMS.UseStaticCameraMap, value, x => x.UseStaticCameraMap = value);
        }

        /// <summary>
        /// Kept in the GPS configuration, saved as SettingsDetailViewModel saves it.
        /// </summary>
        public bool UseActivityRecognition
        {
            get => CommonsSettings.GPS_CONFIGURATION_PARAMS.UseActivityRecognition;
            set
            {
                if (value == CommonsSettings.GPS_CONFIGURATION_PARAMS.UseActivityRecognition)
                    return;
                CommonsSettings.GPS_CONFIGURATION_PARAMS.UseActivityRecognition = value;
                persistanceService.SaveAsync("GpsCustomParams-0", CommonsSettings.GPS_CONFIGURATION_PARAMS);
                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ReactiveCommand<Unit, Unit> NavigateToLogCommand { get; }
        public ReactiveCommand<Unit, Unit> CopyIdToClipBoardCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToLocationConfigurationCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToProviderConfigurationCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToStaticZoomMapsConfigurationCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToDynamicZoomMaps1ConfigurationCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToDynamicZoomMaps2ConfigurationCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToDynamicZoomMaps3ConfigurationCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToFastDrivingMilisecondsCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToSlowDrivingMilisecondsCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToWalkingMilisecondsCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToStoppedMilisecondsCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToFastDrivingMetersCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToSlowDrivingMetersCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToWalkingMetersCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToStoppedMetersCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToSpeedToSetFastDrivingCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToLimitForLowBatteryCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToLimitForAccuracyMeters { get; }
        public ReactiveCommand<Unit, Unit> NavigateToDetectionIntervalMilliseconds { get; }
        public ReactiveCommand<Unit, Unit> NavigateToCustomMetersCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToCustomMilisecondsCommad { get; }
        public ReactiveCommand<Unit, Unit> NavigateToEmailOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToFuelOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToAreaOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToMobileOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToFullnameOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToWeightOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToCoordinatesOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToPhotoOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToDistanceOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToPasswordOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToTemperatureOptionCommand { get; }
        public ReactiveCommand<Unit, Unit> NavigateToTimeZoneOptionCommand { get; }

        #endregion

        /// <summary>
        /// Re-reads every value, so the page shows what an editor just saved.
        /// </summary>
        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();
            var app = StoredAppConfiguration();

            UIDDevice = systemService.GetUniqueDeviceId();
            AppVersion = systemService.GetVersion();
            LocationConfiguration = app.LocationConfiguration.ToString();
            StaticZoomMap = app.DistanceStaticCameraMap.ToString();
            DynamicZoomMap1 = app.DistanceDynamicCameraMap1.ToString();
            DynamicZoomMap2 = app.DistanceDynamicCameraMap2.ToString();
            DynamicZoomMap3 = app.DistanceDynamicCameraMap3.ToString();
            locationIsEnabled = smartLocationService.IsInitialized;
            // Reset first: the same GPS object edited in place would not be seen as a change.
            GpsConfiguration = null;
            GpsConfiguration = CommonsSettings.GPS_CONFIGURATION_PARAMS;
            Settings = settingsService.GetValueOrDefaultForGroup<UserConfigurationParams>("UserConfiguration") ?? CommonsSettings.USER_CONFIGURATION_PARAMS;

            foreach (var name in new[] { nameof(LocationIsEnabled), nameof(ScreenAlwaysOn), nameof(DrawLinesInMapEnabled), nameof(ShowActivityRecognition), nameof(UseStaticZoomMap), nameof(UseActivityRecognition) })
                this.RaisePropertyChanged(name);
        }

        /// <summary>
        /// Changes the stored "AppConfigurationV3" group and makes it the one in memory, as
        /// SettingsDetailViewModel does.
        /// </summary>
        private void SetAppConfiguration(bool current, bool value, Action<AppConfigurationParams> apply, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (value == current)
                return;
            var configApp = StoredAppConfiguration();
            apply(configApp);
            settingsService.AddOrUpdateValueForGroup("AppConfigurationV3", configApp);
            CommonsSettings.APP_CONFIGURATION_PARAMS = configApp;
            this.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// The stored group holds what the text editors saved; the one in memory stands in until
        /// something is stored.
        /// </summary>
        private AppConfigurationParams StoredAppConfiguration() =>
            settingsService.GetValueOrDefaultForGroup<AppConfigurationParams>("AppConfigurationV3") ?? CommonsSettings.APP_CONFIGURATION_PARAMS;

        private static ReactiveCommand<Unit, Unit> Open(Func<Task> open) => ReactiveCommand.CreateFromTask(open);

        private ReactiveCommand<Unit, Unit> OpenGps(string titleKey, string configurationName, Func<double> current) =>
            Open(() => OpenDetailAsync(SettingsNavigationType.InputGpsConfiguration, titleKey, configurationName, current().ToString(), optionSelected: configurationName, keyboard: Keyboard.Numeric));

        private ReactiveCommand<Unit, Unit> OpenUnits(string titleKey, string optionName, Type units, Func<object> current) =>
            Open(() => OpenDetailAsync(SettingsNavigationType.PopUp, titleKey, optionName,
                options: Enum.GetValues(units).Cast<object>().Distinct().Select(x => x.ToString()), optionSelected: current()?.ToString()));

        private Task OpenInputAsync(string titleKey, string optionName, string text, Keyboard keyboard) =>
            OpenDetailAsync(SettingsNavigationType.Input, titleKey, optionName, text, keyboard: keyboard);

        /// <summary>
        /// Opens SettingsDetailView with what SettingsDetailViewModel reads for the option: GPS values
        /// are named by OptionSelected, every other option by OptionName.
        /// </summary>
        private Task OpenDetailAsync(SettingsNavigationType type, string titleKey, string optionName = null, string textForInput = null,
            IEnumerable<string> options = null, string optionSelected = null, Keyboard keyboard = null)
        {
            return reactiveNavigationService.PushAsync<SettingsDetailView, SettingsDetailViewModel>(vm =>
            {
                vm.TypeDetail = type;
                vm.Title = localizationService.GetText(titleKey);
                vm.OptionName = optionName;
                vm.TextForInput = textForInput;
                vm.Options = options == null ? null : new ObservableCollection<string>(options);
                vm.OptionSelected = optionSelected;
                vm.TypeKeyboard = keyboard ?? Keyboard.Default;
            });
        }

        private string ProviderText(LocationProvider provider) => localizationService.GetText($"Provider{provider}");
    }
}
