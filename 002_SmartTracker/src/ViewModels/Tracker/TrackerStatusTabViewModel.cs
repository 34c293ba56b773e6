/*
 * View model for a tracker status tab. It exposes bindable GPS position, address, activity status,
 * connection state, native location configuration and the last-sent or buffered-events text, plus
 * panic, check-in and take-picture commands. WhenActivated subscribes to the current-location
 * source, the smart location service and the requests buffer, and copies their values into these
 * properties. Most handlers first re-check the network, and any change of IsConnected rebuilds
 * DataSent. AppearingAsync and DissapearingAsync switch keep-screen-on, the shared map-view flag
 * and the app-initialized message subscription, and queue map-view on and off events.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using System.Reactive;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models;
using SmartTracker.Services;
using SmartTracker.ViewModels.Base;
using Tracker.Common.Common;
using Tracker.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace SmartTracker.ViewModels.Tracker
{
    public class TrackerStatusTabViewModel : BaseReactiveViewModel, IDisposable
    {
        private readonly IBatteryService batteryService;
        private readonly ICameraCaptureService cameraCaptureService;
        private readonly IGeocoderService geocoderService;
        private readonly ILocalizationService localizationService;
        private readonly IRequestsBufferService requestsBufferService;
        private readonly IScreenService screenService;
        private readonly ISmartLocationService smartLocationService;

        private ReactiveCommand<Unit, Unit> panicCommand;
        private ReactiveCommand<Unit, Unit> checkInCommand;
        private ReactiveCommand<Unit, Unit> takePictureCommand;

        private GpsData gpsData;
        private ActivityStatus activityStatus;
        private string address;
        private string dataSent;
        private string nativeLocationConfiguration;
        private string notification;
        private bool isConnected;
        /// <summary>
        /// True only while a check-in is running, so a second CheckInCommand execution in that
        /// window does nothing.
        /// </summary>
        private bool isNotificating;
        private bool disposedValue;
        private bool notificationError;

        public TrackerStatusTabViewModel() : this(CustomDependencyService.Instance)
        {
        }

        /// <summary>
        /// Each service is resolved once here and kept for the instance's lifetime. The
        /// parameterless constructor passes the shared CustomDependencyService.Instance.
        /// </summary>
        public TrackerStatusTabViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            batteryService = this.dependencyService.Get<IBatteryService>();
            cameraCaptureService = this.dependencyService.Get<ICameraCaptureService>();
            geocoderService = this.dependencyService.Get<IGeocoderService>();
            localizationService = this.dependencyService.Get<ILocalizationService>();
            requestsBufferService = this.dependencyService.Get<IRequestsBufferService>();
            screenService = this.dependencyService.Get<IScreenService>();
            smartLocationService = this.dependencyService.Get<ISmartLocationService>();
        }

        /// <summary>
        /// Dispose(false) does no work because of the disposing guard, so finalizing an undisposed
        /// instance leaves shared settings untouched.
        /// </summary>
        ~TrackerStatusTabViewModel()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(false);
        }

        public ReactiveCommand<Unit, Unit> PanicCommand { get => panicCommand; }
        public ReactiveCommand<Unit, Unit> CheckInCommand { get => checkInCommand; }
        public ReactiveCommand<Unit, Unit> TakePictureCommand { get => takePictureCommand; }
        public GpsData GpsData
        {
            get => gpsData;
            set => this.RaiseAndSetIfChanged(ref gpsData, value);
        }
        public ActivityStatus ActivityStatus
        {
            get => activityStatus;
            set => this.RaiseAndSetIfChanged(ref activityStatus, value);
        }
        public bool NotificationError
        {
            get => notificationError;
            set => this.RaiseAndSetIfChanged(ref notificationError, value);
        }
        public string Notification
        {
            get => notification;
            set => this.RaiseAndSetIfChanged(ref notification, value);
        }
        public string Address
        {
            get => address;
            set => this.RaiseAndSetIfChanged(ref address, value);
        }
        /// <summary>
        /// PropertyChanged is raised and DataSent rebuilt only when the value flips. Because the
        /// field is assigned first, the nested IsConnected assignment inside UpdateLastDataSent
        /// returns at once unless the network check gives a different answer in between.
        /// </summary>
        public bool IsConnected
        {
            get => isConnected;
            set
            {
                if (isConnected != value)
                {
                    isConnected = value;
                    this.RaisePropertyChanged("IsConnected");
                    UpdateLastDataSent(requestsBufferService.LastSent);
                }
            }
        }
        public string DataSent
        {
            get => dataSent;
            set => this.RaiseAndSetIfChanged(ref dataSent, value);
        }
        public string NativeLocationConfiguration
        {
            get => nativeLocationConfiguration;
            set => this.RaiseAndSetIfChanged(ref nativeLocationConfiguration, value);
        }

        /// <summary>
        /// The commands exist only after this override runs, so the command properties return null
        /// until then. TakePictureCommand is built from a Task so the camera call is awaited inside
        /// the command.
        /// </summary>
        protected override void InitializeCommand()
        {
            base.InitializeCommand();

            panicCommand = ReactiveCommand.Create(PanicCommandExecute);
            checkInCommand = ReactiveCommand.Create(CheckInCommandExecute);
            takePictureCommand = ReactiveCommand.CreateFromTask(TakePictureCommandExecute);
        }

        public override CompositeDisposable WhenActivated(CompositeDisposable registerDisposable)
        {
            try
            {
                registerDisposable.Add(CurrentGeoposition.CurrentInstance.WhenAnyValue(x => x.CurrentLocation)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => UpdatePosionAsync(x).ConfigureAwait(false)));

                registerDisposable.Add(smartLocationService.WhenAnyValue(x => x.NativeLocationConfiguration)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(UpdateNativeConfiguration));

                registerDisposable.Add(requestsBufferService.WhenAnyValue(x => x.LastSent)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(UpdateLastDataSent));

                // The offline DataSent text shows the Count of requestsBufferService.Instance, so
                // replacing that object must refresh the text even though LastSent is unchanged.
                registerDisposable.Add(requestsBufferService.WhenAnyValue(x => x.Instance)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(x => UpdateLastDataSent(requestsBufferService.LastSent)));

                // Unlike the other subscriptions this one has no ObserveOn. UpdateActivityStatus,
                // and the IsConnected and ActivityStatus change notifications it raises, run on
                // whichever thread the service reports from.
                registerDisposable.Add(smartLocationService.WhenAnyValue(x => x.ActivityStatus)
                    .Subscribe(UpdateActivityStatus));
            }
            catch (Exception ex)
            {
                // A failing subscription is logged and activation still continues. Subscriptions
                // added before the failure stay in registerDisposable and are disposed with it.
                logService.Info("Error in subscribtions to data.", ex);
            }

            return base.WhenActivated(registerDisposable);
        }

        public override async Task AppearingAsync()
        {
            await base.AppearingAsync();

            // The screen is held on only when the app configuration asks for it. DissapearingAsync
            // and Dispose release it unconditionally.
            if (CommonsSettings.APP_CONFIGURATION_PARAMS.ScreenAlwaysOn)
            {
                screenService.KeepScreenOn();
            }

            CommonsSettings.IS_MAP_VIEW_OPENNED = true;

            smartLocationService.RefreshStatus();

            IsConnected = networkConnectionChecker.Check();

            // Unsubscribing before subscribing keeps a single OnResume registration, even though
            // OnResume itself calls AppearingAsync again.
            MessagingCenter.Unsubscribe<object>(this, CommonsSettings.MESSAGE_CENTER_APP_INITIALIZED);
            MessagingCenter.Subscribe<object>(this, CommonsSettings.MESSAGE_CENTER_APP_INITIALIZED, OnResume);

            // This runs on every appearance, including each resume through OnResume, so one
            // visible period can queue several MapViewOn events.
            await requestsBufferService.SendToBuffer(EventIdEnums.MapViewOn);
        }

        /// <summary>
        /// The MapViewOff event is queued before the map-view flag is cleared and before the base
        /// disappearing logic runs.
        /// </summary>
        public override async Task DissapearingAsync()
        {
            screenService.DontKeepScreenOn();

            await requestsBufferService.SendToBuffer(EventIdEnums.MapViewOff);
            CommonsSettings.IS_MAP_VIEW_OPENNED = false;

            MessagingCenter.Unsubscribe<object>(this, CommonsSettings.MESSAGE_CENTER_APP_INITIALIZED);

            await base.DissapearingAsync();
        }

        #region IDisposable Support
        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Runs once, from Dispose only: keep-screen-on and the map-view flag are shared with
            // the status screen that is open now, so the finalizer of an old instance leaves them.
            if (!disposedValue && disposing)
            {
                screenService.DontKeepScreenOn();
                disposedValue = true;
                CommonsSettings.IS_MAP_VIEW_OPENNED = false;
            }
        }
        #endregion

        /// <summary>
        /// This is async void because MessagingCenter needs an Action callback. An exception from
        /// AppearingAsync is not returned to the sender.
        /// </summary>
        private async void OnResume(object sender)
        {
            await AppearingAsync();
        }

        /// <summary>
        /// Connectivity is refreshed before the camera opens so the status shown is current. On iOS
        /// the view returns to the tracker after capture. Any failure is only logged.
        /// </summary>
        private async Task TakePictureCommandExecute()
        {
            try
            {
                IsConnected = networkConnectionChecker.Check();

                await cameraCaptureService.TakePicture();

                if (Device.RuntimePlatform == Device.iOS)
                {
                    NavigateToTracker.Execute(null);
                }
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
            }
        }

        /// <summary>
        /// The whole body runs synchronously on the calling thread. Notification therefore goes
        /// sending text, then Settings.Status, then null within one call, and bindings receive each
        /// change as a separate PropertyChanged.
        /// </summary>
        private void CheckInCommandExecute()
        {
            if (!isNotificating)
            {
                isNotificating = true;

                try
                {
                    IsConnected = networkConnectionChecker.Check();
                    // When offline, the error flag is set before sending, for example false from
                    // Check() gives NotificationError = true, while the event is still queued for
                    // later delivery.
                    NotificationError = !IsConnected;
                    Notification = localizationService.GetText("Statuses.SendingCheckIn");

                    SendEventToRequestBuffer(EventIdEnums.CheckIn);

                    Notification = global::Tracker.Common.Common.Settings.Status;
                }
                catch (Exception ex)
                {
                    logService.Info(ex.Message, ex);
                    NotificationError = true;
                    Notification = global::Tracker.Common.Common.Settings.Status;
                }
                finally
                {
                    // The finally block clears the message and releases the re-entry guard even
                    // when sending throws, so the next check-in is accepted.
                    Notification = null;
                    isNotificating = false;
                }
            }
        }

        /// <summary>
        /// This follows the same sequence as check-in but has no re-entry guard. Overlapping panic
        /// presses each queue their own Panic event.
        /// </summary>
        private void PanicCommandExecute()
        {
            try
            {
                IsConnected = networkConnectionChecker.Check();
                NotificationError = !IsConnected;
                Notification = localizationService.GetText("Statuses.SendingPanic");
                SendEventToRequestBuffer(EventIdEnums.Panic);
                Notification = global::Tracker.Common.Common.Settings.Status;
            }
            catch (Exception ex)
            {
                logService.Info(ex.Message, ex);
                NotificationError = true;
                Notification = global::Tracker.Common.Common.Settings.Status;
            }

            // Notification is cleared after both the success path and the logged-failure path.
            Notification = null;
        }

        private async Task UpdatePosionAsync(GpsData location)
        {
            // A fix is dropped when its accuracy exceeds the configured limit. For example, with a
            // limit of 50 a fix with accuracy 80 is logged and ignored, and GpsData and Address
            // keep their previous values.
            if (location.Accuracy > CommonsSettings.GPS_CONFIGURATION_PARAMS.LimitForAccuracyMetters)
            {
                logService.Info($"Location discarted. Accuracy: {location.Accuracy}km/h.");
                return;
            }

            // Fixes that pass the accuracy check are still ignored while the app runs in the
            // background, so the screen shows the last foreground position.
            if (App.RunningInBackground)
            {
                return;
            }

            GpsData = location;

            IsConnected = networkConnectionChecker.Check();

            // Address keeps its previous value while offline, and a lookup that ends after a newer
            // fix arrived is dropped.
            if (IsConnected)
            {
                var address = await geocoderService.GetAddressesForPosition(new Position(location.Latitude, location.Longitude));
                if (GpsData == location)
                    Address = address;
            }
        }

        /// <summary>
        /// The connectivity refresh piggybacks on each activity change so the connection indicator
        /// stays current even without location updates.
        /// </summary>
        private void UpdateActivityStatus(ActivityStatus activity)
        {
            IsConnected = networkConnectionChecker.Check();
            ActivityStatus = activity;
        }

        private void UpdateNativeConfiguration(NativeLocationServiceConfiguration configuration)
        {
            IsConnected = networkConnectionChecker.Check();
            // The enum value's name is used as the localization key for the displayed
            // configuration text.
            NativeLocationConfiguration = localizationService.GetText(configuration.ToString());
        }

        /// <summary>
        /// When online, the key is "EventId" followed by the event name, for example CheckIn looks
        /// up "EventIdCheckIn". When offline, the buffered request count is formatted into the
        /// "ItemsInBufferWithParam" text, so 3 pending items fill its placeholder with "3".
        /// </summary>
        private void UpdateLastDataSent(EventIdEnums eventId)
        {
            IsConnected = networkConnectionChecker.Check();

            if (IsConnected)
            {
                DataSent = localizationService.GetText($"EventId{eventId}");
            }
            else
            {
                DataSent = string.Format(localizationService.GetText("ItemsInBufferWithParam"), requestsBufferService.Instance.Count.ToString());
            }
        }
    }
}
