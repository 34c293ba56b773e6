using System.Collections.Generic;

namespace Tracker.Common.Models.Api.GarageViews
{
	/// <summary>
	/// The garage list.
	/// </summary>
	public class VehiclesData
	{
		public List<VehicleData> Vehicles { get; set; }
	}
}
