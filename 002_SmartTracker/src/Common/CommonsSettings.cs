using System.Collections.Generic;
using SmartTracker.Enums;
using SmartTracker.Models.Configurations;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models.Configurations;

namespace SmartTracker.Common
{
    /// <summary>
    /// Process-wide state of the app: feature flags from the device config, the current mode and
    /// page, the loaded configurations, and the MessagingCenter message names.
    /// </summary>
    public static class CommonsSettings
    {
        public const string MESSAGE_CENTER_APP_INITIALIZED = "AppInitialized";
        public const string MESSAGE_CENTER_CHAT = "Chat";
        public const string MESSAGE_CENTER_MAP = "Map";
        public const string MESSAGE_CENTER_CONNECTION_IS_AVAILABLE = "ConnectionIsAvailable";
        public const string MESSAGE_CENTER_NEW_CHAT = "NewChat";

        public const string EMPTY_VEHICLE_STATEVALUE = "--";

        public static bool TrackerPersonalModeEnabled;
        public static bool TrackerDriverModeEnabled;
        public static bool DrivingBehaviourModeEnabled;
        public static bool GamificationModeEnabled;
        public static bool MessagingModeEnabled;
        public static bool DebugModeEnabled;
        public static bool UITestModeEnabled;

        public static bool IS_USER_LOGGED;
        public static bool IS_MAP_VIEW_OPENNED;

        public static List<TrackerStatusButtons> TrackerStatusButtons = new List<TrackerStatusButtons>();
        public static List<TrackerViewTab> TrackerViewTabs = new List<TrackerViewTab>();

        public static MenuPagesEnum CurrentRootPage;
        public static AppModeEnum CurrentAppMode;

        public static AppConfigurationParams APP_CONFIGURATION_PARAMS;
        public static GpsConfigurationParams GPS_CONFIGURATION_PARAMS;
        public static UserConfigurationParams USER_CONFIGURATION_PARAMS;

        public static ActivityStatus LAST_ACTIVITY;

        public static string PHONE_ID;
    }
}
