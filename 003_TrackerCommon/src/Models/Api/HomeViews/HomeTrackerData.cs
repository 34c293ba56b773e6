using Tracker.Common.Models.Api.TripViews;

namespace Tracker.Common.Models.Api.HomeViews
{
	/// <summary>
	/// Home totals of the tracked trips and the last trip.
	/// </summary>
	public class HomeTrackerData
	{
		public int TotalPenalties { get; set; }
		public double TotalDistance { get; set; }
		public double TotalIdle { get; set; }
		public double TotalTime { get; set; }
		public double TotalConsumption { get; set; }
		public int TotalTrips { get; set; }
		public TripData LastTrip { get; set; }
	}
}
