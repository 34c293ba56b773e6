/*
 * Starts and binds a background LocationService on Android, then mirrors its activity, provider,
 * GPS configuration and latest fix into reactive properties here, raising app events as they
 * change. The connection is static, so every object of this class works through the same binding.
 * InitLocationAsync must run first: until the binder connects, LocationService is null,
 * IsInitialized is false and GetLastPosition returns null. StopLocation tears down the binding and
 * the subscriptions so that a later InitLocationAsync can build them afresh.
 */
namespace SmartTracker.Droid.Services.SmartLocationService
{
    using System;
    using System.Reactive.Linq;
    using Android.Content;
    using Android.Locations;
    using Common;
    using Enums;
    using Helpers.Location;
    using Models;
    using ReactiveUI;
    using SmartTracker.Services;
    using System.Threading.Tasks;
    using Tracker.Common.Enums.Api;
    using Tracker.Common.Services;
    using Application = Android.App.Application;

    public class SmartLocationService : ReactiveObject, ISmartLocationService
    {
        #region ATTRIBUTES

        private readonly ILogService logService;
        private ActivityStatus activityStatus;
        private LocationProvider provider;
        private LocationServiceConfiguration locationConfiguration;
        private NativeLocationServiceConfiguration nativeLocationConfiguration;
        /// <summary>
        /// The four subscriptions are each created at most once by EnableReactiveActivityDetection
        /// through ??, and StopLocation disposes and nulls them so the next start recreates them.
        /// </summary>
        private IDisposable subscriptionActivity;
        private IDisposable subscriptionNativeConfiguration;
        private IDisposable subscriptionProvider;
        private IDisposable subscriptionLocation;
        /// <summary>
        /// Shared by all instances; InitLocationAsync reuses it if present, and StopLocation
        /// disposes and clears it.
        /// </summary>
        private static LocationServiceConnection locationServiceConnection;
        /// <summary>
        /// Overwritten by every constructor call, so it refers to the most recently constructed
        /// object.
        /// </summary>
        private static SmartLocationService instance;

        #endregion
        #region GETTERS Y SETTERS

        public SmartLocationService()
        {
            logService = Xamarin.Forms.DependencyService.Get<ILogService>();
            // Stays Undefined until the ServiceLocationConfiguration setter is used.
            locationConfiguration = LocationServiceConfiguration.Undefined;

            instance = this;
        }

        /// <summary>
        /// True only after the bind callback has stored a binder whose Service is non-null; every
        /// link in LocationService is null-checked.
        /// </summary>
        public bool IsInitialized => this.LocationService != null;

        public BackgroundService.LocationService LocationService => locationServiceConnection?.Binder?.Service;

        public ActivityStatus ActivityStatus
        {
            get { return this.activityStatus; }
            set { this.RaiseAndSetIfChanged(ref this.activityStatus, value); }
        }

        public LocationProvider Provider
        {
            get { return this.provider; }
            set { this.RaiseAndSetIfChanged(ref this.provider, value); }
        }

        public LocationServiceConfiguration ServiceLocationConfiguration
        {
            get { return this.locationConfiguration; }
            // The value is always stored here, but it is passed to the service and PropertyChanged
            // is raised only while bound, with no equality check; a value set before binding never
            // reaches the service, because initialisation sends the app configuration instead.
            set
            {
                this.locationConfiguration = value;
                if (this.LocationService != null)
                {
                    this.LocationService.LocationConfiguration = this.locationConfiguration;
                    this.RaisePropertyChanged();
                }
            }
        }

        public NativeLocationServiceConfiguration NativeLocationConfiguration
        {
            get { return this.nativeLocationConfiguration; }
            set { this.RaiseAndSetIfChanged(ref this.nativeLocationConfiguration, value); }
        }

        /// <summary>
        /// Fixed to true; the device is not checked.
        /// </summary>
        public bool ActivityRecognitionIsAvailable => true;

        #endregion

        #region METHODS

