using System;
using Tracker.Common.Providers;
using Tracker.Common.Providers.WebApi;
using Tracker.Common.Services;
using Tracker.Common.Services.LogService;

namespace SmartTracker.Services
{
    /// <summary>
    /// Registers the shared services, one instance each, with CustomDependencyService (and so with
    /// Xamarin.Forms' DependencyService), in the order their constructors resolve one another.
    /// Tracker.Common.AppInfo must be filled first.
    /// </summary>
    public static class SharedServices
    {
        /// <summary>
        /// The platform head's registration, set by the head before the app starts. It runs once
        /// the log service exists and before the services that use platform ones.
        /// </summary>
        public static Action RegisterPlatformServices { get; set; }

        public static void Register()
        {
            var services = CustomDependencyService.Instance;
            services.Register<ILogService>(new LogService());
            RegisterPlatformServices?.Invoke();
            services.Register<IUserWarningExceptionService>(new UserWarningException());
            services.Register<IPermissionsService>(new PermissionsService());
            services.Register<IWebApiProvider>(new WebApiProvider());
            services.Register<IPersistanceProvider>(new PersistanceProvider());
            services.Register<ILocalizationService>(new LocalizationService());
            services.Register<IPersistanceService>(new PersistanceService());
            services.Register<IRequestsBufferService>(new RequestsBufferService());
            services.Register<IReactiveNavigationService>(new ReactiveNavigationService());
            services.Register<ICustomAppStartService>(new CustomAppStartService());
            services.Register<IBatteryService>(new BatteryService());
            services.Register<ICameraCaptureService>(new CameraCaptureService());
            services.Register<IConnectionApiService>(new ConnectionApiService());
            services.Register<IGeocoderService>(new GeocoderService());
            services.Register<IHttpService>(new HttpService());
        }
    }
}
