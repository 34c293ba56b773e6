/*
 * Static, settable values shared app-wide: the IS_IPHONEX flag and Status.
 */
namespace Tracker.Common.Common
{
	public static class Settings
	{
		public static bool IS_IPHONEX { get; set; }

		public static string Status { get; set; }
	}
}
