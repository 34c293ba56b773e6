using System.Collections.Generic;

namespace Tracker.Common.Models.Api.TripViews
{
	/// <summary>
	/// The trip list.
	/// </summary>
	public class TripsData
	{
		public List<TripData> Trips { get; set; }
	}
}
