namespace Tracker.Common.Models.Api.GarageViews
{
	/// <summary>
	/// A vehicle of the garage.
	/// </summary>
	public class VehicleData
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string PhotoUrl { get; set; }
	}
}
