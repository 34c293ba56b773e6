/*
 * Application identity, login and service endpoint settings live here as static read/write
 * properties shared across the process. None has an initial value, so strings are null and ports
 * are 0 until some code assigns them. Every reader sees the latest assignment, so values must be
 * set before anything reads them.
 */
namespace Tracker.Common
{
    public static class AppInfo
    {
        public static Enums.Configuration.ApplicationName ApplicationName { get; set; }

        public static string AppName { get; set; }

        public static string EnvironmentName { get; set; }

        public static string LoginCustomTextTitleResource { get; set; }

        public static string LoginCustomTextDescResource { get; set; }

        public static string ClientName { get; set; }

        public static string API_KEY { get; set; }

        public static string HOST_FOR_LOGIN { get; set; }

        public static string HOST_FOR_LOGIN_WITH_IDENTITY { get; set; }

        public static string CLIENT_FOR_LOGIN_WITH_IDENTITY { get; set; }

        public static string SCOPES_FOR_LOGIN_WITH_IDENTITY { get; set; }

        public static string HTTP_HOSTNAME_DEVICE { get; set; }

        public static string HTTP_HOSTNAME_DEVICE_CONFIG { get; set; }

        public static string HTTP_HOSTNAME_USER { get; set; }

        public static string HTTP_HOSTNAME_VIEWER { get; set; }

        public static int HTTP_PORT_DEVICE { get; set; }

        public static int HTTP_PORT_DEVICE_CONFIG { get; set; }

        public static int HTTP_PORT_USER { get; set; }

        public static string AZURE_TV_NOTIFICATION_HUBNAME { get; set; }

        public static string AZURE_TV_NOTIFICATION_LISTENENDPOINT { get; set; }
    }
}