        /// <summary>
        /// Starts and binds the background service, then waits for it before subscribing to its
        /// state. A service that is not bound by then, or any exception, is reported as false.
        /// </summary>
        public async Task<bool> InitLocationAsync()
        {
            try
            {
                // Reuses a connection left from an earlier call; after StopLocation it is null, so
                // a new one is made.
                locationServiceConnection = locationServiceConnection ?? new LocationServiceConnection(null);

                logService.Info("Calling StartService");
                var locationServiceIntent = new Intent(Application.Context, typeof(BackgroundService.LocationService));
                // An Android service that has been started stays running until stopped, even after
                // every binding is released, which is why StopLocation calls StopSelf as well as
                // unbinding.
                MainActivity.mainActivityContext.StartService(locationServiceIntent);

                logService.Info("Calling service binding");
                // Binding is asynchronous, so LocationService is usually still null here; the
                // configuration is then given to the service once EnableReactiveActivityDetection
                // has it.
                _ = Application.Context.BindService(locationServiceIntent, locationServiceConnection, Bind.AutoCreate);

                // Only true when an earlier binding is still in place or the bind has already
                // completed.
                if (this.LocationService != null)
                {
                    this.LocationService.LocationConfiguration = CommonsSettings.APP_CONFIGURATION_PARAMS.LocationConfiguration;
                }

                // ContinueWith runs the callback whether or not the detection task succeeded, so
                // the inited event is sent even when no service bound within the wait.
                await EnableReactiveActivityDetection().ContinueWith((result) =>
                {
                    App.SendEventAsync(EventIdEnums.ReactiveActivityDetectionInited);
                });

                // Reflects whether the binder arrived during the wait in
                // EnableReactiveActivityDetection; a bind that completes later still yields false
                // here.
                return this.IsInitialized;
            }
            catch (Exception e)
            {
                logService.Info(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Stops the service, unbinds and disposes the shared connection and drops all
        /// subscriptions.
        /// </summary>
        public bool StopLocation()
        {
            try
            {
                logService.Info("StopLocationService");
                //Finalizar tarea en segundo plano
                if (instance.LocationService != null)
                {
                    logService.Info("Stopping the LocationService");
                    instance.LocationService.StopSelf();
                }

                if (locationServiceConnection != null)
                {
                    
                    logService.Info("Unbinding from LocationService");
                    // UnbindService throws if this connection is not currently bound; the catch
                    // then returns false, and the subscriptions below are left in place.
                    Application.Context.UnbindService(locationServiceConnection);
                    locationServiceConnection?.Dispose();
                    locationServiceConnection = null;
                }
                // Disposing stops the mirrored updates, and nulling lets the ?? in
                // EnableReactiveActivityDetection create new subscriptions on the next start.
                this.subscriptionActivity?.Dispose();
                this.subscriptionActivity = null;

                this.subscriptionProvider?.Dispose();
                this.subscriptionProvider = null;

                this.subscriptionNativeConfiguration?.Dispose();
                this.subscriptionNativeConfiguration = null;

                this.subscriptionLocation?.Dispose();
                this.subscriptionLocation = null;

                // Sent only when every step above completed without throwing.
                App.SendEventAsync(EventIdEnums.ReactiveActivityDetectionStopped);

                return true;
            }
            catch (Exception e)
            {
                logService.Info(e.Message, e);
                return false;
            }
        }

        public GpsData GetLastPosition()
        {
            // If the service is not bound or has no fix yet, there is no position.
            var lastLocation = this.LocationService?.LastLocation;
            if (lastLocation == null)
            {
                return null;
            }

            // Speed arrives in metres per second and is converted by MsToKmh; the bearing is
            // truncated to whole degrees, so 359.8 becomes 359. The timestamp is the device's
            // local clock at this call, not the time of the fix, and ProviderUsed is the provider
            // last mirrored from the service.
            return new GpsData
            {
                Latitude = lastLocation.Latitude,
                Longitude = lastLocation.Longitude,
                Accuracy = lastLocation.Accuracy,
                Speed = SmartLocationHelper.MsToKmh(lastLocation.Speed),
                Altitude = lastLocation.Altitude,
                Heading = (int)lastLocation.Bearing,
                ProviderUsed = this.Provider,
                TimeStamp = DateTime.Now
            };
        }

        public void RefreshStatus()
        {
            // Does nothing while unbound.
            this.LocationService?.UpdateLocation();
        }

        //Para continuar con esta suscripcion preguntar antes si es valido el servicio o no
        private async Task EnableReactiveActivityDetection()
        {
            // Waits for the asynchronous bind: the condition is checked before each delay, so
            // there are at most six one-second waits (i from 0 to 5), and none if the service is
            // already bound.
            for (int i = 0; this.LocationService == null && i <= 5; i++)
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
            }

            try
            {
                if (this.LocationService != null)
                {
                    // Sends the app configuration here because InitLocationAsync usually runs
                    // before the bind completes.
                    this.LocationService.LocationConfiguration = CommonsSettings.APP_CONFIGURATION_PARAMS.LocationConfiguration;

                    // WhenAnyValue emits the current value at once and then each change, so this
                    // mirror starts in sync; the ?? keeps a repeated call from adding a second
                    // subscription.
                    this.subscriptionActivity = this.subscriptionActivity ?? this.LocationService.WhenAnyValue(x => x.ActivityStatus)
                        .Subscribe(activity =>
                        {
                            this.ActivityStatus = activity;
                            // The event and the saved value change only when the activity differs
                            // from LAST_ACTIVITY, so repeated emissions of the same status are not
                            // sent again.
                            if (CommonsSettings.LAST_ACTIVITY != activity)
                            {
                                App.SendEventAsync(EventIdEnums.ActivityChanged, this.ActivityStatus.ToString());
                                CommonsSettings.LAST_ACTIVITY = activity;
                                // The save is not awaited, so the handler returns before the value
                                // is stored.
                                Xamarin.Forms.DependencyService.Get<IPersistanceService>().SaveAsync("LastActivity", new Models.Wrappers.GenericWrapper<ActivityStatus>(activity));
                            }
                        },
                        e =>
                        {
                            this.logService.Info(e.Message, e);
                        });

                    this.subscriptionProvider = this.subscriptionProvider ?? this.LocationService.WhenAnyValue(x => x.ProviderSetted)
                        .Subscribe(provider =>
                        {
                            // Provider values that arrive while the binder is missing are dropped.
                            if (this.IsInitialized)
                            {
                                this.Provider = provider;
                                App.SendEventAsync(EventIdEnums.LocationProviderChanged, this.Provider.ToString());
                            }
                        },
                        e =>
                        {
                            this.logService.Info(e.Message, e);
                        });

                    this.subscriptionNativeConfiguration = this.subscriptionNativeConfiguration ?? this.LocationService.WhenAnyValue(x => x.ConfigurationGps)
                        .Subscribe(configuration =>
                        {
                            this.NativeLocationConfiguration = configuration;
                        },
                        e =>
                        {
                            this.logService.Info(e.Message, e);
                        });

                    // Each new fix becomes the current position and goes out as a Position frame.
                    this.subscriptionLocation = this.subscriptionLocation ?? this.LocationService.WhenAnyValue(x => x.LastLocation)
                        .Where(location => location != null)
                        .Subscribe(location =>
                        {
                            // GetLastPosition reads LastLocation from the service again rather
                            // than using the emitted value.
                            CurrentGeoposition.CurrentStaticLocation = this.GetLastPosition();
                            App.SendEventAsync(EventIdEnums.Position);
                        },
                        e =>
                        {
                            this.logService.Info(e.Message, e);
                        });
                }
                else
                {
                    // Thrown only to reach the catch below, which logs the failed bind; callers
                    // never see this exception.
                    throw new InvalidOperationException("LocationService is not initialized.");
                }
            }
            catch (Exception e)
            {
                this.logService.Info("Error binding Activity detector with ViewModel.", e);
            }
        }

        #endregion
    }
}
