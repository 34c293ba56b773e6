/*
 * Keeps a tracker status page in step with its view model, showing the latest position, speed,
 * altitude, accuracy, provider, connection state, notifications and activity. The constructor
 * fills the page once from the view model's fix, or from a static location when there is none.
 * CreateBindings then pushes view model changes into the controls, and every GpsData change goes
 * through UpdateData. OnAppearing attaches the button flash handler, applies the activity settings
 * and adds the configured action buttons, and OnDisappearing detaches the handler. The map line is
 * restarted on Android when the page disappears and on iOS when its parent is set.
 */
using System;
using System.Linq;
using SmartTracker.Enums;
using SmartTracker.Helpers.Translate;
using SmartTracker.Models;
using SmartTracker.ViewModels.Tracker;
using SmartTracker.Views.Base;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using Tracker.Common.Enums.Api;
using Tracker.Common.Enums.Units;
using SmartTracker.Common;
using SmartTracker.Views.Controls;
using System.Threading.Tasks;

namespace SmartTracker.Views.Tracker
{
    public partial class TrackerStatusTabView : BaseReactiveContentPage<TrackerStatusTabViewModel>
    {
        #region Custom variables

        /// <summary>
        /// Resolved once in the constructor, before UpdateData first runs, and used by UpdateData
        /// both for its position message and for the errors it catches.
        /// </summary>
        private ILogService logService;

        #endregion


        #region Init methods

        public TrackerStatusTabView()
        {
            InitializeComponent();

            logService = DependencyService.Get<ILogService>();

            // Falls back to drawing lines when no app configuration is loaded. OnAppearing repeats
            // this so a configuration loaded or changed later is picked up the next time the page
            // is shown.
            MapWithPin.DrawMapLines = CommonsSettings.APP_CONFIGURATION_PARAMS?.EnableMapLines ?? true;

            CircleSemaphoreConnected.CircleFillColor = (Color)Application.Current.Resources["GreenColor"];
            CircleSemaphoreNotConnected.CircleFillColor = (Color)Application.Current.Resources["RedColor"];

            // With no view model fix this falls back to CurrentGeoposition.CurrentStaticLocation,
            // and a null result is ignored by UpdateData.
            UpdateData(ViewModel?.GpsData ?? CurrentGeoposition.CurrentStaticLocation);


            // Outside debug mode the first grid column is collapsed to zero width, the second
            // sizes to its content and the third takes the remaining space. In debug mode the
            // widths from the markup stay, and LblNativeConfiguration is also bound in
            // CreateBindings.
            if (!CommonsSettings.DebugModeEnabled)
            {
                GridState.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Absolute);
                GridState.ColumnDefinitions[1].Width = GridLength.Auto;
                GridState.ColumnDefinitions[2].Width = GridLength.Star;
            }
        }

        #endregion

        #region Cycle Life

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The label and the activity image swap visibility on the same setting, so exactly one
            // of them shows. Unlike the constructor, this reads APP_CONFIGURATION_PARAMS with no
            // null fallback.
            LblActivityDeactivated.IsVisible = !CommonsSettings.APP_CONFIGURATION_PARAMS.ShowActivityRecognition;
            ImgActivity.IsVisible = CommonsSettings.APP_CONFIGURATION_PARAMS.ShowActivityRecognition;

            // Attached on every appearance and detached in OnDisappearing, so handlers do not pile
            // up when the page is shown repeatedly.
            BtnCheckIn.Clicked += Btn_Clicked;
            BtnCamera.Clicked += Btn_Clicked;
            BtnPanic.Clicked += Btn_Clicked;

            if (CommonsSettings.USER_CONFIGURATION_PARAMS != null)
            {
                // The translated distance unit gets "/h" appended. Without user configuration the
                // label keeps its markup text.
                LblKmH.Text = TranslateUnit.Instance.Translate(CommonsSettings.USER_CONFIGURATION_PARAMS.Distance) + "/h";
            }

            MapWithPin.DrawMapLines = CommonsSettings.APP_CONFIGURATION_PARAMS?.EnableMapLines ?? true;

            AddPredefinedButtons();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            BtnCheckIn.Clicked -= Btn_Clicked;
            BtnCamera.Clicked -= Btn_Clicked;
            BtnPanic.Clicked -= Btn_Clicked;

