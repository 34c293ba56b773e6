namespace Tracker.Common.Models.Configurations
{
	/// <summary>
	/// Track viewer settings, stored apart from the app configuration.
	/// </summary>
	public class TrackViewerConfigurationParams
	{
	}
}
