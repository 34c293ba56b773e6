using System;
using System.Threading.Tasks;
using SmartTracker.Common;
using SmartTracker.Enums;
using SmartTracker.Models;
using SmartTracker.Services;
using SmartTracker.Themes;
using SmartTracker.Views.ExtendedSplash;
using Tracker.Common.Services;
using Xamarin.Forms;
using Env = SmartTracker.Environments.AppInfo;

namespace SmartTracker
{
    /// <summary>
    /// The Forms application. Its static members hold the services the platform code and the
    /// request buffer use outside the dependency containers.
    /// </summary>
    public partial class App : Xamarin.Forms.Application
    {
        public static ILogService LogService { get; set; }

        public static INotificationService NotificationService { get; set; }

        public static INetworkConnectionChecker Connection { get; set; }

        public static ISmartLocationService SmartLocation { get; set; }

        public static IBatteryService BatteryService { get; set; }

        public static IRequestsBufferService RequestBufferService { get; set; }

        public static IPushCommandService PushCommandService { get; set; }

        public static bool RunningInBackground { get; set; }

        /// <summary>
        /// The settings go to Tracker.Common before any service reads them; the platform head sets
        /// SharedServices.RegisterPlatformServices before creating the app.
        /// </summary>
        public App()
        {
            Tracker.Common.AppInfo.ApplicationName = Tracker.Common.Enums.Configuration.ApplicationName.SmartTracker;
            Tracker.Common.AppInfo.AppName = Env.AppName;
            Tracker.Common.AppInfo.ClientName = Env.ClientName;
            Tracker.Common.AppInfo.EnvironmentName = Env.EnvironmentName;
            Tracker.Common.AppInfo.API_KEY = Env.API_KEY;
            Tracker.Common.AppInfo.HOST_FOR_LOGIN = Env.HOST_FOR_LOGIN;
            Tracker.Common.AppInfo.HTTP_HOSTNAME_DEVICE = Env.HTTP_HOSTNAME_DEVICE;
            Tracker.Common.AppInfo.HTTP_HOSTNAME_DEVICE_CONFIG = Env.HTTP_HOSTNAME_DEVICE_CONFIG;
            Tracker.Common.AppInfo.HTTP_HOSTNAME_USER = Env.HTTP_HOSTNAME_USER;
            Tracker.Common.AppInfo.HTTP_HOSTNAME_VIEWER = Env.HTTP_HOSTNAME_VIEWER;
            Tracker.Common.AppInfo.HTTP_PORT_DEVICE = Env.HTTP_PORT_DEVICE;
            Tracker.Common.AppInfo.HTTP_PORT_DEVICE_CONFIG = Env.HTTP_PORT_DEVICE_CONFIG;
            Tracker.Common.AppInfo.HTTP_PORT_USER = Env.HTTP_PORT_USER;
            Tracker.Common.AppInfo.LoginCustomTextTitleResource = Env.LoginCustomTextTitleResource;
            Tracker.Common.AppInfo.LoginCustomTextDescResource = Env.LoginCustomTextDescResource;

            SharedServices.Register();
            Resources = new MainTheme();
            Localization.Init();
            MainPage = new ExtendedSplashView();
        }

        /// <summary>
        /// Called by the splash once permissions are asked: the static services, the phone id and
        /// the buffer saved by an earlier run.
        /// </summary>
        public static void InitServices()
        {
            var services = CustomDependencyService.Instance;
            LogService = services.Get<ILogService>();
            NotificationService = services.Get<INotificationService>();
            Connection = services.Get<INetworkConnectionChecker>();
            SmartLocation = services.Get<ISmartLocationService>();
            BatteryService = services.Get<IBatteryService>();
            RequestBufferService = services.Get<IRequestsBufferService>();
            PushCommandService = services.Get<IPushCommandService>();
            CommonsSettings.PHONE_ID = CommonsSettings.PHONE_ID ?? services.Get<ISystemService>().GetUniqueDeviceId();
            _ = RequestBufferService.RestoreBuffer();
        }

        /// <summary>
        /// The buffer waiting to be sent is saved in case the process ends in the background; on
        /// resume the queue is still in memory, so the saved copy is dropped.
        /// </summary>
        protected override void OnSleep()
        {
            RunningInBackground = true;
            RequestBufferService?.SaveBuffer();
        }

        /// <summary>
        /// The tracker tab reruns its appearing on the app-initialized message.
        /// </summary>
        protected override void OnResume()
        {
            RunningInBackground = false;
            RequestBufferService?.DeleteAllSerializedObjects();
            if (NotificationService != null)
            {
                MessagingCenter.Send<object>(NotificationService, CommonsSettings.MESSAGE_CENTER_APP_INITIALIZED);
            }
        }

        /// <summary>
        /// Buffers an event built from the current battery, connection, map view and activity.
        /// </summary>
        public static async Task SendEventAsync(EventIdEnums eventId, string value = null)
        {
            await RequestBufferService.SendToBuffer(new BufferedItem { EventMessage = CreateEventMessage(eventId, value) });
        }

        /// <summary>
        /// The event as sent now, with the current battery, connection, map view and activity.
        /// </summary>
        public static EventMessage CreateEventMessage(EventIdEnums eventId, string value = null)
        {
            return EventMessage.Create(BatteryService.GetBatteryStatus(), DateTime.UtcNow, eventId, BatteryService.GetBatteryChargingStatus(),
                                       Connection.IsConnected, CommonsSettings.IS_MAP_VIEW_OPENNED, SmartLocation.ActivityStatus, value);
        }
    }
}
