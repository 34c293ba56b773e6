using Tracker.Common.Enums.Api;

namespace Tracker.Common.Models.Configurations
{
	/// <summary>
	/// Settings of the app on this phone; options are set by property name.
	/// </summary>
	public class AppConfigurationParams
	{
		public LocationServiceConfiguration LocationConfiguration { get; set; }
		public bool ScreenAlwaysOn { get; set; }
		public bool ShowActivityRecognition { get; set; }
		public bool EnableMapLines { get; set; }
		public bool UseStaticCameraMap { get; set; }
		/// <summary>Map radii in kilometres; speeds up to MaximumSpeedToCamera1/2 pick radius 1/2.</summary>
		public double DistanceStaticCameraMap { get; set; }
		public double DistanceDynamicCameraMap1 { get; set; }
		public double DistanceDynamicCameraMap2 { get; set; }
		public double DistanceDynamicCameraMap3 { get; set; }
		public double MaximumSpeedToCamera1 { get; set; }
		public double MaximumSpeedToCamera2 { get; set; }

		public static AppConfigurationParams CreateDefault()
		{
			return new AppConfigurationParams
			{
				LocationConfiguration = LocationServiceConfiguration.Default,
				ShowActivityRecognition = true,
				EnableMapLines = true,
				DistanceStaticCameraMap = 1,
				DistanceDynamicCameraMap1 = 0.5,
				DistanceDynamicCameraMap2 = 1,
				DistanceDynamicCameraMap3 = 2,
				MaximumSpeedToCamera1 = 10,
				MaximumSpeedToCamera2 = 50
			};
		}
	}
}
