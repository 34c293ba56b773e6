using System;
using System.Collections.Generic;

namespace Tracker.Common.Models.Api.TripViews
{
	/// <summary>
	/// A step of a trip with the events that happened on it.
	/// </summary>
	public class TripSegment
	{
		public List<Event> Events { get; set; }
	}

	public class Event
	{
		public DateTime Created { get; set; }
		public string IconUrl { get; set; }
		public string Name { get; set; }
	}
}
