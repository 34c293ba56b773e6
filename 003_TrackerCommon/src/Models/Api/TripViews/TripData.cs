using System;
using System.Collections.Generic;

namespace Tracker.Common.Models.Api.TripViews
{
	/// <summary>
	/// A trip with its segments; the URLs are absolute.
	/// </summary>
	public class TripData
	{
		public int Id { get; set; }
		public string StartPointName { get; set; }
		public string EndPointName { get; set; }
		public DateTimeOffset StartPointDate { get; set; }
		public DateTimeOffset EndPointDate { get; set; }
		public string MapImageUrl { get; set; }
		public string MapKmlUrl { get; set; }
		public List<TripSegment> Segments { get; set; }
		public double TripDistance { get; set; }
		public double TripConsumption { get; set; }
		public double TripConsumptionPerKilometer { get; set; }
		public double TripTime { get; set; }
	}
}