            // Restart Polyline to new zoom level (this control is map container)
            if (Device.RuntimePlatform == Device.Android)
                Controls.MapWithPin.RestartMapLine();
        }

        /// <summary>
        /// Detaches the same handlers once more. Removing a handler that is not attached has no
        /// effect.
        /// </summary>
        ~TrackerStatusTabView()
        {
            BtnPanic.Clicked -= Btn_Clicked;
            BtnCheckIn.Clicked -= Btn_Clicked;
            BtnCamera.Clicked -= Btn_Clicked;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Restart Polyline to new zoom level (this control is map container)
            if (Device.RuntimePlatform == Device.iOS)
                Controls.MapWithPin.RestartMapLine();
        }

        #endregion

        #region Bindings

        protected override System.Reactive.Disposables.CompositeDisposable CreateBindings(System.Reactive.Disposables.CompositeDisposable registerDisposable)
        {
            // WhenActivated runs first, and the disposable it returns collects every binding below
            // and is handed back to the caller.
            registerDisposable = ViewModel.WhenActivated(registerDisposable);

            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.Address, v => v.LblAddress.Text));
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.DataSent, v => v.LblStatusNetwork.Text));

            if(CommonsSettings.DebugModeEnabled)
                registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.NativeLocationConfiguration, v => v.LblNativeConfiguration.Text));

            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.IsConnected, v => v.CircleSemaphoreConnected.IsVisible));
            // Both circles follow IsConnected, the second one inverted, so only one semaphore
            // colour is visible at a time.
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.IsConnected, v => v.CircleSemaphoreNotConnected.IsVisible, x => !x));

            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.Notification, v => v.NotificationControl.Text));
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.NotificationError, v => v.NotificationControl.NotificationError));
            // ActivityImageSource acts as the converter from the activity value to an image.
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.ActivityStatus, v => v.ImgActivity.Source, ActivityImageSource));

            // The panic command is bound straight to the button's Command property, while check-in
            // and camera below use BindCommand.
            registerDisposable.Add(this.OneWayBind(ViewModel, vm => vm.PanicCommand, v => v.BtnPanic.Command));

            registerDisposable.Add(this.BindCommand(ViewModel, vm => vm.CheckInCommand, v => v.BtnCheckIn));
            registerDisposable.Add(this.BindCommand(ViewModel, vm => vm.TakePictureCommand, v => v.BtnCamera));

            // Each GpsData change is passed to UpdateData, including null, which UpdateData
            // ignores.
            registerDisposable.Add(this.WhenAnyValue(x => x.ViewModel.GpsData).Subscribe(UpdateData));

            return registerDisposable;
        }

        #endregion

        #region Private Methods

        protected override void AddIconToToolbar()
        {
            // The toolbar is built only when it has no items, so calling this again does not add
            // duplicates.
            if(!ToolbarItems.Any())
            {
                if (CommonsSettings.TrackerDriverModeEnabled)
                {
                    // The user item appears only in driver mode. It gets priority 1 and settings
                    // gets 0, which sets their order among primary items.
                    var userProgramToolbarItem = new ToolbarItem("User", "iconoUserApp.png", () =>
                    {
                        ViewModel.NavigateToUserApp.Execute(null);
                    }, ToolbarItemOrder.Primary, 1);
                    userProgramToolbarItem.AutomationId = "trackerItem";

                    ToolbarItems.Add(userProgramToolbarItem);
                }

                var settingsToolbarItem = new ToolbarItem("Settings", "iconoSettings.png", () =>
                {
                    ViewModel.NavigateToSettings.Execute(null);
                }, ToolbarItemOrder.Primary, 0);
                settingsToolbarItem.AutomationId = "settingsItem";

                ToolbarItems.Add(settingsToolbarItem);
            }
        }

        private void AddPredefinedButtons()
        {
            // A non-empty stack means the buttons were already added on an earlier appearance.
            if (StackButtons.Children.Count > 0)
                return;

            // Actions
            foreach (var type in CommonsSettings.TrackerStatusButtons)
            {
                // The resource key is "Grid" followed by the enum name. A type with no matching
                // resource in StackButtons is skipped. Buttons are added in the order of
                // TrackerStatusButtons.
                if (StackButtons.Resources.TryGetValue("Grid" + type.ToString(), out var buttonGrid))
                {
                    StackButtons.Children.Add((Grid)buttonGrid);
                }
            }
        }

        private void Btn_Clicked(object sender, EventArgs e)
        {
            // The button turns gray for 200 ms and then transparent. The work is queued on the
            // main thread, and the cast assumes the sender is a Button.
            Device.BeginInvokeOnMainThread(async () =>
            {
                ((Button)sender).BackgroundColor = Color.Gray;
                await Task.Delay(200);

                ((Button)sender).BackgroundColor = Color.Transparent;
            });
        }

        private ImageSource ActivityImageSource(ActivityStatus activity)
        {
            switch(activity)
            {
                case ActivityStatus.Driving:
                    return ImageSource.FromFile("act_car.png");
                case ActivityStatus.Walking:
                    return ImageSource.FromFile("act_walk.png");
                // Any value without its own case, Unknown included, shows the stopped icon.
                default:
                case ActivityStatus.Stopped:
                    return ImageSource.FromFile("act_stop.png");
            }
        }

        private void UpdateData(GpsData gpsData)
        {
            try
            {
                if (gpsData == null)
                    return;

                logService.Info($"Moving camera map to: {gpsData.Latitude}, {gpsData.Longitude}");

                MapWithPin.GpsData = gpsData;

                // Speed shows as zero whenever activity recognition is on but no activity is known
                // yet (none before the view model is set), even if the fix reports movement. Zero
                // or negative speeds also show as zero.
                if ((CommonsSettings.APP_CONFIGURATION_PARAMS.ShowActivityRecognition && (ViewModel?.ActivityStatus ?? ActivityStatus.Unknown) == ActivityStatus.Unknown) || gpsData.Speed <= 0)
                {
                    LblSpeed.Text = "0";
                }
                else if (CommonsSettings.USER_CONFIGURATION_PARAMS != null && CommonsSettings.USER_CONFIGURATION_PARAMS.Distance == DistanceUnits.mph)
                {
                    // Only the mph branch converts: the km/h are divided by 1.609344 and truncated
                    // to an int, so 72 gives 44. The other branches show the raw value.
                    LblSpeed.Text = ((int)(gpsData.Speed / 1.609344)).ToString();
                }
                else
                {
                    LblSpeed.Text = gpsData.Speed.ToString();
                }

                // Altitude and accuracy are truncated toward zero, so an altitude of 12.9 shows as
                // 12.
                LblAltitude.Text = ((int)gpsData.Altitude).ToString();
                LblCurrentAccuracy.Text = ((int)gpsData.Accuracy).ToString();

                // Known providers use the localized key "Provider" plus the provider name, in
                // upper case. GPS on Android also appends the satellite count, as in "... (7)".
                // Any other case, including GPS on another platform, is decided by altitude: zero
                // or below shows the Network text, and a positive altitude shows the GPS text.
                if (gpsData.ProviderUsed == LocationProvider.Network)
                    LblCurrentProvider.Text = localizationService.GetText("Provider" + gpsData.ProviderUsed).ToUpper();
                else if (gpsData.ProviderUsed == LocationProvider.Gps && Device.RuntimePlatform == Device.Android)
                    LblCurrentProvider.Text = localizationService.GetText("Provider" + gpsData.ProviderUsed).ToUpper() + " (" + gpsData.Satellite + ")";
                else if (gpsData.ProviderUsed == LocationProvider.Gps && Device.RuntimePlatform == Device.iOS)
                    LblCurrentProvider.Text = localizationService.GetText("Provider" + gpsData.ProviderUsed).ToUpper();

                else if (gpsData.Altitude <= 0)
                    LblCurrentProvider.Text = localizationService.GetText($"Provider{LocationProvider.Network}").ToUpper();
                else if (Device.RuntimePlatform == Device.Android)
                    LblCurrentProvider.Text = localizationService.GetText($"Provider{LocationProvider.Gps}").ToUpper() + " (" + gpsData.Satellite + ")";
                else
                    LblCurrentProvider.Text = localizationService.GetText($"Provider{LocationProvider.Gps}").ToUpper();
            }
            catch (Exception e)
            {
                // Errors are logged at info level and swallowed, so labels set before the failure
                // keep their new values.
                logService.Info("Error binding data.", e);
            }
        }

        #endregion
    }
}
