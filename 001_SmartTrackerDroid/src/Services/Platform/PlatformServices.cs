using SmartTracker.Helpers.FileHelpers;
using SmartTracker.Helpers.TaskHelpers;
using SmartTracker.Helpers.TimeZoneService;
using SmartTracker.Services;
using Tracker.Common.Providers.CultureProvider;
using Tracker.Common.Services;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Registers the services the Android head provides, one instance each, with
    /// CustomDependencyService (and so with Xamarin.Forms' DependencyService). It runs after the
    /// log service is registered: the location service takes it when it is built.
    /// </summary>
    public static class PlatformServices
    {
        public static void Register()
        {
            var services = CustomDependencyService.Instance;
            services.Register<ICultureService>(new CultureService());
            services.Register<ISettingsService>(new SettingsService());
            services.Register<ISystemService>(new SystemService());
            services.Register<IDialogService>(new DialogService());
            services.Register<INetworkConnectionChecker>(new NetworkConnectionChecker());
            services.Register<IStatusBarService>(new StatusBarService());
            services.Register<IScreenService>(new ScreenService());
            services.Register<IKeyboardService>(new KeyboardService());
            services.Register<IClipboardService>(new ClipboardService());
            services.Register<IImageResizer>(new ImageResizer());
            services.Register<ILimitedConcurrencySchedulerFactory>(new LimitedConcurrencySchedulerFactory());
            services.Register<INotificationService>(new NotificationService());
            services.Register<IPushCommandService>(new PushCommandService());
            services.Register<ISmartLocationService>(new SmartLocationService.SmartLocationService());
            services.Register<ITimeZoneService>(new TimeZoneService.TimeZoneService());
            services.Register<IHttpNativeHandlerService>(new HttpNativeHandlerService());
        }
    }
}
