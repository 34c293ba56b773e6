/*
 * The two application identities; SmartTracker is zero and so the default.
 */
namespace Tracker.Common.Enums.Configuration
{
	public enum ApplicationName
	{
		SmartTracker = 0,
		TrackViewer = 1
	}
}
