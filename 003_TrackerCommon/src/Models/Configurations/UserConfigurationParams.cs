using Tracker.Common.Enums.Units;

namespace Tracker.Common.Models.Configurations
{
	/// <summary>
	/// The user's profile and units, returned at login; options are set by property name.
	/// </summary>
	public class UserConfigurationParams
	{
		public string Username { get; set; }
		public string Name { get; set; }
		public string UserImageUrl { get; set; }
		public string Email { get; set; }
		public string Mobile { get; set; }
		public DistanceUnits Distance { get; set; }
		public TemperatureUnits Temperature { get; set; }
		public ConsupmtionUnits Consumption { get; set; }
		public WeightUnits Weight { get; set; }
		public AreaUnits Area { get; set; }
		public CoordinatesStyles Coordinate { get; set; }
		public double? UTCZone { get; set; }
	}
}
