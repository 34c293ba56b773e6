/*
 * Holds the app's fixed settings in one static class: app and client names, notification hub
 * values, a Google project number, crash-reporting IDs, the login host, an API key, HTTP hosts and
 * login-screen text options. Getters return fixed strings; only the three port fields can change.
 */
namespace SmartTracker.Environments
{
    public static class AppInfo
    {
        public const string AppName = "Smart Tracker";

        public const string ClientName = "Test";

        /// <summary>
        /// These writable statics have no initializer, so anything reading them before some code
        /// assigns them gets 0.
        /// </summary>
        public static int HTTP_PORT_DEVICE;
        public static int HTTP_PORT_USER;
        public static int HTTP_PORT_DEVICE_CONFIG;

        /// <summary>
        /// A getter rather than a const, so referencing assemblies read it at run time instead of
        /// inlining it.
        /// </summary>
        public static string EnvironmentName
        {
            get
            {
                return "Release";
            }
        }

        public const string AzureNHName = "smarttracker";

        /// <summary>
        /// Being const, this connection string is copied into every assembly that references it.
        /// </summary>
        public const string AzureNHListenEndpoint = @"Endpoint=sb://YOUR_NAMESPACE.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";

        public const string GoogleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER";

        public static string HOCKEYAPP_ID_ANDROID
        {
            get
            {
                return "YOUR_HOCKEYAPP_ID_ANDROID";
            }
        }

        public static string HOCKEYAPP_ID_IOS
        {
            get
            {
                return "YOUR_HOCKEYAPP_ID_IOS";
            }
        }

        public static string HOST_FOR_LOGIN
        {
            get
            {
                return "demo.dashboard.example";
            }
        }

        public static string API_KEY
        {
            get
            {
                return "YOUR_API_KEY";
            }
        }

        public static string HTTP_HOSTNAME_DEVICE
        {
            get
            {
                return "test.devicehub.example";
            }
        }

        /// <summary>
        /// The user, device-config and viewer values carry a path after the host, while the device
        /// value is a host alone.
        /// </summary>
        public static string HTTP_HOSTNAME_USER
        {
            get
            {
                return "www.portal.example/outbound/driver/1.0";
            }
        }

        public static string HTTP_HOSTNAME_DEVICE_CONFIG
        {
            get
            {
                return "www.portal.example/outbound/device/1.0";
            }
        }

        public static string HTTP_HOSTNAME_VIEWER
        {
            get
            {
                return "demo.dashboard.example/api/1.2";
            }
        }

        public const bool ShowCustomTextOnLogin = true;

        public const string LoginCustomTextTitleResource = "LoginCustomTextTitle";

        public const string LoginCustomTextDescResource = "LoginCustomTextDesc";
    }
}
