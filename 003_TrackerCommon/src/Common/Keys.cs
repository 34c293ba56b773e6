/*
 * Shared string constants: eight TrackViewer_-prefixed names, two of them ending in an underscore,
 * plus the identity server address, client id and space-separated OAuth scopes. Being const, each
 * value is compiled into every assembly that uses it, so a change needs those assemblies rebuilt.
 */
namespace Tracker.Common.Common
{
	public static class Keys
	{
		public const string TV_LOGIN_DATA = "TrackViewer_LoginData";
		public const string TV_DEVICE_DETAIL = "TrackViewer_Device_";
		public const string TV_ALERT_DETAIL = "TrackViewer_Alert_";
		public const string TV_GET_ALERTS = "TrackViewer_GetAlerts";
		public const string TV_GET_DEVICES = "TrackViewer_GetDevices";
		public const string TV_USER_CONFIGURATION = "TrackViewer_UserConfiguration";
		public const string TV_APP_CONFIGURATION = "TrackViewer_AppConfiguration";
		public const string TV_CONFIGURATION_PARAMS = "TrackViewer_Configuration_Params";
		public const string TV_IDENTITYSERVER = "https://rc.auth-portal.example/identity/";
		public const string TV_IDENTITYSERVER_CLIENT = "YOUR_CLIENT_ID";
		public const string TV_IDENTITYSERVER_SCOPES = "offline_access api1";
	}
}
