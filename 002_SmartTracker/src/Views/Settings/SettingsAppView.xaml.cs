/*
 * Connects the settings page's cells to SettingsViewModel and decides which cells are shown. The
 * constructor gets the platform location service. CreateBindings adds every binding and
 * subscription to the disposable from the base class: read-only values, two-way switches, row
 * commands, and two subscriptions that re-run the visibility helpers when UseActivityRecognition
 * or UseStaticZoomMap changes. OnAppearing reads activity-recognition availability and re-applies
 * visibility. The visibility helpers also read the static CommonsSettings, so each pass uses
 * whatever configuration is current at that moment.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using SmartTracker.Common;
using SmartTracker.ViewModels.Settings;
using SmartTracker.Views.Base;
using Tracker.Common.Enums.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SmartTracker.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsAppView : BaseReactiveContentPage<SettingsViewModel>
    {
        /// <summary>
        /// Resolved once in the constructor through the Xamarin.Forms DependencyService, then read
        /// on every OnAppearing.
        /// </summary>
        private readonly Services.ISmartLocationService smartLocationService;
        public SettingsAppView()
        {
            InitializeComponent();
            // Sets the back-button title that pages pushed from this one display, leaving it
            // blank.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            smartLocationService = DependencyService.Get<Services.ISmartLocationService>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read again on each appearance, so the switch reflects the service's current answer
            // even when returning from a child page.
            bool activityRecognitionIsAvailable = smartLocationService.ActivityRecognitionIsAvailable;
            // When activity recognition is unavailable, the switch is disabled so it cannot be
            // turned on by hand.
            CellShowActivityRecognition.IsEnabled = activityRecognitionIsAvailable;
            // Because the ShowActivityRecognition binding in CreateBindings binds this switch two-way, setting it here writes availability back
            // to ShowActivityRecognition each time the page appears. Any earlier choice is
            // replaced by whether the service reports activity recognition as available.
            CellShowActivityRecognition.SwitchIsTrue = activityRecognitionIsAvailable;
            // The subscriptions only fire when a view-model value changes, so visibility is
            // applied again here to pick up CommonsSettings changes such as a different
            // LocationConfiguration.
            CheckIfDynamicCameraMapCellsMustToBeVisible(ViewModel.UseStaticZoomMap);
            CheckIfGpsCellsMustToBeVisible(ViewModel.UseActivityRecognition);
        }

        protected override CompositeDisposable CreateBindings(CompositeDisposable registerDisposable)
        {
            // Every binding below goes into this disposable, so disposing it removes all of this
            // page's bindings and subscriptions together.
            CompositeDisposable result = base.CreateBindings(registerDisposable);

            // One-way bindings only display view-model values; tapping these rows runs the
            // commands bound further down.
            result.Add(this.OneWayBind(ViewModel, vm => vm.UIDDevice, v => v.CellDeviceId.OptionText));

            result.Add(this.OneWayBind(ViewModel, vm => vm.AppVersion, v => v.CellAppVersion.OptionText));

            result.Add(this.OneWayBind(ViewModel, vm => vm.LocationConfiguration, v => v.CellLocationConfiguration.OptionText));

            result.Add(this.OneWayBind(ViewModel, vm => vm.StaticZoomMap, v => v.CellStaticZoom.OptionText));
            result.Add(this.OneWayBind(ViewModel, vm => vm.DynamicZoomMap1, v => v.CellDynamicZoom1.OptionText));
            result.Add(this.OneWayBind(ViewModel, vm => vm.DynamicZoomMap2, v => v.CellDynamicZoom2.OptionText));
            result.Add(this.OneWayBind(ViewModel, vm => vm.DynamicZoomMap3, v => v.CellDynamicZoom3.OptionText));

            // Two-way bindings, so flipping a switch writes straight into the view model and
            // view-model changes move the switch.
            result.Add(this.Bind(ViewModel, vm => vm.LocationIsEnabled, v => v.CellGpsActive.SwitchIsTrue));
            result.Add(this.Bind(ViewModel, vm => vm.ScreenAlwaysOn, v => v.CellScreenAlwaysOn.SwitchIsTrue));
            result.Add(this.Bind(ViewModel, vm => vm.DrawLinesInMapEnabled, v => v.CellDrawLinesInMap.SwitchIsTrue));
            result.Add(this.Bind(ViewModel, vm => vm.ShowActivityRecognition, v => v.CellShowActivityRecognition.SwitchIsTrue));
            // Both converters negate the value, so the switch means "dynamic camera": switch on
            // sets UseStaticZoomMap false, which shows the three dynamic zoom rows and hides the
            // static one.
            result.Add(this.Bind(ViewModel, vm => vm.UseStaticZoomMap, v => v.CellDynamicCameraMap.SwitchIsTrue, x => !x, x => !x));

            // Each row's Command is bound to a view-model command, so tapping the row runs it, for
            // example copying the device id or opening the log.
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToLogCommand, x => x.CellLog.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.CopyIdToClipBoardCommand, x => x.CellDeviceId.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToLocationConfigurationCommand, v => v.CellLocationConfiguration.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToStaticZoomMapsConfigurationCommand, v => v.CellStaticZoom.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToDynamicZoomMaps1ConfigurationCommand, v => v.CellDynamicZoom1.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToDynamicZoomMaps2ConfigurationCommand, v => v.CellDynamicZoom2.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToDynamicZoomMaps3ConfigurationCommand, v => v.CellDynamicZoom3.Command));
            // WhenAnyValue emits the current value as soon as it is subscribed, so both visibility
            // helpers run once immediately and again on every later change.
            result.Add(ViewModel.WhenAnyValue(vm => vm.UseActivityRecognition).Subscribe(x => CheckIfGpsCellsMustToBeVisible(x)));
            result.Add(ViewModel.WhenAnyValue(vm => vm.UseStaticZoomMap).Subscribe(x => CheckIfDynamicCameraMapCellsMustToBeVisible(x)));

            // The converter override turns each millisecond value into the row's text; these rows
            // are display-only and are edited through their navigation commands.
            result.Add(this.OneWayBind(ViewModel, v => v.GpsConfiguration.FastDrivingStatusMilliseconds, v => v.CellFastDrivingMiliseconds.OptionText, null, new MilisecondsToSecondsStringConverter()));
            result.Add(this.OneWayBind(ViewModel, v => v.GpsConfiguration.SlowDrivingStatusMilliseconds, v => v.CellSlowDrivingMilliseconds.OptionText, null, new MilisecondsToSecondsStringConverter()));
            result.Add(this.OneWayBind(ViewModel, v => v.GpsConfiguration.WalkingStatusMilliseconds, v => v.CellWalkingMilliseconds.OptionText, null, new MilisecondsToSecondsStringConverter()));
            result.Add(this.OneWayBind(ViewModel, v => v.GpsConfiguration.StoppedStatusMilliseconds, v => v.CellStoppedMilliseconds.OptionText, null, new MilisecondsToSecondsStringConverter()));
            result.Add(this.OneWayBind(ViewModel, v => v.GpsConfiguration.DetectionIntervalMillis, v => v.CellDetectionIntervalMilliseconds.OptionText, null, new MilisecondsToSecondsStringConverter()));
            result.Add(this.OneWayBind(ViewModel, v => v.GpsConfiguration.CustomConfigurationMilliseconds, v => v.CellCustomMiliseconds.OptionText, null, new MilisecondsToSecondsStringConverter()));


            // Unlike the timing rows, these bind two-way to OptionText without a converter, so a
            // change to the cell text is written back into GpsConfiguration.
            result.Add(this.Bind(ViewModel, v => v.GpsConfiguration.SlowDrivingStatusMeters, v => v.CellSlowDrivingMeters.OptionText));
            result.Add(this.Bind(ViewModel, v => v.GpsConfiguration.WalkingStatusMeters, v => v.CellWalkingMeters.OptionText));
            result.Add(this.Bind(ViewModel, v => v.GpsConfiguration.FastDrivingStatusMeters, v => v.CellFastDrivingMeters.OptionText));
            result.Add(this.Bind(ViewModel, v => v.GpsConfiguration.StoppedStatusMeters, v => v.CellStoppedMeters.OptionText));
            result.Add(this.Bind(ViewModel, v => v.GpsConfiguration.SpeedForFastDriving, v => v.CellSpeedFastDriving.OptionText));
            result.Add(this.Bind(ViewModel, v => v.GpsConfiguration.LimitForLowBatteryMode, v => v.CellLimitForLowBatteryMode.OptionText));
            result.Add(this.Bind(ViewModel, v => v.GpsConfiguration.LimitForAccuracyMetters, v => v.CellLimitForAccuracyMetters.OptionText));
            result.Add(this.Bind(ViewModel, v => v.GpsConfiguration.CustomConfigurationMeters, v => v.CellCustomMeters.OptionText));


            // Each GpsConfiguration row opens its own editor; every command is bound to the cell
            // that displays the same setting.
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToFastDrivingMilisecondsCommand, v => v.CellFastDrivingMiliseconds.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToSlowDrivingMilisecondsCommand, v => v.CellSlowDrivingMilliseconds.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToWalkingMilisecondsCommand, v => v.CellWalkingMilliseconds.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToStoppedMilisecondsCommand, v => v.CellStoppedMilliseconds.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToFastDrivingMetersCommand, v => v.CellFastDrivingMeters.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToSlowDrivingMetersCommand, v => v.CellSlowDrivingMeters.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToWalkingMetersCommand, v => v.CellWalkingMeters.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToStoppedMetersCommand, v => v.CellStoppedMeters.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToSpeedToSetFastDrivingCommand, v => v.CellSpeedFastDriving.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToLimitForLowBatteryCommand, v => v.CellLimitForLowBatteryMode.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToLimitForAccuracyMeters, v => v.CellLimitForAccuracyMetters.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToDetectionIntervalMilliseconds, v => v.CellDetectionIntervalMilliseconds.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToCustomMetersCommand, v => v.CellCustomMeters.Command));
            result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToCustomMilisecondsCommad, v => v.CellCustomMiliseconds.Command));


            // Changes made through this switch also reach the subscription above, which swaps the
            // per-state GPS rows for the custom rows.
            result.Add(this.Bind(ViewModel, vm => vm.UseActivityRecognition, v => v.CellUseActivityRecognition.SwitchIsTrue));

            // The provider row gets its command only on Android. On other platforms it has no
            // command, and CheckIfGpsCellsMustToBeVisible keeps it hidden there.
            if (Device.RuntimePlatform == Device.Android)
            {
                // The label comes from a localization key built from the current provider; a
                // provider value P gives the key "ProviderP". It is set only here, so it updates
                // only when CreateBindings runs again.
                CellSelectProvider.OptionText = localizationService.GetText($"Provider{CommonsSettings.GPS_CONFIGURATION_PARAMS.LocationProvider}");
                result.Add(this.OneWayBind(ViewModel, vm => vm.NavigateToProviderConfigurationCommand, x => x.CellSelectProvider.Command));
            }
            return result;
        }

        /// <summary>
        /// The empty override does not call the base method, so no toolbar icon logic runs for this
        /// page.
        /// </summary>
        protected override void AddIconToToolbar()
        {
        }

        /// <summary>
        /// Exactly one group is shown: the single static zoom row when the static zoom map is in
        /// use, otherwise the three dynamic zoom rows.
        /// </summary>
        private void CheckIfDynamicCameraMapCellsMustToBeVisible(bool useStaticZoomMap)
        {
            CellStaticZoom.IsVisible = useStaticZoomMap;
            CellDynamicZoom1.IsVisible = !useStaticZoomMap;
            CellDynamicZoom2.IsVisible = !useStaticZoomMap;
            CellDynamicZoom3.IsVisible = !useStaticZoomMap;
        }

        /// <summary>
        /// Most rows require the Advaried location configuration. With it, activity recognition on
        /// shows the per-state timing, distance and limit rows plus the data-sending header. With
        /// it off, the custom rows show instead, and on Android also the provider row. Without
        /// Advaried, only the localization header and any debug rows remain visible.
        /// </summary>
        private void CheckIfGpsCellsMustToBeVisible(bool activityRecognitionIsEnabled)
        {
            bool advariedLocalizationConfigEnabled = CommonsSettings.APP_CONFIGURATION_PARAMS.LocationConfiguration == LocationServiceConfiguration.Advaried;
            // The debug header and the log row depend only on the global debug flag, not on either
            // argument.
            CellHeaderDebug.IsVisible = CommonsSettings.DebugModeEnabled;
            CellLog.IsVisible = CommonsSettings.DebugModeEnabled;
            CellFastDrivingMiliseconds.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellFastDrivingMeters.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellSlowDrivingMilliseconds.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellSlowDrivingMeters.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellWalkingMilliseconds.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellWalkingMeters.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellStoppedMilliseconds.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellStoppedMeters.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellSpeedFastDriving.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellLimitForLowBatteryMode.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellLimitForAccuracyMetters.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            CellDetectionIntervalMilliseconds.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            // The localization header is the only row that is always shown.
            CellHeaderLocalization.IsVisible = true;
            CellHeaderDataSending.IsVisible = advariedLocalizationConfigEnabled && activityRecognitionIsEnabled;
            // The activity recognition switch is shown whenever Advaried is active, so the user
            // can move between the per-state rows and the custom rows.
            CellUseActivityRecognition.IsVisible = advariedLocalizationConfigEnabled;
            CellCustomMeters.IsVisible = advariedLocalizationConfigEnabled && !activityRecognitionIsEnabled;
            CellCustomMiliseconds.IsVisible = advariedLocalizationConfigEnabled && !activityRecognitionIsEnabled;
            // This matches the Android-only command binding in CreateBindings, so the provider row
            // is never visible on other platforms.
            CellSelectProvider.IsVisible = advariedLocalizationConfigEnabled && Device.RuntimePlatform == Device.Android && !activityRecognitionIsEnabled;
        }
    }
}
